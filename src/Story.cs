// A story told in the popup, one page a tap.
public class Story
{
	public int id;
	public string[] pages;

	public Story(int id, params string[] pages)
	{
		this.id = id;
		this.pages = pages;
	}
}

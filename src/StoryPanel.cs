using UnityEngine;

public class StoryPanel : MonoBehaviour
{
	public UILabel storyLabel;

	private Story story;
	private int page;

	public void Deploy(Story story)
	{
		this.story = story;
		page = 0;
		ShowPage();
	}

	private void ShowPage()
	{
		storyLabel.text = page < story.pages.Length ? story.pages[page] : string.Empty;
	}

	// A tap turns the page; past the last one the story closes.
	private void OnClick()
	{
		if (!InputController.CanTap(gameObject))
		{
			return;
		}
		page++;
		if (page < story.pages.Length)
		{
			ShowPage();
		}
		else
		{
			OnSkip();
		}
	}

	private void OnSkip()
	{
		UIController.ClosePopUp();
	}
}

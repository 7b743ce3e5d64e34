using UnityEngine;

// A wall section at the screen's edge on a platform stage. Sections scroll down at the
// platforms' speed; each one is placed a section's height above the y it is given (the last
// section's), and one pair is added every 4.5 s, which is exactly one height of scrolling.
public class PlatformWall : KJSpriteBehavior
{
	private const float EdgeX = 290f;

	private const float Height = 180f;

	private const float Speed = -40f;

	public void Deploy(int side, float y)
	{
		transform.position = new Vector3(side * EdgeX, y + Height, 0f);
		transform.localScale = new Vector3(side, 1f, 1f);
		AddTimer(Run, 0f, 0);
	}

	private void Run()
	{
		transform.Translate(new Vector3(0f, Speed * DeltaTime, 0f));
		if (transform.position.y < -300f - Height)
		{
			Deactivate();
		}
	}
}

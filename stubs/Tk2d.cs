// Stands in for 2D Toolkit (sprite plug-in): camera extents, sprites and sprite animators, without drawing.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	// The screen's height in camera units; 480 is the base the game scales from.
	public static float ScreenHeight = 480f;

	static tk2dCamera instance;

	public static tk2dCamera Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("tk2dCamera");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<tk2dCamera>();
			}
			return instance;
		}
	}

	// Centred on the camera, portrait 2:3 like the 320 x 480 base.
	public Rect ScreenExtents
	{
		get
		{
			float w = ScreenHeight * 2f / 3f;
			return new Rect(-w / 2f, -ScreenHeight / 2f, w, ScreenHeight);
		}
	}
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);

	public string CurrentSpriteName { get; private set; }

	public void SetSprite(string name)
	{
		CurrentSpriteName = name;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play(string clip)
	{
	}

	public void Stop()
	{
	}
}

// Stands in for NGUI (UI widget plug-in): widgets, clipped panels and panel dragging, without drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = new Color(1f, 1f, 1f, 1f);
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// NGUI snaps the widget to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange { get; set; } = new Vector4(0f, 0f, 320f, 300f);
	public Vector2 clipSoftness { get; set; }
}

// Dragging moves the panel by the drag and its clip the other way, as NGUI does, so the contents
// keep their places on screen while the clip window travels over them.
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	Vector4? startClip;
	Vector3 startPosition;

	UIPanel Panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			if (startClip == null)
			{
				startClip = p.clipRange;
				startPosition = transform.localPosition;
			}
			return p;
		}
	}

	// Back to where the panel was at its first use; the clip keeps its current size.
	public void ResetPosition()
	{
		UIPanel p = Panel;
		Vector4 r = p.clipRange;
		r.x = startClip.Value.x;
		r.y = startClip.Value.y;
		p.clipRange = r;
		transform.localPosition = startPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		UIPanel p = Panel;
		transform.localPosition = transform.localPosition + relative;
		Vector4 r = p.clipRange;
		r.x -= relative.x;
		r.y -= relative.y;
		p.clipRange = r;
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
}

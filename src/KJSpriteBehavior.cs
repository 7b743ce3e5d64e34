/*
 * Adds a cached tk2dSprite lookup and z rotation in radians to KJBehavior.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite), typeof(tk2dSpriteAnimator))]
public class KJSpriteBehavior : KJBehavior
{
	private tk2dSprite _sprite;

	public tk2dSprite sprite
	{
		get
		{
			if (_sprite == null)
			{
				_sprite = GetComponent<tk2dSprite>();
			}
			return _sprite;
		}
	}

	public float RotationByRadians
	{
		get { return transform.eulerAngles.z * Mathf.PI / 180f; }
		set
		{
			Vector3 e = transform.eulerAngles;
			e.z = value * 180f / Mathf.PI;
			transform.eulerAngles = e;
		}
	}

	public float FlatScale
	{
		get { return transform.localScale.x; }
		// Only x is read back, since the setter writes the same value to all three axes.
		set { transform.localScale = new Vector3(value, value, value); }
	}
}

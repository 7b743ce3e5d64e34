/*
 * Bobs the sprite 3 units above and below y = -12 on a sine wave. Its colour pulses between black
 * and flashColor at a different rate.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MarkerFlash : KJBehavior
{
	public Color flashColor;
	private float currentWave = 0;

	private UISprite sprite;

	private float waveIncreaser = 0.03f;
	private bool goingUp = true;
	private float anchorY = -12;
	private float moveRange = 3;
	
	private void Start()
	{
		sprite = GetComponent<UISprite>();
	}
	
	private void Update()
	{
		float wave1 = Mathf.Sin(Time.time * 2);
		float wave2 = Mathf.Abs(Mathf.Sin(Time.time * 3));

		float posY = anchorY + (wave1 * moveRange);

		sprite.color = Color.Lerp(Color.black, flashColor, wave2);
		KJMath.SetY(this, posY);
	}
}

// Stands in for iTween (tweening plug-in): ValueTo with its onupdate/oncomplete messages, and Stop.
using System;
using System.Collections;
using UnityEngine;

// One component a tween, on the tweened object: it steps only while that object is active.
public class iTween : MonoBehaviour
{
	public enum EaseType { easeInBack, easeOutBack, easeInOutCirc, easeOutCirc }

	float from, to, time, elapsed;
	EaseType ease;
	string onUpdate, onComplete;

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.from = (float)args["from"];
		t.to = (float)args["to"];
		t.time = (float)args["time"];
		t.ease = (EaseType)args["easetype"];
		t.onUpdate = (string)args["onupdate"];
		t.onComplete = (string)args["oncomplete"];
	}

	// Within a frame Destroy waits for the frame's end: disabling keeps a stopped tween from
	// stepping again meanwhile.
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.enabled = false;
			Destroy(t);
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float p = Math.Min(elapsed / time, 1f);
		if (onUpdate != null)
		{
			gameObject.SendMessage(onUpdate, from + (to - from) * Ease(p));
		}
		if (p < 1f)
		{
			return;
		}
		Destroy(this);
		if (onComplete != null)
		{
			gameObject.SendMessage(onComplete);
		}
	}

	// Robert Penner's curves over 0..1, as iTween uses them; the Back ones overshoot.
	float Ease(float t)
	{
		const float s = 1.70158f;
		switch (ease)
		{
			case EaseType.easeInBack:
				return t * t * ((s + 1f) * t - s);
			case EaseType.easeOutBack:
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			case EaseType.easeOutCirc:
				t -= 1f;
				return MathF.Sqrt(1f - t * t);
			case EaseType.easeInOutCirc:
				t *= 2f;
				if (t < 1f)
				{
					return -0.5f * (MathF.Sqrt(1f - t * t) - 1f);
				}
				t -= 2f;
				return 0.5f * (MathF.Sqrt(1f - t * t) + 1f);
			default:
				return t;
		}
	}
}

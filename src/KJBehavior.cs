using UnityEngine;

public class KJBehavior : MonoBehaviour
{
	// Cleared by Deactivate; KJActivePool sets it again when it hands the object out.
	public bool isActive = true;

	public KJTime.SpaceType TimeSpaceType { get; set; }

	public float DeltaTime
	{
		get { return KJTime.DeltaFor(TimeSpaceType); }
	}

	public void AddTimer(KJTime.TimeDelegate fn, float interval, int repeats = 0)
	{
		KJTime.Add(this, fn, interval, repeats, TimeSpaceType);
	}

	// Calls on, then off, one each interval; count flashes (0 = until removed), then onComplete.
	public void AddFlash(KJTime.TimeDelegate on, KJTime.TimeDelegate off, float interval, int count, KJTime.TimeDelegate onComplete = null)
	{
		int step = 0;
		KJTime.Add(this, on, () =>
		{
			if (step++ % 2 == 0)
			{
				on();
			}
			else
			{
				off();
			}
			if (step == count * 2 && onComplete != null)
			{
				onComplete();
			}
		}, interval, count * 2, TimeSpaceType);
	}

	public void RemoveTimerOrFlash(KJTime.TimeDelegate fn)
	{
		KJTime.Remove(this, fn);
	}

	public void RemoveAllTimers()
	{
		KJTime.RemoveAll(this);
	}

	public void Deactivate()
	{
		OnDeactivate();
	}

	// Stops the timers and hands the object back to its pool, which reuses inactive objects.
	protected virtual void OnDeactivate()
	{
		isActive = false;
		RemoveAllTimers();
		gameObject.SetActive(false);
	}
}

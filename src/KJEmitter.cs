/*
 * Deploy zeroes the count and starts the Emit timer through KJBehavior's AddTimer. Emit follows
 * any linked object, then turns emissionRate times DeltaTime into whole emissions and carries the
 * fraction in pending. KillTimers stops emitting but leaves the emitter active. Terminate
 * deactivates it, and deactivation also drops the link.
 */
using UnityEngine;

// Particle emitter: keeps its settings and counts what it emits; drawing is the renderer's part.
public class KJEmitter : KJBehavior
{
	private struct Settings
	{
		public Color startColor, endColor;
		public float radius, scale, emissionRate;
		public Vector3 decay, direction, power, decceleration, offset;
		public Vector2 spawnBox;
		public bool changeSizeStart, changeSizeEnd, randomRotation;
		public KJParticleGraphic.Type graphic;
	}

	/// <summary>
	/// Starts at scale 1 and 10 emissions a second. Every other setting stays at its default until
	/// a setter or CopyFromModel changes it.
	/// </summary>
	private Settings settings = new Settings { scale = 1f, emissionRate = 10f };
	private GameObject link;
	private float pending;

	public int emittedCount;
	public bool isEmitting;

	public void CopyFromModel(KJEmitter model)
	{
		// Settings is a struct, so this copies the model's values, and later setter calls on
		// either emitter leave the other unchanged.
		settings = model.settings;
	}

	public void SetObjectLink(GameObject target)
	{
		link = target;
	}

	public void Deploy(Vector3 position)
	{
		transform.position = position;
		Deploy();
	}

	public void Deploy()
	{
		emittedCount = 0;
		pending = 0f;
		isEmitting = true;
		AddTimer(Emit, 0f);
	}

	// Every frame, so a rate set after Deploy takes effect at once.
	private void Emit()
	{
		if (link != null)
		{
			transform.position = link.transform.position;
		}
		// Fractions carry over. At rate 10 with 0.016 s frames, pending grows by 0.16 a frame, so
		// the seventh frame reaches 1.12, counts one emission and keeps 0.12.
		pending += settings.emissionRate * DeltaTime;
		int n = (int)pending;
		pending -= n;
		emittedCount += n;
	}

	public void KillTimers()
	{
		RemoveAllTimers();
		isEmitting = false;
	}

	public void Terminate()
	{
		Deactivate();
	}

	protected override void OnDeactivate()
	{
		// Dropping the link stops the emitter from holding on to the followed object.
		isEmitting = false;
		link = null;
		base.OnDeactivate();
	}

	public void SetColor(Color start, Color end)
	{
		settings.startColor = start;
		settings.endColor = end;
	}

	public void SetRadius(float radius)
	{
		settings.radius = radius;
	}

	public void SetDecay(float a, float b, float c)
	{
		settings.decay = new Vector3(a, b, c);
	}

	public void SetScale(float scale)
	{
		settings.scale = scale;
	}

	public void SetDirection(float a, float b, float c)
	{
		settings.direction = new Vector3(a, b, c);
	}

	public void SetEmissionRate(float rate)
	{
		settings.emissionRate = rate;
	}

	public void SetGraphic(KJParticleGraphic.Type graphic)
	{
		settings.graphic = graphic;
	}

	public void SetPower(float a, float b, float c)
	{
		settings.power = new Vector3(a, b, c);
	}

	public void SetChangeSize(bool start, bool end)
	{
		settings.changeSizeStart = start;
		settings.changeSizeEnd = end;
	}

	public void SetSpawnBox(float width, float height)
	{
		settings.spawnBox = new Vector2(width, height);
	}

	public void SetOffset(Vector3 offset)
	{
		settings.offset = offset;
	}

	public void SetRandomRotation()
	{
		settings.randomRotation = true;
	}

	public void SetDecceleration(float a, float b, float c)
	{
		settings.decceleration = new Vector3(a, b, c);
	}
}

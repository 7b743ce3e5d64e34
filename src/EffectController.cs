/*
 * Creates one template emitter per effect kind as a child object when the controller wakes, and
 * offers static helpers that play one-shot bursts of those effects. Each helper checks the
 * Singleton set in Awake and copies a template into an emitter taken from KJActivePool. It may
 * change the copy's colour or scale, then deploys the copy and schedules its Terminate after a
 * short time. The helpers deploy only copies, not the templates.
 */
using UnityEngine;

public class EffectController : MonoBehaviour
{
	public static EffectController Singleton;
	public KJEmitter blueFlare, buffBurn, rockTail, buffStun, buffAcid, buffShield, buffVoid, eliteShield, explosion, hexShield;

	private void Awake()
	{
		Singleton = this;
		blueFlare = Model("BlueFlare", new Color(0.3f, 0.6f, 1f), new Color(0f, 0.2f, 1f, 0f), KJParticleGraphic.Type.Spark, 40f, 10f);
		buffBurn = Model("BuffBurn", new Color(1f, 0.6f, 0.1f), new Color(0.8f, 0.1f, 0f, 0f), KJParticleGraphic.Type.Cloud, 20f, 15f);
		rockTail = Model("RockTail", new Color(0.6f, 0.5f, 0.4f), new Color(0.2f, 0.2f, 0.2f, 0f), KJParticleGraphic.Type.Cloud, 15f, 8f);
		buffStun = Model("BuffStun", new Color(0.5f, 0.8f, 1f), new Color(0.1f, 0.3f, 1f, 0f), KJParticleGraphic.Type.Spark, 15f, 20f);
		buffAcid = Model("BuffAcid", new Color(0.5f, 1f, 0.2f), new Color(0.1f, 0.5f, 0f, 0f), KJParticleGraphic.Type.Cloud, 15f, 15f);
		buffShield = Model("BuffShield", new Color(0.3f, 0.8f, 1f), new Color(0f, 0.3f, 1f, 0f), KJParticleGraphic.Type.Spark, 10f, 25f);
		buffVoid = Model("BuffVoid", new Color(0.6f, 0.2f, 1f), new Color(0.2f, 0f, 0.4f, 0f), KJParticleGraphic.Type.Cloud, 15f, 20f);
		eliteShield = Model("EliteShield", new Color(1f, 0f, 0.5f), new Color(1f, 0.35f, 0.35f, 0f), KJParticleGraphic.Type.Spark, 15f, 45f);
		explosion = Model("Explosion", new Color(1f, 0.8f, 0.3f), new Color(0.9f, 0.2f, 0f, 0f), KJParticleGraphic.Type.Cloud, 120f, 20f);
		hexShield = Model("HexShield", Color.white, Color.white, KJParticleGraphic.Type.Spark, 30f, 20f);
	}

	/// <summary>
	/// Parenting the template to this controller ties it to the controller's object; rate and
	/// radius go to the emitter as given, e.g. the explosion emits at 120 with radius 20.
	/// </summary>
	private KJEmitter Model(string name, Color start, Color end, KJParticleGraphic.Type graphic, float rate, float radius)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		KJEmitter e = go.AddComponent<KJEmitter>();
		e.SetColor(start, end);
		e.SetGraphic(graphic);
		e.SetEmissionRate(rate);
		e.SetRadius(radius);
		return e;
	}

	private static KJEmitter Copy(KJEmitter model)
	{
		// Every effect kind shares the one pool named KJEmitter.
		KJEmitter e = KJActivePool.GetNewOf<KJEmitter>("KJEmitter");
		e.CopyFromModel(model);
		return e;
	}

	private static void Burst(KJEmitter e, Vector3 position, float time)
	{
		e.Deploy(position);
		// One repeat, so Terminate runs once after time seconds, e.g. 0.3 s for a standard
		// explosion.
		e.AddTimer(e.Terminate, time, 1);
	}

	// the *At effects show nothing without an EffectController in the scene
	public static void StandardExplosionAt(Vector3 position, string debris = "")
	{
		if (Singleton == null)
			return;
		KJCanary.PlaySoundEffect("Explosion", position);
		Burst(Copy(Singleton.explosion), position, 0.3f);
	}

	public static void MineExplosionAt(Vector3 position)
	{
		if (Singleton == null)
			return;
		KJEmitter e = Copy(Singleton.explosion);
		// A mine blast is the explosion template at 1.5 scale, lasting 0.4 s instead of 0.3 s.
		e.SetScale(1.5f);
		Burst(e, position, 0.4f);
	}

	public static void HexShieldAt(Vector3 position, Color start, Color end)
	{
		HexShield(position, start, end, 1f, 0.15f);
	}

	public static void BigHexShieldAt(Vector3 position, Color start, Color end)
	{
		HexShield(position, start, end, 2f, 0.2f);
	}

	private static void HexShield(Vector3 position, Color start, Color end, float scale, float time)
	{
		if (Singleton == null)
			return;
		KJEmitter e = Copy(Singleton.hexShield);
		// The caller's colours replace the template's white ones on this copy only.
		e.SetColor(start, end);
		e.SetScale(scale);
		Burst(e, position, time);
	}
}

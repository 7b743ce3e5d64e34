/*
 * A timed status effect on a unit. Apply sets its power and time, Run counts the time down each
 * frame, and the unit redraws its buff graphics whenever the effect starts or ends. Deploy must
 * come first, because it binds the unit that Apply and End call back. ColorForType and
 * EmitterForType map a type to its tint and its particle emitter.
 */
using UnityEngine;

namespace KJEngine.Carbon
{
	public class Buff
	{
		public enum Type
		{
			None,
			Stun,
			Burn,
			Acid,
			Shield,
			Void,
			EliteShield
		}

		public float power;
		private float timeLeft;
		private Unit unit;

		public bool IsActive
		{
			get { return timeLeft > 0; }
		}

		public void Deploy(Type type, Unit unit)
		{
			this.unit = unit;
			Terminate();
		}

		public void Apply(float power, float time)
		{
			bool wasActive = IsActive;
			this.power = power;
			timeLeft = time;
			// The unit redraws only on a change of state: reapplying an active buff just replaces
			// its power and time, while Apply with time 0 on an active buff switches it off.
			if (wasActive != IsActive)
				unit.CalibrateBuffGraphics();
		}

		public void Run(float deltaTime)
		{
			if (IsActive)
			{
				timeLeft -= deltaTime;
				// With 0.1 s left and a 0.25 s frame, timeLeft becomes -0.15, so the buff ends
				// this frame.
				if (!IsActive)
					End();
			}
		}

		public void Dispel()
		{
			if (IsActive)
				End();
		}

		private void End()
		{
			Terminate();
			unit.CalibrateBuffGraphics();
		}

		/// <summary>
		/// Clears without a redraw; End adds the redraw.
		/// </summary>
		public void Terminate()
		{
			timeLeft = 0;
			power = 0;
		}

		public static Color ColorForType(Type type)
		{
			switch (type)
			{
			case Type.Stun:
				return new Color(0.1f, 0.3f, 0.6f);
			case Type.Burn:
				return new Color(0.6f, 0.2f, 0f);
			case Type.Acid:
				return new Color(0.2f, 0.5f, 0f);
			case Type.Void:
				return new Color(0.3f, 0f, 0.5f);
			default:
				return Color.black;
			}
		}

		public static KJEmitter EmitterForType(Type type)
		{
			// With no EffectController in the scene, no buff type has an emitter.
			EffectController e = EffectController.Singleton;
			if (e == null)
				return null;
			switch (type)
			{
			case Type.Stun:
				return e.buffStun;
			case Type.Burn:
				return e.buffBurn;
			case Type.Acid:
				return e.buffAcid;
			case Type.Shield:
				return e.buffShield;
			case Type.Void:
				return e.buffVoid;
			case Type.EliteShield:
				return e.eliteShield;
			default:
				return null;
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

// The platform layouts of a platform stage. A stage shows one pattern every 11 s for 66 s, so
// there are seven. Platforms come in at y 500 and scroll down at 40 a second; turret times
// count from that moment.
public class PlatformPattern
{
	private static readonly float Down = Mathf.PI;

	private static readonly float Right = Mathf.PI * 0.5f;

	private static readonly float Left = Mathf.PI * 1.5f;

	public List<PlatformData> platformData = new List<PlatformData>();

	// Built on each read, so the turrets take the current weapon template.
	public static List<PlatformPattern> allPatterns
	{
		get
		{
			Weapon w = WeaponPattern.Turret;
			List<PlatformPattern> all = new List<PlatformPattern>();
			PlatformData l;
			PlatformData r;
			// A column of five turrets firing down, on the left and then on the right.
			for (int side = 0; side < 2; side++)
			{
				l = Side(side == 1, PlatformData.TurretType.standard);
				for (int i = 0; i < 5; i++)
				{
					l.AddTurret(w, i, 3f + i * 0.5f, 16f, 0f, Down);
				}
				all.Add(Of(l));
			}
			// Both sides fire diagonally inward.
			l = Side(false, PlatformData.TurretType.standard3);
			r = Side(true, PlatformData.TurretType.standard3);
			for (int i = 0; i < 4; i++)
			{
				l.AddTurret(w, i, 4f, 15f, 0f, Mathf.PI * 0.75f);
				r.AddTurret(w, i, 4f, 15f, 0f, Mathf.PI * 1.25f);
			}
			all.Add(Of(l, r));
			// A ladder on the left: every other mount fires across the screen.
			l = Side(false, PlatformData.TurretType.standard2);
			for (int i = 0; i < 11; i += 2)
			{
				l.AddTurret(w, i, 5f, 13f, 0f, Right);
			}
			all.Add(Of(l));
			// Cross beams: the sides take turns firing across; a middle turret drifts down firing.
			l = Side(false, PlatformData.TurretType.crossBeamR);
			r = Side(true, PlatformData.TurretType.crossBeamR);
			l.AddTurret(w, 0, 4f, 8f, 0f, Right);
			r.AddTurret(w, 1, 8f, 12f, 0f, Left);
			l.AddTurret(w, 1, 12f, 16f, 0f, Right);
			r.AddTurret(w, 0, 16f, 20f, 0f, Left);
			l.AddTurret(w, 2, 6f, 16f, 0f, Down, PlatformTurretData.MoveMent.Down, 20f);
			all.Add(Of(l, r));
			// A right column whose turrets slide toward the middle as they fire.
			r = Side(true, PlatformData.TurretType.standard);
			for (int i = 0; i < 5; i++)
			{
				r.AddTurret(w, i, 5f, 15f, 0f, Down, PlatformTurretData.MoveMent.Left, 15f);
			}
			all.Add(Of(r));
			// Alternate mounts on both sides, each opening a second after the last.
			l = Side(false, PlatformData.TurretType.standard);
			r = Side(true, PlatformData.TurretType.standard);
			for (int i = 0; i < 5; i++)
			{
				(i % 2 == 0 ? l : r).AddTurret(w, i, 4f + i, 12f + i, 0f, Down);
			}
			all.Add(Of(l, r));
			return all;
		}
	}

	private static PlatformData Side(bool isRight, PlatformData.TurretType turretType)
	{
		PlatformData data = new PlatformData();
		data.isRight = isRight;
		data.turretType = turretType;
		return data;
	}

	private static PlatformPattern Of(params PlatformData[] data)
	{
		PlatformPattern pattern = new PlatformPattern();
		pattern.platformData.AddRange(data);
		return pattern;
	}
}

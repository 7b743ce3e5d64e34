/*
 * Holds the setup for one platform: its motion values, two spawn positions mirrored on x, a side
 * flag, a turret layout type and the turret entries built by AddTurret. The layout type selects a
 * fixed list of offsets, and each entry's index picks one of them through TurretPositionAt.
 * PlatformTurretData is a plain per-turret record whose Clone copies every field into a new
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlatformData 
{
	public Vector2 speed;
	public Vector3 position;
	public Vector3 posLeft = new Vector3 (-170, 500, 0);
	public Vector3 posRight = new Vector3 (170, 500, 0);
	public float speedY = -40;
	public bool isRight;
	public TurretType turretType;
	public List<PlatformTurretData> platformTurretDatas= new List<PlatformTurretData>();

	public enum TurretType
	{
		standard,
		standard2,
		standard3,
		crossBeamR
	}

	/// <summary>
	/// Builds and appends one entry, with each argument stored as given; index names a slot in the
	/// current layout, and nothing checks it against that layout's size here.
	/// </summary>
	public void AddTurret(Weapon weapon, int index, float shootTime, float stopTime, float delay, float direction = 0,PlatformTurretData.MoveMent moveMent = PlatformTurretData.MoveMent.None,float speedY = 30)
	{
		var platformTurretData = new PlatformTurretData ();
		platformTurretData.index = index;
		platformTurretData.direction = direction;
		platformTurretData.weapon = weapon;
		platformTurretData.shootTime = shootTime;
		platformTurretData.stopTime = stopTime;
		platformTurretData.moveMent = moveMent;
		platformTurretData.speedY = speedY;
		platformTurretDatas.Add (platformTurretData);
	}

	public List<Vector2> TurretPositionVector
	{
		// A fresh list is built on every read, so a caller may change it without affecting later
		// reads.
		get { return TurretPosition (turretType); }
	}

	public Vector2 TurretPositionAt(int index)
	{
        var positions = TurretPositionVector;
		// An index at or past the count falls back to zero, e.g. index 5 with standard, whose
		// slots are 0 to 4; a negative index reaches the list indexer, which throws.
		if (index < positions.Count)
			return positions [index];
		return Vector2.zero;
	}

	public List<Vector2> TurretPosition(TurretType turretType)
	{
		switch (turretType)
		{
			case PlatformData.TurretType.standard:
				return new List<Vector2> () {
					new Vector2 (0, 150),
					new Vector2 (0, 50 ),
					new Vector2 (0, 0 ),
					new Vector2 (0, -50 ),
					new Vector2 (0, -150),
				};
			case PlatformData.TurretType.standard2:
				return new List<Vector2> () {
					new Vector2 (0, 150),
					new Vector2 (0, 120),
					new Vector2 (0, 90 ),
					new Vector2 (0, 60 ),
					new Vector2 (0, 30 ),
					new Vector2 (0, 0 ),
					new Vector2 (0, -30 ),
					new Vector2 (0, -60 ),
					new Vector2 (0, -90 ),
					new Vector2 (0, -120),
					new Vector2 (0, -150),
				};
			case PlatformData.TurretType.standard3:
				return new List<Vector2> () {
					new Vector2 (0, 150),
					new Vector2 (0, 100),
					new Vector2 (0, 0 ),
					new Vector2 (0, -100),
				};
			case TurretType.crossBeamR:
				return new List<Vector2>(){
					new Vector2 (0, 150),
					new Vector2 (0, -150),
					new Vector2 (0, -13),
				};
			// Any other value yields an empty list, so TurretPositionAt returns zero for every
			// index.
			default:
				return new List<Vector2> ();
		}
			

	}

}
public class PlatformTurretData
{
	public enum MoveMent
	{
		Down,
		Up,
		Left,
		Right,
		Static,
		None
	}
	public int index;
	public float direction =0;
	public Weapon weapon;
	public float shootTime;
	public float stopTime;
	public MoveMent moveMent= MoveMent.None;
	public float speedY =30;

	/// <summary>
	/// Produces a new entry with the same values, so changes to its numeric and enum fields leave
	/// the source unchanged.
	/// </summary>
	public PlatformTurretData Clone ()
	{
		var platformTurretData = new PlatformTurretData ();
		platformTurretData.index = index;
		platformTurretData.direction = direction;
		platformTurretData.weapon = weapon;
		platformTurretData.shootTime = shootTime;
		platformTurretData.stopTime = stopTime;
		platformTurretData.moveMent = moveMent;
		platformTurretData.speedY = speedY;
		return platformTurretData;
	}
}

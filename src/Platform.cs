using System.Collections.Generic;
using UnityEngine;

// A turret platform that scrolls down one side of the screen. Each turret is an enemy-team
// entity on the platform with a copy of its weapon template, shooting between its shoot and
// stop times (seconds since the platform was deployed).
public class Platform : KJSpriteBehavior
{
	private PlatformData data;

	private List<Entity> turrets = new List<Entity>();

	private float time;

	public void Deploy(PlatformData data)
	{
		this.data = data;
		time = 0f;
		transform.position = data.isRight ? data.posRight : data.posLeft;
		turrets.Clear();
		foreach (PlatformTurretData turretData in data.platformTurretDatas)
		{
			Entity turret = KJActivePool.GetNewOf<Entity>("PlatformTurret");
			turret.team = Entity.Team.Enemy;
			turret.stats.damage = Stats.NGVForLevel(ProfileController.SectorLevel);
			turret.transform.parent = transform;
			turret.transform.localPosition = data.TurretPositionAt(turretData.index);
			turret.faceDirection = turretData.direction;
			Weapon weapon = turret.GetComponent<Weapon>();
			if (weapon == null)
			{
				weapon = turret.gameObject.AddComponent<Weapon>();
			}
			weapon.CopyDataFrom(turretData.weapon);
			weapon.Deploy(turret);
			weapon.direction = turretData.direction;
			turret.weapon = weapon;
			turrets.Add(turret);
		}
		AddTimer(Run, 0f, 0);
	}

	private void Run()
	{
		float dt = DeltaTime;
		time += dt;
		transform.Translate(new Vector3(0f, data.speedY * dt, 0f));
		for (int i = 0; i < turrets.Count; i++)
		{
			PlatformTurretData turretData = data.platformTurretDatas[i];
			Entity turret = turrets[i];
			turret.transform.localPosition += TurretVelocity(turretData) * dt;
			turret.x = turret.transform.position.x;
			turret.y = turret.transform.position.y;
			bool shooting = time >= turretData.shootTime && time < turretData.stopTime;
			if (shooting != turret.weapon.isShooting)
			{
				if (shooting)
				{
					turret.weapon.StartShooting();
				}
				else
				{
					turret.weapon.StopShooting();
				}
			}
		}
		if (transform.position.y < -450f)
		{
			Deactivate();
		}
	}

	// A turret's own motion on the platform; a Static one holds its place on the screen.
	private Vector3 TurretVelocity(PlatformTurretData turretData)
	{
		switch (turretData.moveMent)
		{
		case PlatformTurretData.MoveMent.Down:
			return new Vector3(0f, -turretData.speedY, 0f);
		case PlatformTurretData.MoveMent.Up:
			return new Vector3(0f, turretData.speedY, 0f);
		case PlatformTurretData.MoveMent.Left:
			return new Vector3(-turretData.speedY, 0f, 0f);
		case PlatformTurretData.MoveMent.Right:
			return new Vector3(turretData.speedY, 0f, 0f);
		case PlatformTurretData.MoveMent.Static:
			return new Vector3(0f, -data.speedY, 0f);
		default:
			return Vector3.zero;
		}
	}

	protected override void OnDeactivate()
	{
		foreach (Entity turret in turrets)
		{
			turret.Deactivate();
		}
		turrets.Clear();
		base.OnDeactivate();
	}
}

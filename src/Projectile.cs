/*
 * Flies a shot from its weapon, taking damage, stun time, team, speed and sprite from it. Each
 * frame it moves, is removed past the screen bounds, or hits a live unit within 24 units and
 * deactivates. Human shots check enemy units, and other shots check the player and then the ally.
 */
using UnityEngine;

public class Projectile : KJSpriteBehavior
{
	private float damage, stunTime;
	private Entity.Team team;
	private Vector3 velocity;
	private const float hitRangeSq = 24 * 24;

	public void Deploy(Weapon weapon, float direction, float damage)
	{
		this.damage = damage;
		stunTime = weapon.stunTime;
		team = weapon.owner.team;
		// Direction is measured clockwise from up: 0 moves along +y and pi/2 along +x, as in
		// KJMath.DirectionFromPosition.
		velocity = new Vector3(Mathf.Sin(direction), Mathf.Cos(direction), 0) * weapon.speed;
		transform.position = weapon.transform.position;
		RotationByRadians = direction;
		sprite.SetSprite(weapon.projectileName);
		AddTimer(Run, 0, 0);
	}

	private void Run()
	{
		transform.Translate(velocity * DeltaTime);
		Vector3 p = transform.position;
		if (Mathf.Abs(p.x) > 400 || Mathf.Abs(p.y) > 500)
		{
			Deactivate();
			return;
		}
		if (team == Entity.Team.Human)
		{
			for (int i = EnemyUnit.allActive.Count - 1; i > -1; i--)
				if (Hit(EnemyUnit.allActive[i]))
					return;
		}
		else if (!Hit(GameController.PlayerUnit))
		{
			Hit(GameController.AllyUnit);
		}
	}

	private bool Hit(Unit unit)
	{
		if (unit == null || !unit.IsAlive || KJMath.DistanceSquared2d(transform.position, unit.transform.position) > hitRangeSq)
			return false;
		unit.TakeDamage(damage);
		if (stunTime > 0)
			unit.ApplyStun(1f, stunTime);
		Deactivate();
		return true;
	}
}

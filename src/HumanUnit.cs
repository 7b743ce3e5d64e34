/*
 * Deploys and runs the player's ship and its ally from the profile's ship and equipment; Revive
 * redeploys at the last position. Setup rebuilds stats, weapon and modules each time, and RunUnit
 * steers toward the target point each tick, the ally following the player at a fixed offset.
 */
using UnityEngine;

public class HumanUnit : Unit
{
	private static readonly Vector3 allyOffset = new Vector3(70f, -30f, 0);
	private bool isAlly;

	public void DeployAsPlayer()
	{
		isAlly = false;
		Setup(new Vector3(0, -150f, 0));
	}

	public void DeployAsAlly()
	{
		isAlly = true;
		Setup(GameController.PlayerUnit.transform.position + allyOffset);
	}

	public void Revive()
	{
		Setup(new Vector3(x, y, 0));
	}

	private void Setup(Vector3 position)
	{
		gameObject.SetActive(true);
		isActive = true;
		x = position.x;
		y = position.y;
		Deploy();
		team = Team.Human;
		// Preview mode flies the previewed ship, while the equipment still comes from the profile.
		ItemShip ship = ItemPattern.ShipList[ProfileController.previewMode ? ProfileController.previewShip : ProfileController.Singleton.shipId];
		stats = ProfileController.StatsFor(ship.id, ProfileController.Singleton.equipList);
		stats.lifePoints = stats.lifePointsMax = stats.life;
		if (weapon == null)
			weapon = gameObject.AddComponent<Weapon>();
		weapon.CopyDataFrom(WeaponPattern.Player);
		weapon.Deploy(this);
		foreach (ItemBasic item in ProfileController.Singleton.equipList)
			if (item != null && item.moduleId != 0)
				AddModule(item.moduleId, item.level, item.modulePower);
		if (ship.moduleId != 0)
			AddModule(ship.moduleId, ship.level, ship.modulePower);
		GetComponent<tk2dSpriteAnimator>().Play(ship.shipClip);
		// The ship rests until a touch sets a target point.
		speed = 0;
		setToMove = false;
		SetTargetedMoveValues();
		AddTimer(RunUnit, 0, 0);
		// Only the ally fires by itself; the player's shooting follows touches.
		if (isAlly)
			StartShooting();
	}

	private void RunUnit()
	{
		// Once the player is down, the ally keeps its last target.
		if (isAlly && GameController.PlayerUnit.IsAlive)
			SetTargetPoint(GameController.PlayerUnit.transform.position + allyOffset);
		// the ship keeps facing up (0) so it shoots up the screen while it follows the touch
		RunTargetedMovement(0f);
		Run();
	}
}

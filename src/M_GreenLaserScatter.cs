/*
 * Equips a unit with a Photon sweep laser, a common-rarity counterpart to the EMP sweep scatter
 * that uses the same Deploy and Action flow.
 */
using UnityEngine;

public class M_GreenLaserScatter : Module {
	
	public override void Deploy (Unit unit, float level, float power = 9999f) {
		base.Deploy(unit, level, power);
		
		weapon = unit.gameObject.AddComponent<Weapon>();
		weapon.Deploy(null);
		weapon.CopyDataFrom(WeaponPattern.M_GreenLaserScatter);
		weapon.damage = 0;
		weapon.staticDamage = staticPower;
	}
	
	public override void Calibrate (float level, float power)
	{
		name = "Photon Sweep Laser";
		rarity = ItemBasic.Rarity.Common;
		rarityScaleUp = 2;
		actionType = ActionType.Action;
		condition = Condition.OnIsShooting;
		procChance = 100;
		cooldown = 4;
		// Power grows twice as fast as the blue scatter's: if NGVForLevel gives 4 and power is 2,
		// the result is 10 + 4 * 2 * 2 = 26 rather than 18.
		staticPower = 10 + (Stats.NGVForLevel(level) * power * 2);
		descriptionString = ConvertString("Automatically fires Photon sweep lasers that deal @POW damage. Reloads in @CD seconds.");
		
		//Name combos that give different bonus
		itemGroup = ItemGroup.Laser;
		itemColor = ItemColor.Green;
	}
	
	public override void Action ()
	{
		if (CanBeFired)
			weapon.Fire();
	}
}

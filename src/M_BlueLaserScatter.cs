/*
 * Equips a unit with an EMP sweep laser that fires while the unit is shooting. Calibrate sets the
 * stats and staticPower, Deploy builds a Weapon from the matching pattern and gives it that power,
 * and Action fires it when CanBeFired allows.
 */
using UnityEngine;

public class M_BlueLaserScatter : Module {
	
	public override void Deploy (Unit unit, float level, float power = 9999f) {
		base.Deploy(unit, level, power);
		
		weapon = unit.gameObject.AddComponent<Weapon>();
		weapon.Deploy(null);
		weapon.CopyDataFrom(WeaponPattern.M_BlueLaserScatter);
		// The pattern's damage is replaced by 0, and staticDamage is set to the power that
		// Calibrate computed.
		weapon.damage = 0;
		weapon.staticDamage = staticPower;
	}
	
	public override void Calibrate (float level, float power)
	{
		name = "EMP Sweep Scatter";
		rarity = ItemBasic.Rarity.Uncommon;
		rarityScaleUp = 1;
		actionType = ActionType.Action;
		condition = Condition.OnIsShooting;
		procChance = 100;
		cooldown = 4;
		
		//Name combos that give different bonus
		itemGroup = ItemGroup.Laser;
		itemColor = ItemColor.Blue;
		
		staticPower = 10 + (Stats.NGVForLevel(level) * power * 1);
		
		descriptionString = ConvertString("Automatically fires EMP sweep lasers that deal @POW damage. Reloads in @CD seconds.");
	}
	
	public override void Action ()
	{
		if (CanBeFired)
			weapon.Fire();
	}
}

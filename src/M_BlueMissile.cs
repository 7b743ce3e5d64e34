/*
 * Equips a unit with an EMP missile launcher that has a cooldown of 3 and is triggered while the
 * unit is shooting. Deploy copies the missile pattern into a new Weapon and sets its staticDamage
 * from staticPower, and Action fires only when CanBeFired is true.
 */
using UnityEngine;

public class M_BlueMissile : Module {
	
	public override void Deploy (Unit unit, float level, float power = 9999f) {
		base.Deploy(unit, level, power);
		
		weapon = unit.gameObject.AddComponent<Weapon>();
		weapon.Deploy(null);
		weapon.CopyDataFrom(WeaponPattern.M_BlueMissile);
		weapon.damage = 0;
		weapon.staticDamage = staticPower;
	}
	
	public override void Calibrate (float level, float power)
	{
		name = "EMP Strike";
		rarity = ItemBasic.Rarity.Uncommon;
		rarityScaleUp = 1;
		actionType = ActionType.Action;
		condition = Condition.OnIsShooting;
		procChance = 100;
		cooldown = 3;
		
		//Name combos that give different bonus
		itemGroup = ItemGroup.Missile;
		itemColor = ItemColor.Blue;
		
		// The trailing * 1 leaves the value unchanged: if NGVForLevel gives 4 and power is 2, the
		// result is (10 + 8) * 1 = 18, the same formula as the blue laser scatter.
		staticPower = (10 + (Stats.NGVForLevel(level) * power)) * 1;
		
		descriptionString = ConvertString("Automatically fires EMP Missiles that stun and deal @POW damage. Reloads in @CD seconds.");
	}
	
	public override void Action ()
	{
		if (CanBeFired)
			weapon.Fire();
	}
}

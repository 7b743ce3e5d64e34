/// <summary>
/// On Deploy, raises the unit's maximum and current life by 10% and its damage by 25%. It then
/// reacts to incoming damage through ActionWithFloat. Calibrate makes the module ready from the
/// start with no base cooldown. A hit that is lethal, or that would leave life at or below 15% of
/// maximum, sets life itself, adds a green shield for 12 seconds and replaces the cooldown with 30
/// seconds.
/// </summary>
public class Ship_Conah_1 : Module
{
	private const float reCooldown = 30f;
    private const float time = 12f;
    private const float hpPercent = 0.15f;

    public Ship_Conah_1()
    {

    }

    public override void Deploy(Unit unit, float level, float power = 9999f)
    {
        base.Deploy(unit, level, power);
        // These run after Calibrate inside base.Deploy. Scaling current life together with maximum
        // life keeps their ratio.
        unit.stats.lifePointsMax *= 1.10f;
        unit.stats.lifePoints *= 1.10f;
        unit.stats.damage *= 1.25f;
    }

    public override void Calibrate(float level, float power)
    {
        name = "Conah";
        rarity = ItemBasic.Rarity.Rare;
        rarityScaleUp = 1;

        actionType = ActionType.ActionWithFloat;
        condition = Condition.OnTakeDamage;

        procChance = 100;
        coolDownStartsReady = true;
        cooldown = 0f;
        itemGroup = ItemGroup.Shield;
        itemColor = ItemColor.Green;

        staticPower = 1f + Stats.NGVForLevel(level) * power;

        descriptionString = "\nAdd Conah Shield (When hp lowest 15% shield activate 12 secconds, Cooldown 30 seconds)" +
            "\nAdd Hp 10% for ship" +
            "\nAdd Damage 25% for ship";
    }

    public override float ActionWithFloat(float inputValue)
    {
        // On hits that trigger neither branch, CanBeFired still passes and restarts the zero
        // cooldown. It only blocks during the 30 seconds that RewriteCooldown sets.
        if (CanBeFired)
        {
            // A hit at or above current life leaves 1 life point instead. The damage value is
            // still returned unchanged.
            if (inputValue >= unit.stats.lifePoints)
            {
                unit.stats.lifePoints = 1;
                unit.ApplyShield(2f, Ship_Conah_1.time, Unit.ShieldColor.Green);
                RewriteCooldown(Ship_Conah_1.reCooldown);
            }
            else if ((unit.stats.lifePoints - inputValue) <= (unit.stats.MaxLifePoints * Ship_Conah_1.hpPercent))
            {
                unit.stats.lifePoints = unit.stats.lifePoints - inputValue;
                unit.ApplyShield(2f, Ship_Conah_1.time, Unit.ShieldColor.Green);
                RewriteCooldown(Ship_Conah_1.reCooldown);
            }
        }
        return inputValue;
    }
}

/// <summary>
/// Shields its unit in pink on a repeating 3-second cooldown, with no trigger condition. The
/// cooldown starts full, so the first shield comes only after RunCooldown has counted 3 seconds
/// down to zero.
/// </summary>
public class M_Rival_Shield : Module
{
    public const float regenPercent = 0.01f;

    public M_Rival_Shield()
    {
    }

    public override void Deploy(Unit unit, float level, float power = 9999f)
    {
        base.Deploy(unit, level, power);
        // This runs after base.Deploy has called Calibrate, so it sets staticPower from the unit's
        // life at deploy time. For example, 500 lifePoints gives 5.
        staticPower = M_Rival_Shield.regenPercent * unit.stats.lifePoints;
    }

    public override void Calibrate(float level, float power)
    {
        this.name = "Regen";
        this.rarity = ItemBasic.Rarity.Secret;
        this.rarityScaleUp = 0;
        this.actionType = ActionType.Action;
        this.condition = Condition.None;

        this.procChance = 100;
        this.cooldown = 3f;
        this.itemGroup = ItemGroup.Repair;
        this.itemColor = ItemColor.Pink;
        // @CD becomes the cooldown with no decimals, so the text says 3 seconds.
        descriptionString = ConvertString("Automatically restores " + "1" + "% HP every @CD seconds.");
    }

    public override void Action()
    {
        if (CanBeFired)
        {
            unit.ApplyShield(1f, 1f, Unit.ShieldColor.Pink);
        }
    }
}

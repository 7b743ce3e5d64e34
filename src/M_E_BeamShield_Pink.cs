/// <summary>
/// Puts a pink shield on its unit each time the switch turns on, with the switch driven by starting
/// and stopping shooting. Because cooldown is zero and the proc chance is 100, no switch-on is
/// skipped.
/// </summary>
public class M_E_BeamShield_Pink : Module
{
    public M_E_BeamShield_Pink()
    {
    }

    public override void Deploy(Unit unit, float level, float power = 9999f)
    {
        base.Deploy(unit, level, power);
    }

    public override void Calibrate(float level, float power)
    {
        this.name = "Block Damage";
        this.actionType = ActionType.ActionWithSwitch;
        this.condition = Condition.OnStartAndStopShoot;

        this.procChance = 100;
        this.cooldown = 0f;
        descriptionString = "When you take damage give a change " + this.procChance + "% to block " + (int)this.staticPower + " damage";
    }

    public override void ActionWithSwitch(bool isSwitchedOn)
    {
        // The proc chance of 100 skips the dice roll inside CanBeFired. Switch-off does nothing.
        if (CanBeFired && isSwitchedOn)
        {
            unit.ApplyShield(2f, 2f, Unit.ShieldColor.Pink);
        }
    }
}

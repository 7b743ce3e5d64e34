/// <summary>
/// Applies a pink shield to its unit whenever the switch turns on, the switch being driven by
/// starting and stopping shooting. Zero cooldown and a proc chance of 100 let every switch-on fire.
/// </summary>
public class M_Elite_BeamShield : Module
{
    public M_Elite_BeamShield()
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
        // Switch-off passes through CanBeFired but applies nothing. Because the cooldown is zero,
        // this leaves the next switch-on ready.
        if (CanBeFired && isSwitchedOn)
        {
            unit.ApplyShield(2f, 2f, Unit.ShieldColor.Pink);
        }
    }
}

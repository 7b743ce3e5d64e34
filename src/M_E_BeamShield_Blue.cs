/// <summary>
/// Puts a blue shield on its unit when the module's switch turns on; the switch is tied to starting
/// and stopping shooting. Calibrate sets no cooldown and a proc chance of 100, so every switch-on
/// can fire.
/// </summary>
public class M_E_BeamShield_Blue : Module
{
    public M_E_BeamShield_Blue()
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
        // CanBeFired is read first, even on switch-off. With zero cooldown and a proc chance of
        // 100 it always passes, and only a switch-on applies the shield.
        if (CanBeFired && isSwitchedOn)
        {
            unit.ApplyShield(2f, 2f, Unit.ShieldColor.Blue);
        }
    }
}

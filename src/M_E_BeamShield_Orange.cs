/// <summary>
/// Applies an orange shield to its unit whenever the switch turns on, and the switch follows
/// starting and stopping shooting. Calibrate gives zero cooldown and a proc chance of 100.
/// </summary>
public class M_E_BeamShield_Orange : Module
{
    public M_E_BeamShield_Orange()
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
        // With a cooldown of zero, CanBeFired restarts the cooldown at zero. The next switch-on is
        // therefore never blocked, and only switch-on applies the shield.
        if (CanBeFired && isSwitchedOn)
        {
            unit.ApplyShield(2f, 2f, Unit.ShieldColor.Orange);
        }
    }
}

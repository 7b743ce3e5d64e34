/// <summary>
/// Puts a green shield on its unit each time the switch turns on, with the switch tied to starting
/// and stopping shooting. Zero cooldown and a proc chance of 100 let every switch-on fire.
/// </summary>
public class M_E_BeamShield_Green : Module
{
    public M_E_BeamShield_Green()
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
        // Turning the switch off does nothing. CanBeFired is still read then, but with zero
        // cooldown that has no effect on the next switch-on.
        if (CanBeFired && isSwitchedOn)
        {
            unit.ApplyShield(2f, 2f, Unit.ShieldColor.Green);
        }
    }
}

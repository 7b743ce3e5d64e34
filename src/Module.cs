/// <summary>
/// Module is the base class for modules. Deploy binds a module to a unit, then calls Calibrate,
/// which subclasses override to set name, trigger condition, action type, cooldown, proc chance and
/// rarity. Deploy then sets the starting cooldown. Other code calls RunCooldown with frame time and
/// calls one of the virtual action methods. An override checks CanBeFired, which both tests
/// readiness and restarts the cooldown. Static helpers calibrate a fresh instance of each library
/// module to find those eligible for a level and rarity, and pick one at random.
/// </summary>
public class Module
{
    public delegate void ActionDelegate();
    public delegate float ActionWithFloatDelegate(float inputValue);
    public delegate void ActionWithUnitDelegate(Unit unit);
    public delegate void ActionWithProjectileDelegate(Projectile projectile);
    public delegate void ActionWithSwitchDelegate(bool isActive);

    public enum Condition
    {
        None,
        OnHitByProjectile,
        OnTakeDamage,
        OnProjectileFire,
        OnTakeNormalDamage,
        OnTakeBeamDamage,
        OnTakeMissileDamage,
        OnTakeMineDamage,
        OnTakeBurnDamage,
        OnStartAndStopMove,
        OnIsMoving,
        OnIsNotMoving,
        OnStartAndStopShoot,
        OnIsShooting,
        OnIsNotShooting,
        OnCollectPowerUp,
        OnCollectGem,
        OnEnemyKilled,
        OnDealDamage,
        OnReactorUse
    }
    public enum ActionType
    {
        None,
        Action,
        ActionWithFloat,
        ActionWithUnit,
        ActionWithProjectile,
        ActionWithSwitch
    }
    public enum ItemGroup
    {
        Armor,
        Weapon,
        Defensive,
        Missile,
        Scatter,
        Laser,
        Beam,
        Electro,
        Repair,
        Shield,
        Reactor,
        Misc
    }
    public enum ItemColor
    {
        Red,
        Blue,
        Green,
        Pink,
        Yellow,
        Mix
    }
    protected Unit unit;
    protected Weapon weapon;
    public Condition condition;
    public float conditionValue;
    /// <summary>
    /// This is the time left before CanBeFired can pass. Only exactly zero counts as ready.
    /// </summary>
    private float currentCooldown = 0f;
    public bool isCooldownConditional = false;
    public bool isCooldownConditionalReset = false;
    public bool coolDownStartsReady = false;
    public bool rewriteCooldown = false;
    protected float cooldown;
    public int minLevel = 0;
    public ActionType actionType;
    protected float level;
    protected float power;
    protected float staticPower;
    public ItemGroup itemGroup = ItemGroup.Misc;
    public ItemColor itemColor = ItemColor.Mix;
    public bool isActionOnce = true;
    protected int procChance = 100;
    public int maxLevel = int.MaxValue;

    public ItemBasic.Rarity rarity = ItemBasic.Rarity.Any;
    /// <summary>
    /// This is how many rarity steps above the module's own rarity an item may be. The default
    /// accepts any higher rarity.
    /// </summary>
    public int rarityScaleUp = int.MaxValue;

    public string name
    {
        get;
        protected set;
    }

    public virtual void Action() { }
    public virtual float ActionWithFloat(float inputValue) { return inputValue; }
    public virtual void ActionWithUnit(Unit unit) { }
    public virtual void ActionWithProjectile(Projectile projectile) { }

    protected string descriptionString = string.Empty;

    protected string ConvertString(string original)
    {
        original = original.Replace("@PRC", procChance.ToString());
        original = original.Replace("@CD", cooldown.ToString("F0"));
        original = original.Replace("@POW", ((int)staticPower).ToString());
        return original;
    }

    public virtual void ActionWithSwitch(bool isSwitchedOn) { }

    public const int moduleIdToUse = 0;
    public const float modulePowerToUse = 0.5f;

    public virtual void Calibrate(float level, float power)
    {
        this.power = power;
        this.level = level;
    }

    /// <summary>
    /// The unit is stored before Calibrate so that overrides can use it. PostCalibrate runs last,
    /// so it sees the cooldown and coolDownStartsReady that Calibrate set.
    /// </summary>
    public virtual void Deploy(Unit unit, float level, float power)
    {      
        this.unit = unit;
        Calibrate(level, power);
        PostCalibrate();
    }

    private void PostCalibrate()
    {
        // A module starts either ready or with a full cooldown. A module with zero cooldown is
        // ready in both cases.
        if (coolDownStartsReady)
            currentCooldown = 0f;
        else
            currentCooldown = cooldown;
    }

    public virtual string Description
    {
        get
        {
            return descriptionString;
        }
    }

    public void BoltWeaponToModule()
    {
        if (weapon != null)
            weapon.isModule = true;
    }
    /// <summary>
    /// Terminate tears down the attached weapon, if there is one, before the weapon component is
    /// destroyed.
    /// </summary>
    public void Terminate()
    {
        if (weapon != null)
        {
            weapon.Terminate();
            UnityEngine.Object.Destroy(weapon);
        }
    }
    /// <summary>
    /// The result is clamped to zero because CanBeFired needs exactly zero. For example, 0.3 minus
    /// a 0.5 step would give -0.2, and it becomes 0 instead.
    /// </summary>
    public void RunCooldown(float deltaTime)
    {
        if (currentCooldown > 0f)
        {
            currentCooldown -= deltaTime;
            if (currentCooldown < 0f)
                currentCooldown = 0f;
        }
    }
    public void ResetCooldown()
    {
        currentCooldown = cooldown;
    }
    public void RewriteCooldown(float reCooldown)
    {
        currentCooldown = reCooldown;
    }
    /// <summary>
    /// Reading this property has side effects. When it returns true, it restarts the cooldown and
    /// aims any weapon along the unit's weapon direction. Read it once per attempt. A proc chance
    /// of 100 skips the dice roll.
    /// </summary>
    protected bool CanBeFired
    {
        get
        {
            if ((currentCooldown == 0f) && ((procChance == 100) || (KJDice.Roll(procChance))))
            {
                currentCooldown = cooldown;
                if (weapon != null)
                    weapon.direction = unit.WeaponDirection;
                return true;
            }
            return false;
        }
    }
    public static bool ModulesAreAvailableFor(int level = 0, ItemBasic.Rarity rarity = ItemBasic.Rarity.Common)
    {
        if (GetEligableModuleListFor(level, rarity).Count == 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Checks ids from 2 up to and including numberOfModules. Each module is calibrated at the
    /// given level with power 1 first, so that level limits and rarity set in Calibrate are in
    /// place before filtering.
    /// </summary>
    private static System.Collections.Generic.List<int> GetEligableModuleListFor(int level = 0, ItemBasic.Rarity rarity = ItemBasic.Rarity.Common)
    { 
        System.Collections.Generic.List<int> moduleIdList = new System.Collections.Generic.List<int>();

        for (int i = 2; i <= ModuleLibrary.numberOfModules; i++)
        {
            Module module = ModuleLibrary.GetFromId(i);
            module.Calibrate(level, 1f);
            if ((level >= module.minLevel) && (level <= module.maxLevel) && (isRarityCompatible(module.rarity, rarity, module.rarityScaleUp)))
                moduleIdList.Add(i);
        }
        return moduleIdList;
    }
    /// <summary>
    /// Returns 0 when no module is eligible, so callers must treat 0 as no module.
    /// </summary>
    public static int GetRandomModuleIdFor(int level = 0, ItemBasic.Rarity rarity = ItemBasic.Rarity.Common)
    {
        System.Collections.Generic.List<int> moduleIdList = GetEligableModuleListFor(level, rarity);

        if (moduleIdList.Count == 0)
            return 0;
        else
            return KJMath.RandomMemberOf<int>(moduleIdList, false);
    }

    /// <summary>
    /// A module with rarity Any always matches. Otherwise the item must be at the module's rarity
    /// or up to scaleUp steps above it. For example, item 3, module 2 and scaleUp 1 give a
    /// difference of 1, so they match. A module above the item gives a negative difference and
    /// fails.
    /// </summary>
    public static bool isRarityCompatible(ItemBasic.Rarity rarityOfModule, ItemBasic.Rarity rarityOfItem, int scaleUp = int.MaxValue)
    {
        if (rarityOfModule == ItemBasic.Rarity.Any)
            return true;
        int minMaxDifference = (int)rarityOfItem - (int)rarityOfModule;

        if ((minMaxDifference <= scaleUp) && (minMaxDifference >= 0))
            return true;
        return false;
    }
}

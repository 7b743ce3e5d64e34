/*
 * Simulates one moving combat unit: Run turns travel direction and speed into velocity, adds
 * knockback velocity, writes the position, then ticks a quarter-second periodic step, the buffs
 * and the modules, and finally handles recovery from knockback and the critical state. Incoming
 * hits go through TakeDamage, which applies armor, module adjustment, random variance and shields,
 * shows a popup, then lowers life, enters the critical state or explodes the unit. The critical
 * state is driven by timers that end in Explode, and touching a non-elite enemy while critical
 * explodes both at once. The static canExplode flag lets only the first explosion after
 * ResetExplodeCount damage and push nearby enemies. Deploy resets movement, visual and buff state
 * before the base Deploy runs.
 */
using KJEngine;
using KJEngine.Carbon;
using UnityEngine;

public class Unit : Entity
{
	// movement state
	protected float acceleration;
	protected float speed;
	protected float maxSpeed;
	/// <summary>
	/// Radians; Run uses Sin for x and Cos for y, so 0 points along +y and PI/2 along +x.
	/// </summary>
	protected float travelDirection;
	protected float velocityX;
	protected float velocityY;
	protected float spin;
	/// <summary>
	/// Knockback added by ExternalBlast on top of normal velocity and damped by StabilizeControl
	/// until it reaches exactly zero.
	/// </summary>
	protected float externalVelocityX;
	protected float externalVelocityY;
	protected float externalSpin;
	/// <summary>
	/// Set by SetTargetPoint and steered toward by RunTargetedMovement.
	/// </summary>
	protected Vector3 targetPoint;

	// activity flags and behaviors
	public bool isElite = false;
	public bool isRival = false;
	public bool isSocial = false;
	public bool isQuestEliteBoss = false;
	/// <summary>
	/// One-shot: the next hit that shows a popup turns it white, plays a shield effect and clears
	/// this flag.
	/// </summary>
	public bool isBlocked = false;
    /// <summary>
    /// Static, so shared by every unit; Explode clears it on the first blast, and nothing in this
    /// class sets it back except ResetExplodeCount.
    /// </summary>
    public static bool canExplode = true;
    /// <summary>
    /// Set by ExternalBlast; Run clears it once the external spin and velocity have all decayed to
    /// zero.
    /// </summary>
    protected bool hasLostControl = false;
	/// <summary>
	/// Keeps IsAlive true at zero life so a critical unit can still be hit, collide and explode.
	/// </summary>
	protected bool isCritical = false;
	/// <summary>
	/// Countdown in seconds; when it drops below zero Run resets it to 0.25 and calls RunPeriodic,
	/// so periodic effects tick about four times a second.
	/// </summary>
	private float periodicTime = 0;
	private const float periodicTimeMax = 0.25f;
	public enum ShieldColor
	{
		Green,
		Blue,
		Red,
		White,
		Yellow,
		Orange,
		Pink
	}
	
	// animation flags
	public Color startShieldColor;
	public Color endShieldColor;

	public int beamDir = 1;
	
	public Unit()
	{
	}

	/// <summary>
	/// A unit with zero life still counts as alive while critical, which is what lets TakeDamage
	/// reach its explode branch for it.
	/// </summary>
	public override bool IsAlive {
		get {
			if (stats.lifePoints > 0 || isCritical)
				return true;
			
			return false;
		}
	}

	public new float LifePercent {
		get {
			return stats.LifePercent;
		}
	}

	public float EnergyPercent {
		get {
			return stats.EnergyPercent;
		}
	}


	#region Unit statistic calculators and updaters

	/// <summary>
	/// Called each frame while stunned or voided; with the defaults a speed of 100 becomes 97 and
	/// keeps shrinking until it is at or below maxStunSpeed.
	/// </summary>
	protected virtual void RunStunAdjuster()
	{
		if (speed > maxStunSpeed)
			speed *= stunDecay;
	}
	#endregion

	// buffs
    
	protected Buff buffStun = new Buff();
	protected Buff buffBurn = new Buff();
	protected Buff buffAcid = new Buff();
	protected Buff buffShield = new Buff();
	protected Buff buffVoid = new Buff();
	protected Buff eliteShield = new Buff();
	public bool IsStunned {
		get { 
			return buffStun.IsActive; 
		}
	}
	
	public Color currentColor = Color.black;
    
	/// <summary>
	/// Per-frame order: steer, integrate position, sync weapon and rotation, periodic tick, buffs,
	/// modules, knockback recovery, then critical or fade handling.
	/// </summary>
	protected virtual void Run()
	{
		// While stunned or voided the unit only slows down and knockback spin is not added to its
		// heading.
		if (buffStun.IsActive || buffVoid.IsActive) {
			RunStunAdjuster ();
		} else {
			if (!isLockingOn) {
				travelDirection += externalSpin;
			}
		}

		// Example: travelDirection 0 and speed 200 give velocityX 0 and velocityY 200.
		velocityX = Mathf.Sin(travelDirection) * speed;
		velocityY = Mathf.Cos(travelDirection) * speed;
		
		x += (velocityX + externalVelocityX) * DeltaTime;
		y += (velocityY + externalVelocityY) * DeltaTime;

		weapon.direction = faceDirection;
        RotationByRadians = faceDirection;
		
		transform.position = new Vector3(x, y, 0);
		
		// period
		periodicTime -= DeltaTime;
		if (periodicTime < 0) {
			periodicTime = Unit.periodicTimeMax;
			RunPeriodic();
		}
        
		RunBuffs();
		modules.Run(DeltaTime);

		// Knockback is not damped while critical, so a critical unit keeps drifting at its blast
		// velocity.
		if (hasLostControl && (isCritical == false)) {
			if (externalSpin != 0 || externalVelocityX != 0 || externalVelocityY != 0) {
				StabilizeControl();
			} else {
				hasLostControl = false;
			}
		}
		
		if (isCritical) {
			RunCriticalState();
		} else {
			if (fadeToInvis) {
				// Moves the color 5% of the way per frame toward transparent blue, so the fade
				// speed follows the frame rate.
				sprite.color = Color.Lerp (sprite.color, new Color (0.1f, 0.3f, 1, 0), 0.05f);
			}
		}
	}

    public ModuleManager modules = new ModuleManager();
	protected int blastRange = 170;
	/// <summary>
	/// 170 squared; it is a constant, so changing blastRange alone does not change the radius used
	/// in Explode.
	/// </summary>
	protected const int blastRangeSq = 28900;

	/// <summary>
	/// Burn deals 85% of its power per tick with armor ignored: power 20 gives 17 a tick, about 68
	/// a second before module adjustment and variance.
	/// </summary>
	protected virtual void RunPeriodic()
	{
		if (buffBurn.IsActive) {
			float damage = buffBurn.power*0.85f;
			TakeDamage(damage, DamageType.Burn, false, false, true);
		}
	}

    /// <summary>
    /// What happens when this unit pops up a powerup symbol
    /// </summary>
    /// <param name="collectableType"></param>
    public virtual void GainReactor(Collectable.Type collectableType)
    {

    }

	/// <summary>
	/// Sets the target.
	/// </summary>
	/// <param name="targetDirection">Target direction.</param>
	/// <param name="instant">Instant turning - no acceleration from source travel direction.</param>
	public void SetTargetDirection(float targetDirection, bool instant = false)
	{
		// Facing changes at once; the actual heading only jumps when instant is true.
		targetTravelDirection = targetDirection;
		faceDirection = targetDirection;
		if (instant) {
			travelDirection = targetDirection;
		}
	}

	// critical state
	private void RunCriticalState()
	{
		// Walks the list backwards; the first non-elite enemy within a squared distance of 600
		// (about 24.5 units) explodes along with this unit, and the method returns.
		for (int i=EnemyUnit.allActive.Count-1; i > -1; i--) {
			Unit unit = EnemyUnit.allActive[i];
			if (unit == this) continue;
			if (unit.isElite) continue;
			
			float diffSq = KJMath.DistanceSquared2d(transform.position, unit.transform.position);
			if (diffSq < 600) {
				unit.Explode();
				this.Explode();
				return;
			}
		}
	}


	#region Unit modules

	/// <summary>
	/// The module is deployed on this unit and linked to the weapon before the manager starts
	/// running it.
	/// </summary>
	public void AddModule(int moduleId, float moduleLevel, float modulePower)
	{
		Module module = ModuleLibrary.GetFromId(moduleId);
        module.Deploy(this, moduleLevel, modulePower);
        module.BoltWeaponToModule();
		modules.AddModule(module);
	}

	/// <summary>
	/// Starts the shooting ticker for modules.
	/// 
	/// Module effects are based and timed on this ticker's cycling.
	/// </summary>
	public void StartShootingTicker()
	{
		// Only notifies modules; unlike StartShooting it leaves the weapon itself alone.
		modules.OnStartShoot();
	}

	public void StopShootingTicker()
	{
		modules.OnStopShoot();
	}

	public void StartShooting()
	{
		weapon.StartShooting();
		modules.OnStartShoot();
	}
	
	public void StopShooting()
	{
		weapon.StopShooting();
		modules.OnStopShoot();
	}
    #endregion

    #region Unit Movement

    /// <summary>
    /// Speed above which RunStunAdjuster keeps slowing a stunned unit.
    /// </summary>
    protected float maxStunSpeed = 5f;

	protected float stunDecay = 0.97f;

	protected float maxVelocity = 1500f;

	protected float maxAcceleration = 30000f;

	protected float accelerationFactor = 1f;
	
	/// <summary>
	/// Fraction of speed kept per frame by DecayVelocity.
	/// </summary>
	protected float velocityDecay = 0.85f;
    /// <summary>
    /// Every buff is redeployed with its type and this owner, and the base Deploy runs only after
    /// all of this state is reset.
    /// </summary>
    public override void Deploy()
	{
		isControlLocked = false;
		fadeToInvis = false;
		modules.Clear ();
		FlatScale = 1f;
		currentColor = Color.black;
		sprite.color = currentColor;
		isCritical = false;
		isBeamLock = false;
		hasBeenExploded = false;
		isEliteCanExplode = false;
		velocityX = velocityY = externalVelocityX = externalVelocityY = externalSpin = 0;
		
		buffStun.Deploy(Buff.Type.Stun, this);
		buffBurn.Deploy(Buff.Type.Burn, this);
		buffAcid.Deploy(Buff.Type.Acid, this);
		buffShield.Deploy(Buff.Type.Shield, this);
		buffVoid.Deploy(Buff.Type.Void, this);
		eliteShield.Deploy(Buff.Type.EliteShield, this);

		debrisSpriteName = string.Empty;

		base.Deploy();
    }
    #endregion

    #region Unit Targeted Movement
    
    protected float targetRange = 2f;
	protected float accelerationRatio = 4f;
	protected float maxAccelerationFactor;
	protected float decayCoefficient;
	/// <summary>
	/// Number of terms in the geometric series SetTargetedMoveValues sums.
	/// </summary>
	protected int calculusLoops = 30;

	protected bool isControlLocked = false;
	
	/// <summary>
	/// Must run after maxVelocity is final. With the defaults maxAccelerationFactor is 1500*4*0.05
	/// = 300, and decayCoefficient is 1 + 0.85 + 0.85^2 + ... + 0.85^29, about 6.62, meaning how
	/// many frames of current speed the unit will still coast while decaying. The loop uses the
	/// parameter, which has just been copied into the field.
	/// </summary>
	protected void SetTargetedMoveValues(float velocityDecay = 0.85f)
	{
		this.velocityDecay = velocityDecay;
		maxAccelerationFactor = maxVelocity*accelerationRatio*0.05f;
		decayCoefficient = 1f;
		maxStunSpeed = 10f;
		stunDecay = 0.5f;
		
		for(int cc=0; cc < calculusLoops; cc++){
			if (cc!=0) decayCoefficient += Mathf.Pow(velocityDecay, cc);
		}
	}

	/// <summary>
	/// Directions the from position.
	/// </summary>
	/// <returns>The from position.</returns>
	/// <param name="origin">Origin.</param>
	/// <param name="target">Target.</param>
	private float DirectionFromPosition (Vector2 origin, Vector2 target)
	{
		// Y is flipped and PI/2 added so the result matches Run's convention: a target straight
		// above gives 0, one straight to the right gives PI/2.
		return KJMath.TreatAngle(Mathf.Atan2(origin.y - target.y, target.x - origin.x)+(Mathf.PI/2));
	}

	
	protected float angleDifferenceValue = 0;
	/// <summary>
	/// Moves convergeFactor of the way along the shorter arc. Example: 0.2 toward 6.0 has a raw
	/// delta of 5.8 but a wrap-around distance of about 0.483, so the step is -0.483*0.3 and the
	/// result is about 0.055. The result is not re-wrapped, and the arc size is stored in
	/// angleDifferenceValue.
	/// </summary>
	protected float ConvergeAngleTo(float originalValue, float targetValue, float convergeFactor=0.3f, float cutoffLimit=0.01f)
	{
		originalValue = KJMath.TreatAngle(originalValue);
		targetValue = KJMath.TreatAngle(targetValue);
		
		// already at the target angle
		if (originalValue == targetValue) {
			return targetValue;
		}
		
		// the remaining change is tiny - already close enough
		if (Mathf.Abs (targetValue - originalValue) < cutoffLimit) {
			return targetValue;
		}
		
		// delta is the difference between the original and the target
		float delta = targetValue - originalValue;
		float deltaAbs = Mathf.Abs (delta);
		float deltaGoAround = 6.283185f - deltaAbs;

		float assimilationValue;
		if (deltaGoAround < deltaAbs) {
			assimilationValue = deltaGoAround*(delta/deltaAbs)*-1f;
		} else {
			assimilationValue = delta;
		}
		
		angleDifferenceValue = Mathf.Abs (assimilationValue);
		return originalValue + (assimilationValue * convergeFactor);
	}

	/// <summary>
	/// Speeds below 5 in magnitude snap to zero so the unit comes to a full stop.
	/// </summary>
	private void DecayVelocity (float t) {
		speed *= velocityDecay;
		if (Mathf.Abs(speed) < 5f) speed = 0f;
	}
    


    protected KJEmitter boosterEmitter;
    protected KJEmitter boosterEmitter2;
    public GameObject boosterObject;
    protected string debrisSpriteName;
    /// <summary>
    /// Both are reset in Deploy, and EliteActualExplode sets the first one around its Explode call.
    /// </summary>
    protected bool isEliteCanExplode = false;
    protected bool hasBeenExploded = false;
    
    private bool fadeToInvis = false;

	private AudioSource audioSource;
    #endregion

    #region Behaviors
    /// <summary>
    /// Targeted behaviors.
    /// </summary>
    protected bool isMoving = false;
	protected bool setToMove = false;
	protected float distanceToTarget;
    #endregion

    /// <summary>
    /// Explode this instance.
    /// 
    /// Completely destroys the unit
    /// </summary>
    protected virtual void Explode()
	{
		if (boosterEmitter != null) {
			boosterEmitter.KillTimers ();
			boosterEmitter = null;
		}
		
		if (boosterEmitter2 != null) {
			boosterEmitter2.KillTimers ();
			boosterEmitter2 = null;
		}

		RemoveAllTimers();
		
		TerminateEffects ();
		if (isActive == false) 
            return;

		if (team == Team.Human) {
			GameController.PlayerUnit.modules.OnEnemyKilled();
		}

		EffectController.StandardExplosionAt(new Vector3(x, y, -5f), debrisSpriteName);
		stats.lifePoints = 0;
		isCritical = false;
		
		if ( beam != null ) { 
			beam.TerminateBeam(); 
		}

		// Only the first explosion since ResetExplodeCount blasts: each living enemy within 170
		// units takes 15% of this unit's max life, with armor ignored, and is pushed away.
		// Example: at distance 85 the squared distance is 7225 and the push power is 1 -
		// 7225/28900 = 0.75, which ExternalBlast clamps to 0.5.
		if (canExplode)
		{
		    float theDamage = (stats.lifePointsMax * 0.15f);
		    canExplode = false;
		    GameController.Singleton.ShakeScreen();
		    for (int i = EnemyUnit.allActive.Count - 1; i > -1; i--)
		    {
                Unit unit = EnemyUnit.allActive[i];
		        if(!unit.IsAlive) continue;
                if (unit == this) continue;
                
		        float diffSq = KJMath.DistanceSquared2d(transform.position, unit.transform.position);
		        diffSq = (diffSq < 0) ? -diffSq : diffSq;
                if (diffSq < blastRangeSq)
                {
                    unit.TakeDamage(theDamage, DamageType.Normal, false, false, true);
                    float direction = KJMath.DirectionFromPosition(transform.position, unit.transform.position);
                    unit.ExternalBlast(direction, (1f-(diffSq/blastRangeSq)));
                }
            }
		}

		// Modules are cleared before Deactivate so they stop reacting to this unit.
		modules.Clear();

		Deactivate();
		
		CalibrateBuffGraphics();
	}

    public static void ResetExplodeCount()
	{
		canExplode = true;
	}

	#region Give and Take Damage
	/// <summary>
	/// Heal the specified life.
	/// </summary>
	/// <param name="life">Life.</param>
	public override void Heal(float life)
	{
		if (stats.lifePoints == 0) 
			return;
		
		if (life < 1) 
            life = 1;
		
		int lifeforce = (int)life;
		if (lifeforce > 0) {
			CombatPopup popup = KJActivePool.GetNewOf<CombatPopup>("Popup");
			popup.Deploy(transform.position + UnityEngine.Random.insideUnitSphere*25, lifeforce.ToString(), CombatPopup.Type.Green);
			stats.lifePoints += lifeforce;
		}
	}
	
	/// <summary>
	/// Order: armor, unless ignored, then module adjustment, then random variance, a floor of 1,
	/// and shields zeroing everything. Example: 50 damage gives a variance of 50*0.12+2 = 8, and
	/// the int Random.Range excludes its upper bound, so the hit lands between 42 and 57.
	/// </summary>
	public override void TakeDamage(float damage, DamageType damageType = DamageType.Normal, bool isCriticalDamage = false, bool instantDeath = false, bool ignoreArmor = false)
	{
		if (IsAlive == false)
			return;
		
		if (ignoreArmor == false) {
			damage *= stats.ArmorModifier;
			damage -= stats.ArmorReducer;
		}
		
		// allow module-level damage reduction/adjustment
		float oldDamage = damage;
		damage = modules.OnTakeDamage(damage, damageType);
		float moduleAdjustment = (oldDamage - damage);
		
		// add a little variation and look at it go!
		int damageDisplayVariant = (int)(damage * 0.12f) + 2;
		damage += UnityEngine.Random.Range(-damageDisplayVariant, damageDisplayVariant);
		
		if (damage < 1) damage = 1;
		
		
		// Both shield kinds block the whole hit, so shielded hits show no number but do play the
		// shield effect.
		if (buffShield.IsActive || eliteShield.IsActive) {
			damage = 0;

			// graphics effect for shield hit
			if (isElite) {
				EffectController.BigHexShieldAt(transform.position, startShieldColor, endShieldColor);
			} else {
				EffectController.HexShieldAt(transform.position, startShieldColor, endShieldColor);
			}
		}
		
		int damageInt = (int)damage;
		if (damageInt > 0) {
			CombatPopup popup = KJActivePool.GetNewOf<CombatPopup>("Popup");
			
			string damageString = damageInt.ToString();
			CombatPopup.Type color = CombatPopup.Type.Yellow;
			if (this == GameController.PlayerUnit) {
				color = CombatPopup.Type.Red;
			} else if (this == GameController.AllyUnit) {
				color = CombatPopup.Type.Red;
			}
			
			if (isBlocked) {

				color = CombatPopup.Type.White;
				
				// graphics effect for shield hit
				if (isElite) {
					EffectController.BigHexShieldAt(transform.position, startShieldColor, endShieldColor);
				} else {
					EffectController.HexShieldAt(transform.position, startShieldColor, endShieldColor);
				}

				this.isBlocked = false;
			}
			
			if (isCriticalDamage) {
				damageString += "!";
			}
			
			popup.Deploy(transform.position + UnityEngine.Random.insideUnitSphere*35, damageString, color, isCriticalDamage);
		}

        // A hit that would leave less than 1 life sets life to 0 and either explodes the unit or
        // makes it critical; any later hit on a critical unit explodes it.
        if (stats.lifePoints != 0)
        {
		    if ((stats.lifePoints - damage) < 1) {
			    stats.lifePoints = 0;
                if (instantDeath)
                {
                    Explode();
                }
                else
                {
                    EnterCriticalState();
                }
    		} else {
    			stats.lifePoints -= damage;
    		}
        }
        else if (isCritical)
        {
            Explode();
        }
        //Boss Bar updates
        if (isElite)
		{
			UpdateEliteBar();
		}
	}

	/// <summary>
	/// Averages LifePercent over every elite enemy and shows their total life rounded to a whole
	/// number; for example, two elites at 0.5 and 1.0 give a bar of 0.75.
	/// </summary>
	public static void UpdateEliteBar()
	{
		float averageHealthPercent = 0;
		int eliteCount = 0;
		float countHealth = 0;
		foreach (Unit actor in EnemyUnit.allActive)
		{
			if (actor.isElite)
			{
				averageHealthPercent += actor.stats.LifePercent;
				countHealth += actor.stats.lifePoints;
				eliteCount += 1;
			}
		}
		UIController.UpdateBossBar(averageHealthPercent / eliteCount, countHealth.ToString("F0"));
	}
	#endregion

	#region Effects

    /// <summary>
    /// Random offset of -30 to 29 in x and -20 to 19 in y, because the int Random.Range excludes
    /// its upper bound.
    /// </summary>
    protected void ExplodeBurst()
    {
        var ptX = x + UnityEngine.Random.Range(-30, 30);
        var ptY = y + UnityEngine.Random.Range(-20, 20);
        var pt = new Vector3(ptX, ptY, 0);
		EffectController.StandardExplosionAt(pt);
		GameController.Singleton.BigShakeScreen();
    }

    protected void EliteActualExplode()
    {
        isEliteCanExplode = true;
        hasBeenExploded = false;
        Explode();
		isEliteCanExplode = false;
    }
    #endregion



    #region Unit Entity functions

	/// <summary>
	/// Also stops the critical-state sound.
	/// </summary>
	public override void TerminateEffects ()
	{
		base.TerminateEffects ();
		
		if (audioSource != null) {
			audioSource.Stop();
		}
	}

    /// <summary>
    /// Only the angle and power come in; power is clamped to 0.5. The sign of the spin depends on
    /// the quarter of the circle: negative below PI/2, positive up to PI, negative up to 3PI/2,
    /// positive above that. The factor grows from 0 to 1 across each eighth of the circle. Example:
    /// dir PI/8 at power 0.5 gives factor 0.5 and a spin of 0.15*0.5*-0.5 = -0.0375.
    /// </summary>
    public void ExternalBlast(float dir = 0, float power = 1f)
	{
		dir = KJMath.TreatAngle(dir);
		hasLostControl = true;

		if (power > 0.5f) power = 0.5f;
		float sx = power;
		
		if (dir < (Mathf.PI + (Mathf.PI/2))) sx = -power;
		if (dir < Mathf.PI) sx = power;
		if (dir < (Mathf.PI/2)) sx = -power;
		
		float sdir = dir;

		while (sdir > (Mathf.PI/4)) {
			sdir -= Mathf.PI/4;
		}
       
        
		// factor is the percent closeness to target angle
		float factor = ((Mathf.PI/4) - Mathf.Abs (sdir - (Mathf.PI/4))) / (Mathf.PI/4);
		// Spin replaces any earlier value, while the velocity below adds to it, so repeated blasts
		// stack their push.
		externalSpin = (0.15f*factor)*sx;

		// At most 0.5*300 = 150 units per second is added per blast, or 22.5 while critical or
		// locking on.
		if (isCritical || isLockingOn) {
			power *= 0.15f;
		}
		externalVelocityX += Mathf.Sin(dir) * power * 300f;
		externalVelocityY += Mathf.Cos(dir) * power * 300f;

	}

	/// <summary>
	/// Sets the invisible.
	/// 
	/// Sets the unit to trigger a fading to invisible.
	/// </summary>
	public void SetInvisible()
	{
		fadeToInvis = true;
		
		if (boosterEmitter != null) {
			boosterEmitter.KillTimers ();
			boosterEmitter = null;
		}
		
		if (boosterEmitter2 != null) {
			boosterEmitter2.KillTimers ();
			boosterEmitter2 = null;
		}
	}
	#endregion

	#region Entity Flags

    private void FlashToHitColor()
	{
		sprite.color = new Color(1.2f, 0.6f, 0.2f);
	}

	private void FlashToNormalColor()
	{
		sprite.color = new Color(0, 0, 0);
	}
    #endregion

    #region Critical State

    /// <summary>
	/// Enters critical state 
	/// </summary>
	protected virtual void EnterCriticalState ()
	{
		if (isActive == false)
            return;
        audioSource = KJCanary.PlaySoundEffect("Critical", false);

		if (emitter != null) {
			emitter.Terminate ();
		}
		emitter = KJActivePool.GetNewOf<KJEmitter>("KJEmitter");
		emitter.CopyFromModel (EffectController.Singleton.buffBurn);
		emitter.SetObjectLink (this.gameObject);
		emitter.Deploy ();
		
		isCritical = true;
		AddTimer(StartCriticalFlare, 1, 1);
		
		if ( beam != null ) { 
			beam.TerminateBeam(); 
		}

		AddTimer(ChangeToCriticalColor, 0, 0);
	}
	
	/// <summary>
	/// Change to the critical color state
	/// </summary>
	private void ChangeToCriticalColor()
	{
		sprite.color = Color.Lerp(sprite.color, new Color(1.2f, 0.45f, 0.15f), 0.08f);
	}
	
	/// <summary>
	/// Starts the critical flare state
	/// </summary>
	private void StartCriticalFlare()
	{
		if (isActive == false || IsAlive == false) 
			return;

		if (emitter != null) {
			emitter.Terminate();
		}
		emitter = KJActivePool.GetNewOf<KJEmitter>("KJEmitter");
		emitter.CopyFromModel(EffectController.Singleton.blueFlare);
		emitter.SetObjectLink(this.gameObject);
		emitter.Deploy();
		
		AddTimer(Explode, 0.35f, 1);
	}

	/// <summary>
	/// stabilizes unit from shake and spin
	/// </summary>
	private void StabilizeControl()
	{
		externalVelocityX = KJMath.ConvergeToZero(externalVelocityX, 0.92f, 0.2f);
		externalVelocityY = KJMath.ConvergeToZero(externalVelocityY, 0.92f, 0.2f);
		externalSpin = KJMath.ConvergeToZero(externalSpin, 0.9f, 0.01f);
	}
    #endregion

    #region Positioning and Targeting

    /// <summary>
	/// Runs the targeted movement.  Used for manual targeting.
	/// </summary>
	/// <param name="faceDirection">Face direction.</param>
	protected void RunTargetedMovement(float faceDirection = float.MaxValue)
	{
		accelerationFactor = 1f;
		
		if (setToMove) {
			Vector2 srcPos = new Vector2(transform.position.x, transform.position.y);
			Vector2 tgtPos = new Vector2(targetPoint.x, targetPoint.y);
			if (faceDirection == float.MaxValue) {
				this.faceDirection = DirectionFromPosition(srcPos, tgtPos);
			} else {
				this.faceDirection = faceDirection;
			}
			
			distanceToTarget = Vector3.Distance(targetPoint, transform.position);
			travelDirection = DirectionFromPosition(srcPos, tgtPos);

            if (distanceToTarget - Mathf.Abs(speed * DeltaTime * decayCoefficient) < targetRange) {
				if (setToMove == true) {
					setToMove = false;
				}
			} else {
                accelerationFactor = distanceToTarget / maxAccelerationFactor;
                if (accelerationFactor > 1)
                    accelerationFactor = 1;
				acceleration = (maxAcceleration * accelerationFactor) * DeltaTime;

				speed += acceleration;

				if (speed > maxVelocity) {
					speed = maxVelocity; 
				}
			}
		}
		
		// Decay runs every frame, even while accelerating, so the top speed stays below
		// maxVelocity.
		DecayVelocity(DeltaTime);

		// Module move events fire only when speed crosses 50, not on every frame.
		if (speed < 50) {
			if (isMoving) {
				// on stop moving
				modules.OnStopMove();
				isMoving = false;
			}
		} else {
			if (isMoving == false) {
				// on start moving
				modules.OnStartMove();
				isMoving = true;
			}
		}
	}

	/// <summary>
	/// Ignored while control is locked or when the new point is within targetRange of the current
	/// position.
	/// </summary>
	public void SetTargetPoint(Vector3 newTargetPoint)
	{
		if (isControlLocked) 
			return;
		
		distanceToTarget = Vector3.Distance(newTargetPoint, transform.position);
		if (distanceToTarget > targetRange) {
			if (setToMove == false) {
				setToMove = true;
			}
			targetPoint = newTargetPoint;
		}
	}

    #endregion

    #region Buffs

    /// <summary>
	/// Runs the buffs.
	/// </summary>
	public void RunBuffs()
	{
		buffStun.Run(DeltaTime);
		buffBurn.Run(DeltaTime);
		buffAcid.Run(DeltaTime);
		buffShield.Run(DeltaTime);
		buffVoid.Run (DeltaTime);
		eliteShield.Run(DeltaTime);
    }
    /// <summary>
	/// Applies the stun.
	/// </summary>
	/// <param name="power">Power.</param>
	/// <param name="time">Time.</param>
	public void ApplyStun(float power, float time)
	{
		if (IsStunned == false) {
			KJCanary.PlaySoundEffect("Stun", transform.position, false);
		}
		
		buffStun.Apply(power, time);
	}

	/// <summary>
	/// Applies the burn.
	/// </summary>
	/// <param name="power">Power.</param>
	/// <param name="time">Time.</param>
	public void ApplyBurn(float power, float time)
	{
		buffBurn.Apply(power, time);
	}
	/// <summary>
	/// Applies the acid.
	/// </summary>
	/// <param name="power">Power.</param>
	/// <param name="time">Time.</param>
	public void ApplyAcid(float power, float time)
	{
		buffAcid.Apply(power, time);
	}
	
	/// <summary>
	/// Applies the shield.
	/// </summary>
	/// <param name="power">Power.</param>
	/// <param name="time">Time.</param>
	public void ApplyShield(float power, float time, ShieldColor? color = null)
	{
		if (color != null) {
			SetShieldColor ((ShieldColor)color);
		} else {
			SetShieldColor(ShieldColor.Blue);
		}

		if (isElite) {
			if(isRival) {
				buffShield.Apply (power, time);
			} else {
				eliteShield.Apply (power, time);
			}
		} else {
			buffShield.Apply (power, time);
        }
    }

    public void SetShieldColor(ShieldColor color)
    {
        switch (color)
        {
            case ShieldColor.Green:
                startShieldColor = new Color(0.3f, 0.8f, 0.3f, 1f);
                endShieldColor = new Color(0f, 0.3f, 0.3f, 1f);
                break;
            case ShieldColor.Orange:
                startShieldColor = new Color(1f, 0.5f, 0.1f, 1f);
                endShieldColor = new Color(1f, 0.25f, 0.1f, 1f);
                break; 
            case ShieldColor.Pink:
                startShieldColor = new Color(1f, 0f, 0.5f, 1f);
                endShieldColor = new Color(1f, 0.35f, 0.35f, 1f);
                break; 
            case ShieldColor.Red:
                startShieldColor = new Color(1f, 0f, 0f, 1f);
                endShieldColor = new Color(0.75f, 0.25f, 0.25f, 1f);
                break; 
            case ShieldColor.White:
                startShieldColor = new Color(1f, 1f, 1f, 1f);
                endShieldColor = new Color(1f, 1f, 1f, 0.75f);
                break; 
            case ShieldColor.Yellow:
                startShieldColor = new Color(1f, 1f, 0f, 1f);
                endShieldColor = new Color(1f, 1f, 0.5f, 1f);
                break;
            case ShieldColor.Blue:
                startShieldColor = new Color(0.3f, 0.8f, 1f, 1f);
                endShieldColor = new Color(0f, 0.3f, 1f, 1f);
                break;
            default:
                startShieldColor = new Color(0.3f, 0.8f, 1f, 1f);
                endShieldColor = new Color(0f, 0.3f, 1f, 1f);
                break;
        }
    }

    /// <summary>
    /// Applies Void
    /// </summary>
    /// <param name="time"></param>
    public void ApplyVoid(float time)
    {
        buffVoid.Apply(0, time);
    }
    /// <summary>
    /// Dispels all buffs (positive and negative)
    /// </summary>
    public void DispelAll()
	{
		DispelAllPositiveBuffs();
		DispelAllNegativeBuffs();
	}
	
	/// <summary>
	/// Dispels all positive buffs.
	/// </summary>
	public void DispelAllPositiveBuffs()
	{
		buffShield.Dispel();
	}
	
	/// <summary>
	/// Dispels all negative buffs.
	/// </summary>
	public void DispelAllNegativeBuffs()
	{
		buffStun.Dispel();
		buffBurn.Dispel();
		buffAcid.Dispel();
		buffVoid.Dispel ();
	}
    /// <summary>
    /// Stops the weapons of the unit.
    /// </summary>
    public virtual void StopWeapons()
	{
		Weapon[] weapons = this.gameObject.GetComponents<Weapon>();
		foreach (Weapon weap in weapons) {
			weap.StopShooting();
		}
		
		if ( beam != null ) { 
			beam.TerminateBeam(); 
		}
	}
	
	/// <summary>
	/// Resumes the weapons systems.
	/// </summary>
	public virtual void ResumeWeapons()
	{
		Weapon[] weapons = this.gameObject.GetComponents<Weapon>();
		foreach (Weapon weap in weapons) {
			weap.StartShooting();
		}
	}

    /// <summary>
	/// Terminate all buffs.
	/// </summary>
	protected void TerminateBuffs()
	{
		buffStun.Terminate();
		buffBurn.Terminate();
		buffAcid.Terminate();
		buffShield.Terminate();
		buffVoid.Terminate ();
		eliteShield.Terminate();
    }
    /// <summary>
    /// Moves the position directly toward the point at 150 units per second, without touching
    /// velocity, so it has to be called every frame.
    /// </summary>
    public void BlackHolePull(Vector3 position)
    {
        float blackHoleDirection = KJMath.DirectionFromPosition(transform.position,position);
        x += Mathf.Sin(blackHoleDirection) * 150 * DeltaTime;
        y += Mathf.Cos(blackHoleDirection) * 150 * DeltaTime;
    }

    /// <summary>
	/// Calibrates the buff graphics.
	/// </summary>
	public void CalibrateBuffGraphics()
	{
		if (isActive == false || IsAlive == false) return;
		
		Buff.Type colorBuff = Buff.Type.None;
		Buff.Type emitterBuff = Buff.Type.None;
		
		if (isCritical == false) {
			if (buffVoid.IsActive) {
				colorBuff = Buff.Type.Void;
			} else if (buffBurn.IsActive) {
				colorBuff = Buff.Type.Burn;
			} else if (buffAcid.IsActive) {
				colorBuff = Buff.Type.Acid;
			} else if (buffStun.IsActive) {
				colorBuff = Buff.Type.Stun;
			}
		}
		
		if (buffVoid.IsActive) {
			emitterBuff = Buff.Type.Void;
		} else if (buffStun.IsActive) {
			emitterBuff = Buff.Type.Stun;
		} else if (buffBurn.IsActive) {
			emitterBuff = Buff.Type.Burn;
		} else if (buffAcid.IsActive) {
			emitterBuff = Buff.Type.Acid;
		}
		
		if (buffShield.IsActive) {
			emitterBuff = Buff.Type.Shield;
		}
		if (eliteShield.IsActive) {
			emitterBuff = Buff.Type.EliteShield;
		}
		
		currentColor = Buff.ColorForType (colorBuff);
		sprite.color = currentColor;
		
		KJEmitter newBuffEmitter = Buff.EmitterForType (emitterBuff);
		
		if (newBuffEmitter == null) {
			if (buffEmitter != null) {
				buffEmitter.Terminate ();
				buffEmitter = null;
			}
		} else {
			if (buffEmitter != null) {
				buffEmitter.Terminate ();
				buffEmitter = null;
			}
			buffEmitter = KJActivePool.GetNew ("KJEmitter").GetComponent<KJEmitter>();
			buffEmitter.CopyFromModel (newBuffEmitter);
			buffEmitter.SetObjectLink (this.gameObject);
			
			if (buffShield.IsActive) {
				buffEmitter.SetColor(startShieldColor, endShieldColor);
            }
            if (eliteShield.IsActive)
            {
                buffEmitter.SetColor(startShieldColor, endShieldColor);
            }
            buffEmitter.Deploy();
		}
    }
    /// <summary>
    /// Marks the unit inactive first, so later Explode or CalibrateBuffGraphics calls stop early,
    /// then ends all buffs and the critical sound.
    /// </summary>
    protected override void OnDeactivate()
    {
        isActive = false;

        TerminateBuffs();

        if (audioSource != null)
        {
            audioSource.Stop();
        }
        base.OnDeactivate();
    }

    #endregion
}

/// <summary>
/// Holds one enemy kind's base stats, sprite name, weapon template and optional module id, with
/// shared presets. EnemyUnit scales life, damage and armor by the level factor, and life and damage
/// by the elite factors as well, while speed, sprite and weapon are used as they stand. A moduleId
/// of 0 means the kind has no module of its own.
/// </summary>
public class EnemyPattern
{
	// life, damage and armor are multiplied by Stats.NGVForLevel(WaveController.Level)
	public float life, damage, armor, speed;
	public string spriteName;
	public Weapon weapon;
	public int moduleId;

	public static readonly EnemyPattern Standard = new EnemyPattern(3f, 0.5f, 0f, 70f, "EnemyStandard", WeaponPattern.Enemy);
	public static readonly EnemyPattern Support = new EnemyPattern(2f, 0.4f, 0f, 110f, "EnemySupport", WeaponPattern.Enemy);
	public static readonly EnemyPattern SwirlGreen = new EnemyPattern(4f, 0.5f, 0.5f, 80f, "EnemySwirlGreen", WeaponPattern.Enemy);
	public static readonly EnemyPattern Elite_RedLaser2 = new EnemyPattern(4f, 0.6f, 1f, 50f, "EliteRedLaser", WeaponPattern.Elite, 6);
	public static readonly EnemyPattern Boss = new EnemyPattern(40f, 0.8f, 2f, 40f, "Boss", WeaponPattern.Elite, 8);

	public EnemyPattern(float life, float damage, float armor, float speed, string spriteName, Weapon weapon, int moduleId = 0)
	{
		this.life = life;
		this.damage = damage;
		this.armor = armor;
		this.speed = speed;
		this.spriteName = spriteName;
		this.weapon = weapon;
		this.moduleId = moduleId;
	}
}

using UnityEngine;
using Xunit;

public class CombatTests
{
	static float LifeLostToHit(int moduleId)
	{
		Play.Fresh();
		if (moduleId != 0)
			Play.Equip(moduleId);
		HumanUnit unit = KJActivePool.GetNewOf<HumanUnit>("PlayerUnit");
		unit.DeployAsPlayer();
		unit.StartShooting();
		Host.Frame();
		float before = unit.stats.lifePoints;
		unit.TakeDamage(40f);
		return before - unit.stats.lifePoints;
	}

	[Fact]
	public void BeamShieldModuleBlocksAHitOnceShootingStarts()
	{
		Assert.Equal(0f, LifeLostToHit(2));
		Assert.True(LifeLostToHit(0) > 0f);
	}
}

using System.Collections.Generic;
using UnityEngine;

// A group of enemies that enters together. It places them, sets their heading by the
// maneuver, steers the curving maneuvers in, and goes back to its pool when they are all gone.
public class Squad : KJBehavior
{
	private const float SlotGap = 50f;

	// Time a curving maneuver takes to come round to straight down.
	private const float TurnTime = 2f;

	public SquadManeuver maneuver;

	public List<EnemyUnit> units = new List<EnemyUnit>();

	private float turnRate;

	private float age;

	// approachDir 1 enters from the left (top-left), -1 from the right. An elite squad polls
	// WaveController.ResumeWhenElitesCleared until its elites are gone: that restarts the waves.
	public void Deploy(SquadManeuver maneuver, SquadFormation.Type formation, int size, List<EnemyPattern> patterns, int approachDir, bool isElite, bool burstable, bool isRival)
	{
		this.maneuver = maneuver;
		units.Clear();
		age = 0f;
		turnRate = 0f;
		Vector2 start;
		float heading;
		switch (maneuver)
		{
		case SquadManeuver.DIAGONAL:
			start = new Vector2(-approachDir * 260f, 320f);
			heading = Mathf.PI - approachDir * Mathf.PI * 0.25f;
			break;
		case SquadManeuver.SWEEP:
			start = new Vector2(-approachDir * 360f, 200f);
			heading = Mathf.PI - approachDir * Mathf.PI * 0.5f;
			turnRate = (Mathf.PI - heading) / TurnTime;
			break;
		case SquadManeuver.SUPPORT:
			start = new Vector2(-approachDir * 340f, 120f);
			heading = Mathf.PI - approachDir * Mathf.PI / 3f;
			turnRate = (Mathf.PI - heading) / TurnTime;
			break;
		default:
			// DIVE and LONE drop straight down on the approach side.
			start = new Vector2(-approachDir * Random.Range(0f, 200f), 320f);
			heading = Mathf.PI;
			break;
		}
		// Slots face down; they are turned to the heading (x = sin, y = cos, clockwise).
		float turn = heading - Mathf.PI;
		float cos = Mathf.Cos(turn);
		float sin = Mathf.Sin(turn);
		SquadFormation squadFormation = new SquadFormation(size, formation, SlotGap);
		for (int i = 0; i < size; i++)
		{
			SquadSlot slot = squadFormation.slots[i];
			EnemyUnit unit = KJActivePool.GetNewOf<EnemyUnit>("EnemyUnit");
			if (isRival)
			{
				unit.DeployAsRival();
			}
			else
			{
				Vector2 point = start + new Vector2(slot.x * cos + slot.y * sin, slot.y * cos - slot.x * sin);
				unit.DeployAsNormal(point, patterns[i % patterns.Count], isElite, burstable, false);
			}
			unit.SetTargetDirection(heading, true);
			unit.squad = this;
			units.Add(unit);
		}
		if (isElite)
		{
			KJTime.Add(WaveController.ResumeWhenElitesCleared, 0.5f, 0);
		}
		AddTimer(Run, 0f, 0);
	}

	private void Run()
	{
		float dt = DeltaTime;
		age += dt;
		bool hasUnits = false;
		foreach (EnemyUnit unit in units)
		{
			if (!unit.isActive || unit.squad != this)
			{
				continue;
			}
			hasUnits = true;
			if (turnRate != 0f && age < TurnTime)
			{
				unit.SetTargetDirection(unit.targetTravelDirection + turnRate * dt, true);
			}
		}
		if (!hasUnits)
		{
			Deactivate();
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

// Slot offsets for a group, with the front facing down (the way squads fly in).
public class SquadFormation
{
	public enum Type
	{
		Line,
		Entourage,
		Wedge
	}

	public List<SquadSlot> slots = new List<SquadSlot>();

	public SquadFormation(int unitCount, Type type, float slotGap)
	{
		for (int i = 0; i < unitCount; i++)
		{
			SquadSlot slot = new SquadSlot();
			switch (type)
			{
			case Type.Line:
				// A row centred on 0.
				slot.x = (i - (unitCount - 1) * 0.5f) * slotGap;
				break;
			case Type.Entourage:
				// A ring of radius slotGap.
				float angle = Mathf.PI * 2f * i / unitCount;
				slot.x = Mathf.Sin(angle) * slotGap;
				slot.y = Mathf.Cos(angle) * slotGap;
				break;
			case Type.Wedge:
				// The leader at the tip, the others alternating left and right behind it.
				int rank = (i + 1) / 2;
				slot.x = (i % 2 == 1 ? -rank : rank) * slotGap;
				slot.y = rank * slotGap;
				break;
			}
			slots.Add(slot);
		}
	}
}

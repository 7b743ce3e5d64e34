/*
 * Maps module ids to types and builds a fresh instance of the type for an id by reflection.
 * numberOfModules leaves out the plain Module at index 0.
 */
using System;

public static class ModuleLibrary
{
	// Index = module id; 0 is the plain Module, meaning none.
	static readonly Type[] types =
	{
		typeof(Module), typeof(M_Rival_Shield), typeof(M_E_BeamShield_Blue), typeof(M_E_BeamShield_Green),
		typeof(M_E_BeamShield_Orange), typeof(M_E_BeamShield_Pink), typeof(M_E_BeamShield_Red),
		typeof(M_E_BeamShield_Yellow), typeof(M_Elite_BeamShield), typeof(M_GreenLaserScatter),
		typeof(M_BlueLaserScatter), typeof(M_BlueMissile), typeof(Ship_Conah_1)
	};

	public static readonly int numberOfModules = types.Length - 1;

	public static Module GetFromId(int id)
	{
		// An id outside 0..numberOfModules throws IndexOutOfRangeException.
		return (Module)Activator.CreateInstance(types[id]);
	}
}

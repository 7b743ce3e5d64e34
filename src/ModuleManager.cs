/*
 * Routes a ship's events to its modules by each module's condition. Run ticks every cooldown,
 * fires None modules on every call and fires OnIsShooting modules while shooting. Start and stop
 * events switch the matching modules on or off, and damage passes through the OnTakeDamage
 * modules.
 */
using System.Collections.Generic;

namespace KJEngine
{
	public class ModuleManager
	{
		private List<Module> modules = new List<Module>();
		private bool isShooting;

		public void AddModule(Module module)
		{
			modules.Add(module);
		}

		public void Clear()
		{
			foreach (Module m in modules)
				m.Terminate();
			// Modules are terminated before the list is emptied, so none is dropped while still
			// running.
			modules.Clear();
			// Reset so modules added after Clear do not start out as if shooting.
			isShooting = false;
		}

		public void Run(float deltaTime)
		{
			for (int i = 0; i < modules.Count; i++)
			{
				Module m = modules[i];
				m.RunCooldown(deltaTime);
				if (m.condition == Module.Condition.None || (isShooting && m.condition == Module.Condition.OnIsShooting))
					m.Action();
			}
		}

		public void OnStartShoot()
		{
			isShooting = true;
			Switch(Module.Condition.OnStartAndStopShoot, true);
		}

		public void OnStopShoot()
		{
			isShooting = false;
			Switch(Module.Condition.OnStartAndStopShoot, false);
		}

		public void OnStartMove()
		{
			Switch(Module.Condition.OnStartAndStopMove, true);
		}

		public void OnStopMove()
		{
			Switch(Module.Condition.OnStartAndStopMove, false);
		}

		public float OnTakeDamage(float damage, Entity.DamageType damageType)
		{
			foreach (Module m in modules)
				if (m.condition == Module.Condition.OnTakeDamage)
					damage = m.ActionWithFloat(damage);
			return damage;
		}

		public void OnEnemyKilled()
		{
			foreach (Module m in modules)
				if (m.condition == Module.Condition.OnEnemyKilled)
					m.Action();
		}

		private void Switch(Module.Condition condition, bool isOn)
		{
			foreach (Module m in modules)
				if (m.condition == condition)
					m.ActionWithSwitch(isOn);
		}
	}
}

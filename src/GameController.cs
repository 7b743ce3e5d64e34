using UnityEngine;

// Runs the battle scene: deploys the player and starts the waves, steers the player's ship by
// touch, offers the revive when it is lost, and settles the battle on a win or a loss.
public class GameController : MonoBehaviour
{
	public static GameController Singleton;

	public static HumanUnit PlayerUnit;

	public static HumanUnit AllyUnit;

	// Set while a revive ad plays.
	public bool puaseForRevive = false;

	private bool reviveShown = false;

	private bool touching = false;

	private bool isOver = false;

	private float shakePower = 0f;

	private Vector3 cameraHome;

	private void Awake()
	{
		Singleton = this;
	}

	private void Start()
	{
		WaveController.allEnemy = 0;
		WaveController.allEnemyDie = 0;
		// Units of an earlier battle went with its scene.
		EnemyUnit.allActive.Clear();
		AllyUnit = null;
		PlayerUnit = KJActivePool.GetNewOf<HumanUnit>("PlayerUnit");
		PlayerUnit.DeployAsPlayer();
		WaveController.Calibrate();
		WaveController.ResetAndStart();
	}

	private void Update()
	{
		// Only the first unit to explode in a frame deals blast damage.
		Unit.ResetExplodeCount();
		if (isOver)
		{
			return;
		}
		bool alive = PlayerUnit.IsAlive;
		bool down = alive && Input.GetMouseButton(0) && !InputController.IsLocked;
		if (down)
		{
			if (!touching)
			{
				PlayerUnit.StartShooting();
			}
			PlayerUnit.SetTargetPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		}
		else if (touching)
		{
			PlayerUnit.StopShooting();
		}
		touching = down;
		if (alive)
		{
			return;
		}
		if (!reviveShown)
		{
			reviveShown = true;
			UIController.ShowRevive();
			KJTime.Pause();
		}
		else if (!KJTime.IsPaused)
		{
			// The revive popup closed and the ship is still lost: the player retreated.
			LoseGameActual();
		}
	}

	public static void Revive()
	{
		Singleton.reviveShown = false;
		Singleton.puaseForRevive = false;
		PlayerUnit.Revive();
	}

	public static void WinGame()
	{
		if (Singleton.isOver)
		{
			return;
		}
		ProfileController.Gems += RewardController.gainGemReward(WaveController.allEnemy, WaveController.allEnemyDie);
		if (!ProfileController.previewMode)
		{
			ProfileController.UnlockNextSubSector();
		}
		LeaveBattle();
	}

	public static void LoseGameActual()
	{
		if (Singleton.isOver)
		{
			return;
		}
		ProfileController.LoseHeart();
		LeaveBattle();
	}

	private static void LeaveBattle()
	{
		Singleton.isOver = true;
		Singleton.StopShake();
		ProfileController.previewMode = false;
		DataController.SaveAllData();
		KJTime.RemoveGameTimers();
		MenuController.LoadToScene(SceneId.Hangar);
	}

	// The battle's pause button: the pause panel, whose exit leaves the battle.
	private void OnPause()
	{
		UIController.popupPanel.Deploy(PopupPanel.Type.Pause);
	}

	public void SpawnAlly()
	{
		AllyUnit = KJActivePool.GetNewOf<HumanUnit>("AllyUnit");
		AllyUnit.DeployAsAlly();
	}

	public void DeploySectorBoss()
	{
		UIController.ShowEnemyBar();
		KJActivePool.GetNewOf<EnemyUnit>("EnemyUnit").DeployAsBoss();
	}

	public void ShakeScreen()
	{
		Shake(4f, 0.2f);
	}

	public void BigShakeScreen()
	{
		Shake(10f, 0.4f);
	}

	// The stronger of overlapping shakes wins; the camera goes back home when the last one ends.
	private void Shake(float power, float time)
	{
		if (shakePower == 0f)
		{
			cameraHome = Camera.main.transform.position;
		}
		shakePower = Mathf.Max(shakePower, power);
		KJTime.Add(Jiggle, 0f, 0);
		KJTime.Add(StopShake, time, 1);
	}

	private void Jiggle()
	{
		Vector3 offset = Random.insideUnitSphere * shakePower;
		offset.z = 0f;
		Camera.main.transform.position = cameraHome + offset;
	}

	private void StopShake()
	{
		if (shakePower == 0f)
		{
			return;
		}
		KJTime.Remove(Jiggle);
		Camera.main.transform.position = cameraHome;
		shakePower = 0f;
	}
}

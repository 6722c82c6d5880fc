/*
 * Runs one stage of play as a scene-wide singleton. BeginGame reads the stage table, shows the
 * start or boss title, and then turns on IsPlaying; after that, Update checks the clear conditions
 * and eases the fever gauge each frame. The stage table's "special" column switches on double
 * speed, a kill-count goal or a boss fight driven by routineBoss. Fever, star and pig combos are
 * timed states kept in fields and run by coroutines started by name, so a same-named StopCoroutine
 * cancels them. Clear and game over post notifications and end in EndGame, which stops every
 * coroutine and saves, while Reset clears the per-run state.
 */
using UnityEngine;
using System.Collections;

public class DMStage : MonoBehaviour
{
	/// <summary>
	/// Compared against the stage's single "special" string by the Is... properties and
	/// CurrentSpeedMultiplier.
	/// </summary>
	public const string SpecialNoPotionKey = "no potion";
	public const string Special2XSpeedKey = "2x speed";
	public const string Special100KillKey = "100 kill";
	public const string SpecialNoControlKey = "no control";
	public const string SpecialBossKey = "boss";
	
	/// <summary>
	/// Used by CurrentSpeedMultiplier; for example, a table distance of 500 becomes a ClearDistance
	/// of 1000.
	/// </summary>
	public const float Special2XSpeedValue = 2; // x speed
	/// <summary>
	/// Reset starts KillCount here, and checkEndingConditions clears a "100 kill" stage once
	/// KillCount is at or below zero.
	/// </summary>
	public const int Special100KillValue = 100;
	/// <summary>
	/// After a boss kill on the furthest stage reached, the game runs at 0.1 time scale for 5 real
	/// seconds.
	/// </summary>
	public const float SlowDurationForFirstBossKill = 5f;
	public const float TimeScaleForFirstBossKill = 0.1f; // 10 times slower
	/// <summary>
	/// Largest Location gap from the attacked monster that AttackAllMonsters still splashes.
	/// </summary>
	public const float SplashLineArea = 0.5f;
	public const string DMStageDidClearNotification = "DMStageDidClearNotification";
	public const string DMStageDidGameOverNotification = "DMStageDidGameOverNotification";
	
	public DMBoss Boss;
	
	public const int DefaultNumberOfPigs = 20;
	public const float PigsSpawnInterval = 0.25f;
	public const float DefaultStarDuration = 7f;
	/// <summary>
	/// FeverPointForLevel never returns more than this, and the progress bars divide by it.
	/// </summary>
	public const float MaxFeverPoint = 50f;
	/// <summary>
	/// Seconds routineFever waits before it checks CanFever again and fires the splash.
	/// </summary>
	public const float FeverDelay = 0.4f;
	public const float SplashDistance = 2f;
	
	/// <summary>
	/// Assigned in Awake, so Instance returns the last DMStage to wake.
	/// </summary>
	private static DMStage _instance;
	public bool IsPlaying;
	public bool IsTutorial;
	public bool IsClear;
	public bool IsFever;
	public bool CanTouchToGetGold;
	public bool HasEncounteredBoss;
	/// <summary>
	/// Kills still needed on a "100 kill" stage; Reset sets it to 100.
	/// </summary>
	public int KillCount;
	/// <summary>
	/// Distance that clears a non-"100 kill" stage: the table distance times
	/// CurrentSpeedMultiplier, set in BeginGame.
	/// </summary>
	public float ClearDistance;
	
	public bool IsCombo;
	public int NumberOfPigs;
	private int numberOfPigsKilled;
	
	/// <summary>
	/// The Time.time at which star mode ends; 0 after resetStar makes IsStar false.
	/// </summary>
	private float endTimeStar;
	public int FeverLevel;
	/// <summary>
	/// FeverPoint is the shown value that updateFeverPoint eases toward FeverGuide, the target
	/// raised by AddFeverPoint.
	/// </summary>
	public float FeverPoint;
	public float FeverGuide;
	
	/// <summary>
	/// Each baby dragon spawns within one lane of the previous one, so this holds the last lane
	/// used.
	/// </summary>
	private int lastBabyDragonLocation;
	
	private void notifyClear()
	{
		NotificationCenter.defaultCenter.PostNotification(this, DMStageDidClearNotification);
	}
	
	private void notifyGameOver()
	{
		NotificationCenter.defaultCenter.PostNotification(this, DMStageDidGameOverNotification);
	}
	
	/// <summary>
	/// Registrations here are matched by removals in OnDisable, so a disabled stage gets no
	/// boss-kill or death callbacks.
	/// </summary>
	private void OnEnable()
	{
		NotificationCenter.defaultCenter.RegisterObserver("DMMonsterDidKillBossNotification", slowForWhile);
		NotificationCenter.defaultCenter.RegisterObserver("DMPlayerDidDieNotification", handleGameOver);
	}
	
	private void OnDisable()
	{
		NotificationCenter.defaultCenter.RemoveObserver("DMMonsterDidKillBossNotification", slowForWhile);
		NotificationCenter.defaultCenter.RemoveObserver("DMPlayerDidDieNotification", handleGameOver);
	}
	
	private void slowForWhile(Notification notification)
	{
		// Only true when Stage equals MaxStage, so replaying an earlier stage gives no slowdown.
		if (IsFirstClear)
		{
			StartCoroutine("routineSlowForDuration", SlowDurationForFirstBossKill);
		}
	}
	
	private void handleGameOver(Notification notification)
	{
		StartCoroutine("routineGameOver");
	}
	
	/// <summary>
	/// Slows time, greys the camera and shows the boss cursor while gold can be tapped. All of this
	/// is undone after the duration.
	/// </summary>
	private IEnumerator routineSlowForDuration(float duration)
	{
		float timeScale = TimeScaleForFirstBossKill;
		Time.timeScale = timeScale;
		Boss.ShowCursor(timeScale);
		CanTouchToGetGold = true;
		DMAnimation.GrayscaleTo(Camera.main, true);
		
		// The wait uses unscaled time; at time scale 0.1, a scaled 5 second wait would last 50
		// real seconds.
		float beginTime = Time.unscaledTime;
		float endTime = beginTime + duration;
		while (Time.unscaledTime < endTime)
		{
			yield return null;
		}
		
		DMAnimation.GrayscaleTo(Camera.main, false);
		CanTouchToGetGold = false;
		Boss.HideCursor();
		// Restoring 1 matters because CanFever returns false while timeScale is below 1.
		Time.timeScale = 1f;
	}
	
	public static DMStage Instance
	{
		get { return _instance; }
	}
	
	private void Awake()
	{
		_instance = this;
	}
	
	public bool WillInteract
	{
		// Input counts only while the player is alive and either play or the tutorial is running.
		get { return DMPlayer.Instance.IsAlive && (IsPlaying || IsTutorial); }
	}
	
	public static string CurrentStageSpecial
	{
		get
		{
			int stage = DMGameManager.Instance.Stage;
			// The row is the current stage number.
			return DMTableManager.Instance.StageTable.ValueForKey(stage,"special");
		}
	}
	
	public static float CurrentSpeedMultiplier
	{
		get
		{
			float multiplier = 1f;
			if (CurrentStageSpecial.Equals(Special2XSpeedKey))
			{
				multiplier *= Special2XSpeedValue;
			}
			
			return multiplier;
		}
	}
	
	public bool IsNoPotion
	{
		get { return CurrentStageSpecial.Equals(SpecialNoPotionKey); }
	}
	
	public bool IsNoControl
	{
		get { return CurrentStageSpecial.Equals(SpecialNoControlKey); }
	}
	
	public bool Is100Kill
	{
		get { return CurrentStageSpecial.Equals(Special100KillKey); }
	}
	
	public bool IsBoss
	{
		get { return CurrentStageSpecial.Equals(SpecialBossKey); }
	}
	
	public bool IsFirstClear
	{
		// True when playing the highest stage reached, which is what "first clear" means here.
		get { return DMGameManager.Instance.Stage == DMGameManager.Instance.MaxStage; }
	}
	
	public bool HasKilledAllPigs
	{
		// After resetCombo both counts are 0, so this is true when no combo has run.
		get { return numberOfPigsKilled == NumberOfPigs; }
	}
	
	public int PigsKilled
	{
		get { return numberOfPigsKilled; }
	}
	
	/// <summary>
	/// resetCombo zeroes the kill count, so restarting mid-combo discards the kills counted so far.
	/// </summary>
	public void BeginCombo(int numberOfPigs = DefaultNumberOfPigs)
	{
		resetCombo();
		
		NumberOfPigs = numberOfPigs;
		// Stopping by name first keeps two spawn loops from running at once.
		StopCoroutine("routineCombo");
		StartCoroutine("routineCombo");
	}
	
	private IEnumerator routineCombo()
	{
		IsCombo = true;
		
		// One pig every 0.25 s, so the default 20 pigs take 5 s to spawn.
		for (int i = 0; i < NumberOfPigs; i++)
		{
			DMGenerator.Instance.SpawnPig();
			yield return new WaitForSeconds(PigsSpawnInterval);
		}
		
		// Wait until last pig arrives
		float additionalDuration = DMGuide.Spawn.x * 2 / DMAccelerator.Speed;
		// For example, with Spawn.x 10 and speed 5, IsCombo stays true 4 s after the last spawn.
		yield return new WaitForSeconds(additionalDuration);
		
		IsCombo = false;
	}
	
	public void HandlePigKilled()
	{
		numberOfPigsKilled++;
	}
	
	private void resetCombo()
	{
		IsCombo = false;
		NumberOfPigs = 0;
		numberOfPigsKilled = 0;
	}
	
	public bool IsStar
	{
		get { return Time.time < endTimeStar; }
	}
	
	public void BeginStar(float duration = DefaultStarDuration)
	{
		DMSoundManager.PlayEffect("Audio/feverstart");
		// Calling again replaces the end time; it does not add to the time left.
		endTimeStar = Time.time + duration;
	}
	
	public void EndStar()
	{
		// Setting the end time to now makes IsStar false at once.
		endTimeStar = Time.time;
	}
	
	private void resetStar()
	{
		endTimeStar = 0f;
	}
	
	public float FeverPointForLevel(int level)
	{
		// Level 0 gives 5, level 1 gives 10, and level 9 and above are clamped to 50.
		return Mathf.Clamp(level * 5 + 5, 1, MaxFeverPoint);
	}
	
	public float FeverPointNext
	{
		// The gauge needed for the next fever; with FeverLevel 0 that is 10.
		get { return FeverPointForLevel(FeverLevel + 1); }
	}
	
	public float FeverPointProgress
	{
		get { return Mathf.Clamp01(FeverPoint / MaxFeverPoint); }
	}
	
	public float FeverGuideProgress
	{
		get { return Mathf.Clamp01(FeverPointNext / MaxFeverPoint); }
	}
	
	public float FeverGuideProgressDefault
	{
		// Level 1's threshold of 10 over 50 gives a fixed 0.2.
		get { return FeverPointForLevel(1) / MaxFeverPoint; }
	}
	
	public bool CanFever
	{
		get
		{
			if (!DMPlayer.Instance.CanHit)
			{
				return false;
			}
			
			// Blocks fever during the boss-kill slowdown.
			if (Time.timeScale < 1f)
			{
				return false;
			}
			
			return FeverPoint >= FeverPointNext;
		}
	}
	
	private void updateFeverPoint()
	{
		DMPlayer p = DMPlayer.Instance;
		// With no player at all the gauge still updates; it freezes only for a dead player.
		if (p && !p.IsAlive)
		{
			return;
		}
		
		// Adjust fever point by guide
		if (FeverPoint != FeverGuide)
		{
			// The rate is 50 / 5 = 10 points per second, so a gap of 5 closes in half a second.
			FeverPoint = Mathf.MoveTowards(FeverPoint, FeverGuide, Time.deltaTime * MaxFeverPoint / 5f);
		}
	}
	
	public void AddFeverPoint(float point)
	{
		// Points above the next threshold are dropped. For example, with next at 15 and guide at
		// 12, adding 8 gives 15.
		FeverGuide = Mathf.Clamp(FeverGuide + point, 0f, FeverPointNext);
	}
	
	public void Fever(bool debug = false)
	{
		// Restarting by name cancels a fever still in its delay.
		if (CanFever || (debug && DMPlayer.Instance.IsAlive))
		{
			StopCoroutine("routineFever");
			// routineFever gets true here, so its check after the delay also passes whenever the
			// player is alive.
			StartCoroutine("routineFever", true);
		}
	}
	
	private IEnumerator routineFever(bool debug = false)
	{
		// The gauge is emptied and the level raised before the delay, so the next threshold goes
		// up at once, for example from 10 to 15.
		IsFever = true;
		DMPlayer.Instance.BeginFeverAnimation();
		DMPlayer.Instance.PlayCriticalAttackSound();
		FeverPoint = 0f;
		FeverGuide = 0f;
		FeverLevel++;
		yield return new WaitForSeconds(FeverDelay);
		IsFever = false;
		
		// This runs after FeverDelay with the gauge already at 0, so CanFever alone passes only if
		// FeverPointNext is 0 or less.
		if (CanFever || (debug && DMPlayer.Instance.IsAlive))
		{
			ShakeALot();
			NotificationCenter.defaultCenter.PostNotification(this, "DMUIControllerWillSplashNotification");
			DMSoundManager.PlayEffect("Audio/npc_hit");
			KillAllMonsters();
			DMPlayer.Instance.Heal();
			DMGameServices.CheckAchievement("fever");
			// No hero bonus after the stage is cleared, since routineClear calls Fever too.
			if (!IsClear)
			{
				feverSpecial();
			}
		}
	}
	
	private void feverSpecial()
	{
		int hero = DMGameManager.Instance.Hero;
		// Unknown or empty values match no case and give no bonus.
		string feverSpecial = DMTableManager.Instance.HeroTable.ValueForKey(hero,"fever_special");
		switch (feverSpecial)
		{
			case "fairy":
				DMGenerator.Instance.SpawnFairy();
				break;
			case "pig":
				BeginCombo(10);
				break;
			case "star":
				BeginStar(3.5f);
				break;
		}
	}
	
	public void KillMonster(DMMonster monster)
	{
		if (!monster.IsPig)
		{
			// Non-pigs show the HP they had left before it is zeroed.
			DMNumber.Number("White", (int)monster.HP, monster.gameObject, new Vector3(0, 0, -1));
		}
		monster.HP = 0;
		monster.HandleDie(true);
	}
	
	public void KillAllMonsters()
	{
		// Scans the whole scene and walks the array from last to first.
		DMMonster[] monsters = FindObjectsOfType<DMMonster>();
		for (int i = 0; i < monsters.Length; i++)
		{
			DMMonster m = monsters[monsters.Length - 1 - i];
			// Already-hit monsters, bosses and invincible monsters are skipped; fever never kills
			// the boss.
			if (!m.CanHit)
			{
				continue;
			}
			
			if (m is DMBoss)
			{
				continue;
			}
			
			if (m.Invincible)
			{
				continue;
			}
			
			DMEffect.HitEffect(m.transform.position + new Vector3(-0.3f, 0.6f, -9f));
			KillMonster(m);
		}
	}
	
	/// <summary>
	/// Splash damage around attackedMonster: pigs die outright, and other monsters take the
	/// player's Attack and then HandleDie(true).
	/// </summary>
	public void AttackAllMonsters(DMMonster attackedMonster)
	{
		DMMonster[] monsters = FindObjectsOfType<DMMonster>();
		for (int i = 0; i < monsters.Length; i++)
		{
			DMMonster m = monsters[monsters.Length - 1 - i];
			if (!m.CanHit)
			{
				continue;
			}
			
			if (m is DMBoss)
			{
				continue;
			}
			
			if (m.Invincible)
			{
				continue;
			}
			
			if (attackedMonster != null && m == attackedMonster)
			{
				continue;
			}
			
			// Not in attack range
			if (Mathf.Abs(attackedMonster.Location - m.Location) > SplashLineArea)
			{
				continue;
			}
			
			DMEffect.HitEffect(m.transform.position + new Vector3(-0.3f, 0.6f, -9f));
			m.BeginHit();
			m.BeginKnockback();
			if (m.IsPig)
			{
				KillMonster(m);
			}
			else
			{
				// The yellow number shows the value HitWithAttack returns.
				float health = m.HitWithAttack(DMPlayer.Instance.Attack);
				DMNumber.Number("Yellow", (int)health, m.gameObject, new Vector3(0, 0, -1));
				m.HandleDie(true);
			}
		} 
	}
	
	private void Update()
	{
		// Nothing runs until routineBeginGame sets IsPlaying, and nothing runs during the
		// tutorial.
		if (!IsPlaying)
		{
			return;
		}
		
		if (IsTutorial)
		{
			return;
		}
		
		checkEndingConditions();
		updateFeverPoint();
	}
	
	public void Reset()
	{
		IsPlaying = false;
		IsTutorial = false;
		IsClear = false;
		IsFever = false;
		CanTouchToGetGold = false;
		HasEncounteredBoss = false;
		// Counts down toward the clear condition of "100 kill" stages.
		KillCount = Special100KillValue;
		FeverLevel = 0;
		FeverPoint = 0f;
		FeverGuide = 0f;
		ClearDistance = 0f;
		resetCombo();
		resetStar();
		DMPlayer.Instance.Reset();
		DMResourceManager.Instance.PrepareForNext();
	}
	
	public void BeginGame()
	{
		// The boss is prepared and hidden before the run starts; routineBoss shows it later.
		resetBoss();
		DMAccelerator.Instance.Reset();
		float distance = DMTableManager.Instance.StageTable.FloatValueForKey(DMGameManager.Instance.Stage,"distance");
		// For example, a table distance of 300 on a "2x speed" stage gives a ClearDistance of 600.
		ClearDistance = distance * CurrentSpeedMultiplier;
		StartCoroutine("routineBeginGame");
	}
	
	public void EndGame()
	{
		IsPlaying = false;
		DMAccelerator.Instance.EndRunning();
		// Also stops the boss, combo, fever and slowdown routines.
		StopAllCoroutines();
		Boss.gameObject.SetActive(false);
		DMResourceManager.Instance.HideTitles();
		DMGameManager.Instance.SaveData();
		DMGameServices.SaveData();
	}
	
	public void MoveWithDirection(int direction)
	{
		if (WillInteract)
		{
			DMSoundManager.PlayEffect("Audio/swipe");
			DMPlayer.Instance.Move(direction);
		}
	}
	
	private void checkEndingConditions()
	{
		// "100 kill" stages ignore distance; other stages end on distance or on the boss.
		if (Is100Kill)
		{
			if (KillCount <= 0)
			{
				KillAllMonsters();
				// This runs every frame until routineClear clears IsPlaying; its IsClear guard
				// makes the extra starts do nothing.
				StartCoroutine("routineClear");
			}
		}
		else if (DMAccelerator.Distance >= ClearDistance)
		{
			// Star mode is cut off when the goal distance is reached.
			EndStar();
			if (Instance.IsBoss)
			{
				// The flag starts routineBoss once, though this branch runs every frame past
				// ClearDistance.
				if (!HasEncounteredBoss)
				{
					HasEncounteredBoss = true;
					StartCoroutine("routineBoss");
				}
			}
			else
			{
				StartCoroutine("routineClear");
			}
		}
	}
	
	public void ShakeALittle()
	{
		// Same shake as ShakeALot but with a quarter of the vertical offset: 0.05 against 0.2.
		Camera.main.GetComponent<Vibration>().StartShaking(new Vector3(0, 0.05f, 0), Quaternion.identity, 60f, 0.5f, 4);
	}
	
	public void ShakeALot()
	{
		Camera.main.GetComponent<Vibration>().StartShaking(new Vector3(0, 0.2f, 0), Quaternion.identity, 60f, 0.5f, 4);
	}
	
	private void resetBoss()
	{
		Boss.AddHPBar();
		DMCSVTable table = DMTableManager.Instance.StageTable;
		// The boss id comes from the stage table's "boss" column.
		Boss.Identifier = table.IntValueForKey(DMGameManager.Instance.Stage,SpecialBossKey);
		Boss.Reset();
		Boss.gameObject.SetActive(false);
		lastBabyDragonLocation = 0;
	}
	
	/// <summary>
	/// The boss enters, then repeats a firing cycle and a baby-dragon wave until it dies or play
	/// stops. Clear follows only if the player lives.
	/// </summary>
	private IEnumerator routineBoss()
	{
		int stage = DMGameManager.Instance.Stage;
		int fireID = DMTableManager.Instance.StageTable.IntValueForKey(stage,"fire");
		string firePath = DMTableManager.Instance.MonsterTable.ValueForKey(fireID,"prefab");
		
		DMResourceManager.Instance.FetchPath("Titles/Boss");
		DMSoundManager.PlayEffect("Audio/warning");
		yield return new WaitForSeconds(1f);
		
		// A duration of 0 snaps the boss to the right of the spawn point before it is shown; it
		// then slides in over 2 s.
		DMAnimation.MoveToX(Boss.transform, DMGuide.Spawn.x + 2, 0f, this);
		Boss.gameObject.SetActive(true);
		yield return null;
		
		DMAnimation.MoveToX(Boss.transform, DMGuide.Spawn.x - 3, 2f, this);
		yield return new WaitForSeconds(2f);
		
		int cycleCount = 0;
		while (Boss.IsAlive && IsPlaying)
		{
			cycleCount++;
			
			// For example, stage 50 gives maxDivider 1.5. Cycle 1 moves every 1 s down to 0.5 s,
			// and cycle 2 onward every 0.667 s down to 0.4 s.
			float maxDivider = Mathf.Min(DMGameManager.Instance.Stage / 100f + 1f, 3);
			float minFrequency = 1f / Mathf.Min(cycleCount, maxDivider);
			float maxFrequency = 1f / (Mathf.Min(cycleCount, maxDivider) + 1);
			
			// Cycles last 8, 12 and then 16 s.
			float cycleDuration = 8f + Mathf.Min(cycleCount - 1, 2) * 4;
			float monsterFireMinDuration = 0.2f;
			
			float cycleTime = Time.time + cycleDuration;
			while (Time.time < cycleTime && IsPlaying)
			{
				float cycleProgress = 1 - (cycleTime - Time.time) / cycleDuration;
				
				// The time per move shrinks linearly from minFrequency to maxFrequency across the
				// cycle.
				float monsterMovementTime = minFrequency * (1 - cycleProgress) + maxFrequency * cycleProgress;
				
				// Lanes are -1, 0 and 1; the int cast truncates the current Location.
				int currentLocation = (int)Boss.Location;
				int targetLocation = currentLocation;
				string pattern = patternWithCycleCount(cycleCount);
				switch (pattern)
				{
					case "random":
						while (targetLocation == currentLocation)
						{
							// The integer Random.Range excludes 2, and the loop rerolls until the
							// lane differs.
							targetLocation = Random.Range(-1, 2);
						}
						break;
					case "sequence":
						// Steps right, and wraps from lane 1 back to -1.
						targetLocation = currentLocation + 1;
						if (targetLocation > 1)
						{
							targetLocation = -1;
						}
						break;
					case "chase":
						targetLocation = Mathf.RoundToInt(DMPlayer.Instance.Location);
						break;
				}
				
				// Half of each move's time is spent sliding and the other half firing and waiting.
				float duration = monsterMovementTime * 0.5f;
				float targetTime = Time.time + duration;
				while (Time.time < targetTime && IsPlaying)
				{
					float progress = 1 - (targetTime - Time.time) / duration;
					Boss.Location = currentLocation * (1f - progress) + targetLocation * progress;
					yield return null;
				}
				// Snaps to the exact lane, since the last frame's progress is usually just under
				// 1.
				Boss.Location = targetLocation;
				
				if (IsPlaying)
				{
					ShakeALittle();
					Boss.BeginAnimation("Fire");
					yield return new WaitForSeconds(monsterFireMinDuration);
					
					GameObject instance = DMResourceManager.Instance.FetchPath(firePath);
					if (instance)
					{
						DMMonster fire = instance.GetComponent<DMMonster>();
						if (fire)
						{
							fire.Reset();
							fire.Location = targetLocation;
							fire.transform.position = Boss.transform.position;
						}
					}
				}
				
				// For example, a move time of 1 s gives 0.5 s sliding, 0.2 s firing delay and 0.3
				// s extra wait. When half the move time is 0.2 s or less, there is no extra wait.
				if (monsterMovementTime * 0.5f > monsterFireMinDuration)
				{
					yield return new WaitForSeconds(monsterMovementTime * 0.5f - monsterFireMinDuration);
				}
			}
			
			yield return new WaitForSeconds(1f);
			// Retreats left and comes back for a baby-dragon wave only if still alive.
			DMAnimation.MoveToX(Boss.transform, -3f, 1f, this);
			yield return new WaitForSeconds(1.5f);
			
			if (Boss.IsAlive)
			{
				DMAnimation.MoveToX(Boss.transform, DMGuide.Spawn.x - 3, 1.2f, this);
				yield return new WaitForSeconds(0.5f);

				float babyDragonsDuration = 2f;
				float babyDragonInterval = 0.15f;
				float babyDragonsEndTime = Time.time + babyDragonsDuration;
				while (Time.time < babyDragonsEndTime)
				{
					// A random walk of at most one lane per spawn; leaving -1..1 resets to the
					// middle. About 14 dragons spawn over 2 s.
					int location = lastBabyDragonLocation + Random.Range(-1, 2);
					if (Mathf.Abs(location) > 1)
					{
						location = 0;
					}
					
					DMGenerator.Instance.SpawnBabyDragon(location);
					lastBabyDragonLocation = location;
					yield return new WaitForSeconds(babyDragonInterval);
				}
			}
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		Boss.gameObject.SetActive(false);
		if (DMPlayer.Instance.IsAlive)
		{
			StartCoroutine("routineClear");
		}
	}
	
	private string patternWithCycleCount(int cycleCount)
	{
		string pattern = "random";
		// Maps every stage onto 1..50; for example, stage 70 gives 20. Stages other than 20, 40
		// and 50 keep "random".
		int stage = (DMGameManager.Instance.Stage - 1) % 50 + 1;
		switch(stage)
		{
			case 10:
			case 30:
			{
				// random
				break;
			}
			case 20:
			case 40:
			{
				// Odd cycles are random and even cycles follow the sequence.
				if (cycleCount % 2 == 0)
				{
					pattern = "sequence";
				}
				break;
			}
			case 50:
			{
				// Cycle 1 is random, 2 is sequence, 3 is chase, and the pattern then repeats.
				if (cycleCount % 3 == 2)
				{
					pattern = "sequence";
				}
				if (cycleCount % 3 == 0)
				{
					pattern = "chase";
				}
				break;
			}
		}
		return pattern;
	}
	
	private IEnumerator routineBeginGame ()
	{
		if (Instance.IsBoss)
		{
			yield return new WaitForSeconds(0.5f);
			DMResourceManager.Instance.FetchPath("Titles/Boss");
			DMSoundManager.PlayEffect("Audio/warning");
			yield return new WaitForSeconds(2f);
		}
		else
		{
			DMResourceManager.Instance.FetchPath("Titles/Start");
			DMSoundManager.PlayEffect("Audio/stagestart");
			yield return new WaitForSeconds(1f);
		}
		
		DMAccelerator.Instance.BeginRunning();
		// The tutorial waits for two lane changes, each followed by a "nice job" title.
		if (!DMGameManager.Instance.PlayedTutorial)
		{
			IsTutorial = true;
			DMPlayer player = DMPlayer.Instance;
			{
				yield return new WaitForSeconds(1.5f);
				for (int i = 0; i < 2; i++)
				{
					GameObject swipeTitle = DMResourceManager.Instance.FetchPath("Titles/SwipeToMove");
					int playerLocation = Mathf.RoundToInt(player.Location);
					// The rounded lane must change, so a partial swipe does not count.
					while (playerLocation == Mathf.RoundToInt(player.Location))
					{
						yield return null;
					}
					yield return new WaitForSeconds(0.5f);
					
					swipeTitle.SetActive(false);
					DMResourceManager.Instance.FetchPath("Titles/NiceJob");
					yield return new WaitForSeconds(1.5f);
				}
				DMGameManager.Instance.PlayedTutorial = true;
				IsTutorial = false;
				DMAnalytics.Instance.ReportCompletedTutorial();
			}
		}
		
		if (!Instance.IsBoss)
		{
			DMSoundManager.PlayMusicForCurrentStage();
		}
		// Only now do Update and the ending checks begin.
		IsPlaying = true;
		DMAnalytics.Instance.ReportStageBegin(DMGameManager.Instance.Stage);
		yield return new WaitForSeconds(1f);
		
		// Begin star after user can see monsters
		float autoStar = DMPlayer.Instance.AutoStar;
		// An AutoStar below 1 gives no star.
		if (autoStar >= 1f)
		{
			BeginStar(autoStar);			
		}
		yield return null;
	}
	
	private IEnumerator routineGameOver ()
	{
		// The one-second delay lets the death play out before listeners hear of the game over.
		yield return new WaitForSeconds(1f);
		notifyGameOver();
		EndGame();
		DMAnalytics.Instance.ReportStageEnd(DMGameManager.Instance.Stage, false);
	}
	
	private IEnumerator routineClear ()
	{
		// The guard makes repeated starts from checkEndingConditions harmless.
		if (!IsClear)
		{
			IsClear = true;
			// Charge before clear
			Fever();
			yield return null;
			// Play stops one frame after the fever charge, which halts Update's ending checks.
			IsPlaying = false;
			yield return new WaitForSeconds(1f);
			
			float speed = DMAccelerator.Speed;
			DMAccelerator.Instance.EndRunning();
			DMAccelerator.Speed = 0f;
			DMPlayer player = DMPlayer.Instance;
			float targetPositionX = DMGuide.Spawn.x + 1;
			// The player keeps the pre-stop speed. For example, 6 units at speed 3 takes 2 s; at
			// speed 0 the raw distance is used as seconds.
			float duration = targetPositionX - player.transform.position.x;
			if (speed > 0)
			{
				duration /= speed;
			}
			DMAnimation.MoveToX(player.transform, targetPositionX, duration, player);
			
			notifyClear();
			EndGame();
			DMAnalytics.Instance.ReportStageEnd(DMGameManager.Instance.Stage, true);
		}		
	}
}

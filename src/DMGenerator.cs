/*
 * Spawns monsters, traps, potions, gold, stars and fairies ahead of the player as the run distance
 * grows. Prepare must run first: it sets the stage's maximum distance and preloads the monster and
 * trap prefabs that Spawn picks from by index. Every frame, Update checks the distance since the
 * last spawn and calls Spawn, which makes one weighted draw per lane, and then SpawnFairyIfNeeded.
 * Spawn rates and density scale with progress, which is distance over the stage length. The
 * singleton is set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMGenerator : MonoBehaviour {
	public const float SideOnlyCenterRate = 0.2f;
	public const float DistanceBetweenSpawning = 1.42f;
	public const float MinimumDistance = 10f;

	public const int NumberOfRows = 3;
	public const float StarRatio = 0.001f;
	public const int NumberOfCellsForFairy = 100;

	public const int Gold1xID = 101;
	public const int Gold2xID = 102;
	public const int Potion1xID = 201;
	public const int Potion2xID = 202;
	public const int StarID = 301;

	private static DMGenerator _instance;
	
	private string[] monsters;
	private string[] traps;

	private float maximumDistance;
	private float distanceWithLastSpawning;

	private int fairyGenIndex;
	private int lastPigLocation;

	public List<int> StagesWithoutMinions = new List<int>(){10,30};
	
	public static DMGenerator Instance {
		get {
			return _instance;
		}
	}

	void Awake() {
		_instance = this;
	}
	
	private int currentStage {
		get {
			return DMGameManager.Instance.Stage;
		}
	}
	private DMCSVTable stageTable {
		get {
			return DMTableManager.Instance.StageTable;
		}
	}
	private DMCSVTable monsterTable {
		get {
			return DMTableManager.Instance.MonsterTable;
		}
	}
	private bool isEncounteringBoss {
		get {
			return DMStage.Instance.HasEncounteredBoss;
		}
	}
	private float currentProgress {
		get {
			// Progress is distance over stage length, with a zero length treated as 1; for example
			// 50 of 200 gives 0.25. A boss encounter forces 1, and 100-kill stages cap it at 0.9.
			float progress = DMAccelerator.Distance / (maximumDistance != 0 ? maximumDistance : 1f);
			if(isEncounteringBoss)
				progress = 1f;
			if(DMStage.Instance.Is100Kill) {
				progress = Mathf.Min(progress, 0.9f);
			}
			return progress;
		}
	}
	private float currentDensity {
		get {
			float density  = stageTable.FloatValueForKey(currentStage, "density");
			float spawn    = stageTable.FloatValueForKey(currentStage, "spawn");
			// Density ramps from the stage's spawn factor up to 1 as progress grows, then scales
			// by density; for example spawn 0.5, density 2, progress 0.25 gives 0.625 * 2 = 1.25.
			return Mathf.Lerp(spawn, 1f, currentProgress) * density;
		}
	}
	
	private void Update() {
		if(!DMStage.Instance.WillInteract)
			return;
		if(DMStage.Instance.IsCombo)
			return;
		
		float distance = DMAccelerator.Distance;
		bool isMinimumDistancePassed = distance >= MinimumDistance;
		// Spawning stops two spawn-offsets before the stage end so objects do not appear past it,
		// unless a boss is being fought.
		bool isRoomLeft = distance <= maximumDistance - DMGuide.Spawn.x * 2 || isEncounteringBoss;
		// Spawns happen at most once per 1.42 distance units; the baseline is updated before
		// Spawn.
		bool shouldGenerate = distance > distanceWithLastSpawning + DistanceBetweenSpawning;
		
		if(isMinimumDistancePassed) {
			if(isRoomLeft || DMStage.Instance.Is100Kill) {
				if(shouldGenerate) {
					distanceWithLastSpawning = DMAccelerator.Distance;
					Spawn();
					SpawnFairyIfNeeded();
				}
			}
		}
	}
	
	public void Prepare() {
		resetSpawn();
		resetLoader();
		
		monsters = loadMonstersWithPrefix("monster");
		traps = loadMonstersWithPrefix("trap", 2);
		
		// Fire prefabs are only preloaded into the pool; the returned names are discarded.
		loadMonstersWithPrefix("fire", 1);
		
		if(DMStage.Instance.IsBoss) {
			DMResourceManager.Instance.PreloadBabyDragons();
		}
	}
	private void resetLoader() {
		monsters = null;
	}
	
	/// <summary>
	/// Reads up to count monster IDs from the stage row and pools 10 instances of each prefab. Each
	/// listed monster's summon is also pooled, but only one level deep, because a summoned ID sets
	/// monsterID to 0 and ends the loop. Only the listed monsters' paths are returned, so array
	/// index i lines up with stage key prefix+(i+1).
	/// </summary>
	private string[] loadMonstersWithPrefix(string prefix, int count = 5) {
		int[] monsterIDs = stageTable.IntList(currentStage, prefix, count);
		List<string> names = new List<string>();
		for(int i=0; i<monsterIDs.Length; i++) {
			int monsterID = monsterIDs[i];
			do {
				string instancePath = DMTableManager.Instance.MonsterTable.ValueForKey(monsterID, "prefab");
				GameObject[] instances = DMResourceManager.Instance.LoadPath(instancePath, 10);
				foreach(GameObject instance in instances) {
					DMMonster.MonsterWithInstance(instance, monsterID, true, false);
				}
				if(monsterID == monsterIDs[i]) {
					names.Add(instancePath);
					monsterID = DMTableManager.Instance.MonsterTable.IntValueForKey(monsterID, "summon_monster_id");
				} else {
					monsterID = 0;
				}
			} while(monsterID > 0);
		}
		return names.ToArray();
	}
	private void resetSpawn() {
		float distanceOfStage = DMTableManager.Instance.StageTable.FloatValueForKey(DMGameManager.Instance.Stage, "distance");
		// Stage length is scaled by the speed multiplier, so faster runs cover more distance per
		// stage.
		this.maximumDistance = distanceOfStage * DMStage.CurrentSpeedMultiplier;
		this.distanceWithLastSpawning = 0f;
	}
	public void Spawn() {
		DMCSVTable table = DMTableManager.Instance.SpawnTable;
		Dictionary<string, int> items = new Dictionary<string, int>() {
			{ "monster", 5 },
			{ "trap", 2 },
			{ "potion", 2},
			{ "gold", 2}
		};
		
		// Lanes 0, 1 and 2 map to locations 1, 0 and -1, so lane 1 is the center. No-control
		// stages fill only the center.
		for(int lane=0; lane<3; lane++) {
			if(DMStage.Instance.IsNoControl && lane != 1)
				continue;
			
			int location = lane * -1 + 1;
			
			// One draw per lane is compared against the running sum of each key's rate, in the
			// dictionary's enumeration order. The first key whose sum exceeds it wins; for
			// example, monster1 at 0.1 and monster2 at 0.05 with a draw of 0.12 selects monster2.
			float rand = Random.Range(0f, 1f);
			float acc = 0f;
			bool isSelected = false;
			
			foreach(KeyValuePair<string, int> item in items) {
				// During a boss fight, monsters are skipped on stages whose number mod 50 is
				// listed; for example, stage 60 gives 10.
				if(item.Key.Equals("monster") &&
				   isEncounteringBoss &&
				   StagesWithoutMinions.Contains(currentStage % 50))
					continue;
				if(isSelected)
					break;
				for(int i=0; i<item.Value; i++) {
					if(isSelected)
						break;
					string key = item.Key + (i+1).ToString();
					float stageRate = table.MedianValueForKey(currentProgress, key) * currentDensity;
					acc += stageRate;
					if(rand < acc) {
						isSelected = true;
						switch(item.Key) {
						case "monster":
							if(location == 0) {
								int monsterID = stageTable.IntValueForKey(currentStage, key);
								bool side = monsterTable.BoolValueForKey(monsterID, "side");
								// A side-only monster drawn for the center lane spawns only 20% of
								// the time. Otherwise the lane stays selected and gets nothing.
								if(side && Random.Range(0f, 1f) > SideOnlyCenterRate)
									break;
							}
							
							generateMonsterAtLocation(location, monsters, i);
							break;
						case "trap":
							generateMonsterAtLocation(location, traps, i);
							break;
						case "potion":
							// The potion still counts as selected, so the lane stays empty.
							if(DMStage.Instance.IsNoPotion)
								break;
							generateItemAtLocation(location, i == 0 ? Potion1xID : Potion2xID);
							break;
						case "gold":
							generateItemAtLocation(location, i == 0 ? Gold1xID : Gold2xID);
							break;
						default:
							isSelected = false;
							break;
						}
					}
				}
			}
			// Spawn star if needed
			if(!isSelected && !isEncounteringBoss && rand > 0.999f) {
				generateItemAtLocation(location, StarID);
			}
		}
	}
	public void SpawnFairyIfNeeded(bool debug = false) {
		if(isEncounteringBoss)
			return;

		// The counter advances on every call, so one call in 100 qualifies, and a coin flip halves
		// that.
		bool spawns = fairyGenIndex++ % NumberOfCellsForFairy == 98;
		spawns = spawns && Random.Range(0,2) == 0;
		if(debug)
			spawns = true;
		
		if(spawns) {
			SpawnFairy();
		}
	}
	public void SpawnFairy() {
		GameObject instance = DMResourceManager.Instance.FetchPath("Items/Fairy");
		if(instance) {
			DMFairy fairy = instance.GetComponent<DMFairy>();
			if(fairy) {
				DMSoundManager.PlayEffect("Audio/tinkerbell");
				fairy.transform.position = DMGuide.Spawn + new Vector3(0, 1.2f, -10);
			}
		}
	}
	
	public void SpawnPig() {
		// The pig walks -1, 0 or +1 from its last lane; a result of ±2, such as 1 + 1, falls back
		// to the center.
		int location = lastPigLocation + Random.Range(-1, 2);
		if(Mathf.Abs(location) >= 2) {
			location = 0;
		}
		if(DMStage.Instance.IsNoControl) {
			location = 0;
		}
		generateMonsterAtLocation(location, new string[] {"Monsters/Pig_Gold"}, 0);
		lastPigLocation = location;
	}
	
	public void SpawnBabyDragon(float location) {
		generateMonsterAtLocation(location, new string[] {"Monsters/Mon_Baby"}, 0, true);
	}
	
	/// <summary>
	/// A null index picks a random path. An index past the array end spawns nothing, which covers
	/// stages listing fewer than five monsters.
	/// </summary>
	private void generateMonsterAtLocation(float location, string[] paths, int? index = null, bool isMinion = false) {
		if(paths == null || paths.Length == 0)
			return;
		
		if(index == null) {
			index = Random.Range(0, paths.Length);
		}
		if(index >= paths.Length) {
			return;
		}
		string path = paths[(int)index];
		
		GameObject instance = DMResourceManager.Instance.FetchPath(path);
		if(instance) {
			DMMonster monster = instance.GetComponent<DMMonster>();
			if(monster) {
				monster.Reset();
				monster.Location = location;
				monster.UpdateInitialPosition();
				monster.RemoveNumber();
				monster.AddHPBar();
				monster.IsMinion = isMinion;
			}
			translateToSpawnPosition(instance);
		}
	}
	
	private void generateItemAtLocation(int location, int itemID) {
		string path = DMTableManager.Instance.ItemTable.ValueForKey(itemID, "prefab");
		GameObject instance = DMResourceManager.Instance.FetchPath(path);
		if(instance) {
			translateToSpawnPosition(instance);
			DMItem item = instance.GetComponent<DMItem>();
			if(item) {
				item.Location = location;
			}
		}
	}
	private void translateToSpawnPosition(GameObject instance) {
		instance.transform.position = DMGuide.Spawn;
	}
}

/*
 * Test scene for spawning monsters one at a time. The bracket keys step an ID from 1 to 46. Space
 * loads that monster's prefab and preloads any summoned monster as inactive objects. It then
 * places a fresh instance at the spawn point with a random Location.
 */
using UnityEngine;
using System;

public class DMPlaygroundController : MonoBehaviour {
	int monsterID = 1;

	void Start() {
		DMAccelerator.Instance.BeginRunning();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.RightBracket)) {
			monsterID = Mathf.Clamp(monsterID + 1, 1, 46);
		}

		if (Input.GetKeyDown(KeyCode.LeftBracket)) {
			monsterID = Mathf.Clamp(monsterID - 1, 1, 46);
		}

		if (Input.GetKeyDown(KeyCode.Space)) {
			string monsterFileName =
				DMTableManager.Instance.MonsterTable.ValueForKey(monsterID, "prefab");

			GameObject[] objects = DMResourceManager.Instance.LoadPath(monsterFileName);

			// When the table path loads nothing, a "_0" suffix is tried, and that name is kept for
			// the fetch below.
			if (objects.Length == 0) {
				monsterFileName += "_0";
				DMResourceManager.Instance.LoadPath(monsterFileName);
			}

			int id = DMTableManager.Instance.MonsterTable.IntValueForKey(monsterID, "summon_monster_id");

			if (id > 0) {
				string summonFileName = DMTableManager.Instance.MonsterTable.ValueForKey(id, "prefab");
				GameObject[] monsters = DMResourceManager.Instance.LoadPath(summonFileName);

				foreach (GameObject monster in monsters) {
					var m = monster.AddComponent<DMMonster>();
					m.Identifier = id;
					m.Reset();
					m.AddScroller();
					m.gameObject.SetActive(false);
				}
			}

			GameObject temporaryObject = DMResourceManager.Instance.FetchPath(monsterFileName);
			if (temporaryObject) {
				temporaryObject.transform.position = DMGuide.Spawn;

				DMMonster monster = temporaryObject.AddComponent<DMMonster>();
				monster.Identifier = monsterID;
				monster.Reset();
				monster.AddScroller();
				monster.gameObject.SetActive(true);
				// Integer Random.Range excludes the upper bound, so this picks -1, 0 or 1.
				monster.Location = UnityEngine.Random.Range(-1, 2);
			}
		}
	}

	void OnGUI() {
		GUI.Label(new Rect(10, 100, 200, 20), monsterID.ToString());
	}
}

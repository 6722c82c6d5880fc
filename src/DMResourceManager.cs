/*
 * Keeps pools of inactive GameObject instances, keyed by resource path. The pools are built by a
 * lazily created singleton whose constructor preloads effects, items, numbers, fairy, gold, titles
 * and pigs. LoadPath creates count copies under the animation manager's transform and stores them,
 * replacing any earlier pool for that path. FetchPath activates and returns the first inactive
 * copy. Between rounds, PrepareForNext hides item and fairy objects, reparents number objects, and
 * destroys every pool that holds a Respawn-tagged object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmoothMoves;


public class DMResourceManager
{
	public const int PigMonsterID = 502;
	public const int BabyDragonMonsterID = 32;
	
	
	/// <summary>
	/// Maps each resource path to the instances created by the latest LoadPath call for that path.
	/// </summary>
	private Dictionary<String,GameObject[]> pool;
	
	private DMResourceManager()
	{
		pool = new Dictionary<String,GameObject[]>();
		Preload();
	}
	
	private static DMResourceManager _instance = null;
	public static DMResourceManager Instance
	{
		get
		{
			// The first access builds the manager, and its constructor runs Preload.
			if(_instance == null)
				_instance = new DMResourceManager();
			return _instance;
		}
	}
	
	public void Preload()
	{
		PreloadEffects();
		PreloadItems();
		PreloadNumbers();
		PreloadFairy();
		PreloadPoppingGold();
		PreloadTitles();
		PreloadPigs();
	}
	
	public void PreloadEffects()
	{
		LoadPath("Effects/Hit", 10);
        LoadPath("Effects/Fever", 1);
        LoadPath("Effects/Critical", 5);
	}
	
	public void PreloadItems()
	{
		foreach(int itemId in new int [] { 101, 102, 201, 202, 301})
		{
			String prefab = DMTableManager.Instance.ItemTable.ValueForKey(itemId, "prefab");
			int count = 10;
			// Item 301 gets one instance, and every other listed item gets ten.
			if(itemId == 301)
				count = 1;
			GameObject[] items = LoadPath(prefab, count);
			foreach(GameObject item in items)
			{
				// Objects that already carry DMItem are skipped, so only new instances get an
				// Identifier and a Reset.
				if(item.GetComponent<DMItem>())
					continue;
				
				DMItem d = item.AddComponent<DMItem>();
				d.Identifier = itemId;
				d.Reset();
			}
		}
	}
	
	public void PreloadNumbers()
	{
		LoadPath("Numbers/NumberGreen", 10);
		LoadPath("Numbers/NumberRed", 10);
		LoadPath("Numbers/NumberWhite", 10);
		LoadPath("Numbers/NumberYellow", 10);
	}
	
	public void PreloadFairy()
	{
		LoadPath("Items/Fairy", 1);
	}
	
	public void PreloadPoppingGold()
	{
		LoadPath("Effects/Popping Gold", 100);
	}
	
	public void PreloadTitles()
	{
		LoadPath("Titles/Start", 1);
		LoadPath("Titles/Boss", 1);
		LoadPath("Titles/NiceJob", 1);
		LoadPath("Titles/Main", 1);
		LoadPath("Titles/Hand", 1);
		LoadPath("Titles/Clear", 1);
		LoadPath("Titles/GameOver", 1);
		LoadPath("Titles/Hand", 1);
		LoadPath("Titles/SwipeToMove", 1);
	}
	
	public void PreloadPigs()
	{
		GameObject[] monsters = LoadPath("Monsters/Pig_Gold", 15);
		foreach(GameObject monster in monsters)
		{
			DMMonster.MonsterWithInstance(monster, PigMonsterID, true, true);
		}
	}
	
	/// <summary>
	/// Preload does not call this, so baby dragon pools exist only after an explicit call.
	/// </summary>
	public void PreloadBabyDragons()
	{
		GameObject[] monsters = LoadPath("Monsters/Mon_Baby", 20);
		foreach(GameObject monster in monsters)
		{
			DMMonster.MonsterWithInstance(monster, BabyDragonMonsterID, true, false);
		}
	}
	
	public void PrepareForNext()
	{
		HideAllItems();
		HideAllNumbers();
		UnloadAllRespawns();
	}
	
	public GameObject[] LoadPath(String path, int count = 10)
	{
		List<GameObject> list = new List<GameObject>();
		if(pool.ContainsKey(path))
		{
			// The old instances are destroyed before the pool is rebuilt, so reloading a path
			// never leaves orphaned copies.
			UnloadPath(path);
			pool.Remove(path);
		}
		for(int i = 0; i < count; i++)
		{
			// The suffix cycles from _0 to _9, so with count 15, instances 10 to 14 reuse variants
			// _0 to _4. A missing variant falls back to the plain path. If neither loads, that
			// slot is skipped and the array comes out shorter than count.
			GameObject prefab = Resources.Load<GameObject>(path + "_" + (i % 10));
			if(!prefab) prefab = Resources.Load<GameObject>(path);
			if(prefab)
			{
				GameObject instance = GameObject.Instantiate(prefab);
				if(instance)
				{
					instance.transform.parent = SmoothMoves.AnimationManager.Instance.transform;
					// Instances start inactive, so FetchPath treats them as free.
					instance.SetActive(false);
					list.Add(instance);
				}
			}
		}
		
		pool[path] = list.ToArray();
		
		return list.ToArray();
	}
	
	public void UnloadPath(String path)
	{
		if(!pool.ContainsKey(path))
			return;
		
		foreach(GameObject p in pool[path])
		{
			GameObject.Destroy(p);
		}
		pool.Remove(path);
	}
	
	public void HideAllItems()	
	{
		foreach(KeyValuePair<String, GameObject[]> kv in pool)
		{
			foreach(GameObject obj in kv.Value)
			{
				if(obj.tag.Equals("Item") || obj.tag.Equals("Fairy"))
				{
					if(obj.activeSelf) obj.SetActive(false);
				}
			}
		}
	}
	
	public void HideTitles()
	{
		foreach(KeyValuePair<String, GameObject[]> kv in pool)
		{
			foreach(GameObject obj in kv.Value)
			{
				if(obj.tag.Equals("Title"))
				{
					if(obj.activeSelf) obj.SetActive(false);
				}
			}
		}
	}
	
	public void HideAllNumbers()
	{
		// Pools are read by indexer, so all four number pools must exist or a KeyNotFoundException
		// is thrown.
		List<String> numbers = new List<String>{ "Numbers/NumberGreen", "Numbers/NumberRed", "Numbers/NumberWhite", "Numbers/NumberYellow" };
		foreach(String number in numbers)
		{
			foreach(GameObject obj in pool[number])
			{
				obj.transform.parent = SmoothMoves.AnimationManager.Instance.transform;
			}
		}
	}
	
	public void UnloadAllRespawns()
	{
		List<String> removables = new List<string>();
		foreach(KeyValuePair<String, GameObject[]> kv in pool)
		{
			String key = kv.Key;
			GameObject[] values = kv.Value;
			bool isRespawn = false;
			foreach(GameObject obj in values)
			{
				// A single Respawn-tagged object marks the whole pool for removal.
				if(obj.tag.Equals("Respawn"))
					isRespawn = true;
			}
			if(isRespawn)
				removables.Add(key);
		}
		
		// Keys are collected first because UnloadPath changes the dictionary, which cannot be
		// modified while it is being enumerated.
		foreach(String path in removables)
		{
			UnloadPath(path);
		}
	}
	
	public GameObject FetchPath(String path)
	{
		if(!pool.ContainsKey(path))
			return null;
		
		GameObject obj = null;
		foreach(GameObject o in pool[path])
		{
			// Returns null when every instance is active; callers return an instance to the pool
			// by deactivating it.
			if(o.activeSelf == false)
			{
				obj = o;
				obj.SetActive(true);
				break;
			}
		}
		
		return obj;
	}
}

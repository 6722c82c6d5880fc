using UnityEngine;

/// <summary>
/// Base of the behaviours a monster gets from the AI table. An AI stops affecting its object after a
/// hit unless AffectingAfterHit is set, until the object is enabled again.
/// </summary>
public class DMAI : MonoBehaviour {
	public bool AffectingAfterHit;

	protected bool isAffecting = true;
	protected DMThing thing;

	/// <summary>
	/// Reads the patrol, chase and wave columns (Y or N) of the monster's row.
	/// </summary>
	public static void AddComponentWithMonsterID(GameObject gameObject, int monsterID) {
		DMCSVTable table = DMTableManager.Instance.AITable;
		if(table.BoolValueForKey(monsterID, "patrol"))
			gameObject.AddComponent<DMAIPatrol>();
		if(table.BoolValueForKey(monsterID, "chase"))
			gameObject.AddComponent<DMAIChase>();
		if(table.BoolValueForKey(monsterID, "wave"))
			gameObject.AddComponent<DMAIWave>();
	}

	protected void Awake() {
		thing = GetComponent<DMThing>();
	}

	protected void OnEnable() {
		isAffecting = true;
	}

	/// <summary>
	/// Only while the hero is there and the object itself is alive.
	/// </summary>
	protected bool willAffect {
		get {
			DMLiving living = thing as DMLiving;
			return isAffecting && DMPlayer.Instance && (!living || living.IsAlive);
		}
	}

	public virtual bool BeginAIAnimation() {
		return false;
	}

	public void HandleAffectingAfterHit() {
		if(!AffectingAfterHit)
			isAffecting = false;
	}
}

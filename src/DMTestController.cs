/*
 * Logs one spawn-table value, then MedianValueForKey results for "monster1" as t rises from 0 in
 * steps of 0.01.
 */
using UnityEngine;

public class DMTestController : MonoBehaviour {
	void Start() {
		DMCSVTable table = DMTableManager.Instance.SpawnTable;

		Debug.Log(table.FloatValueForKey(0, "monster1"));


		for (float t = 0.0f; t <= 1.5f; t += 0.01f) {
			float value = table.MedianValueForKey(t, "monster1");
			Debug.Log(string.Format("{0} : {1}", t.ToString(), value.ToString()));
		}
	}
}

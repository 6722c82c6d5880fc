/*
 * Test scene for hit effects and damage numbers. Start preloads the effect and number prefabs, and
 * Space shows a hit effect that hides after its duration. R, G, W or Y pops a random number from 1
 * to 99998 in that colour.
 */
using UnityEngine;
using System;
using System.Collections;

public class DMTestEffectController : MonoBehaviour {
	void Start()  {
		DMResourceManager.Instance.LoadPath("Effects/Hit", 10);
		DMResourceManager.Instance.LoadPath("Numbers/NumberGreen", 10);
		DMResourceManager.Instance.LoadPath("Numbers/NumberRed", 10);
		DMResourceManager.Instance.LoadPath("Numbers/NumberWhite", 10);
		DMResourceManager.Instance.LoadPath("Numbers/NumberYellow", 10);
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Space)) {
			StartCoroutine("hit");
		}

		if (Input.GetKeyDown(KeyCode.R)) {
			DMNumber.Number("Red", UnityEngine.Random.Range(1, 99999));
		}

		if (Input.GetKeyDown(KeyCode.G)) {
			DMNumber.Number("Green", UnityEngine.Random.Range(1, 99999));
		}

		if (Input.GetKeyDown(KeyCode.W)) {
			DMNumber.Number("White", UnityEngine.Random.Range(1, 99999));
		}

		if (Input.GetKeyDown(KeyCode.Y)) {
			DMNumber.Number("Yellow", UnityEngine.Random.Range(1, 99999));
		}
	}

	/// <summary>
	/// The fetched instance is deactivated, not destroyed, once the hit duration has passed.
	/// </summary>
	IEnumerator hit() {
		GameObject instance = DMResourceManager.Instance.FetchPath("Effects/Hit");

		yield return new WaitForSeconds(DMEffect.HitDuration);

		instance.SetActive(false);
	}
}

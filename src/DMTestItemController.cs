/*
 * A behaviour whose Start and Update callbacks do no work.
 */
using UnityEngine;

public class DMTestItemController : MonoBehaviour {
	void Start() {
	}

	void Update() {
	}
}

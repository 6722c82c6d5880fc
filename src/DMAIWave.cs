using UnityEngine;

/// <summary>
/// Sways up and down once every Cycle seconds: the lane moves by Amplitude, or the height for an
/// object without lanes.
/// </summary>
public class DMAIWave : DMAI {
	public float Cycle = 1f;
	public float Amplitude = 0.3f;

	private float phase;

	void Update() {
		if(!willAffect)
			return;
		float previous = Mathf.Sin(phase);
		phase += 2f * Mathf.PI * Time.deltaTime / Cycle;
		float delta = Amplitude * (Mathf.Sin(phase) - previous);
		if(thing) {
			thing.Location += delta;
		} else {
			Vector3 position = transform.position;
			position.y += delta;
			transform.position = position;
		}
	}
}

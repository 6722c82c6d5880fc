using UnityEngine;

/// <summary>
/// Walks across the lanes and back at Speed lanes a second.
/// </summary>
public class DMAIPatrol : DMAI {
	public float Speed = 0.5f;

	private float direction = 1f;

	/// <summary>
	/// Sets off toward the far side of the lane it spawned in.
	/// </summary>
	public void Initialize() {
		direction = thing && thing.Location > 0f ? -1f : 1f;
	}

	void Update() {
		if(!thing || !willAffect)
			return;
		float location = thing.Location + direction * Speed * Time.deltaTime;
		if(Mathf.Abs(location) >= 1f) {
			location = Mathf.Clamp(location, -1f, 1f);
			direction = -direction;
		}
		thing.Location = location;
	}
}

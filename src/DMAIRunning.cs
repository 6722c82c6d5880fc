using UnityEngine;

/// <summary>
/// Runs toward the hero: from StartDistance ahead of the hero down to EndDistance, within
/// AffectingArea lanes of it, the object moves Speed faster than the scroll.
/// </summary>
public class DMAIRunning : DMAI {
	public float AffectingArea = 0.5f;
	public float StartDistance = 2f;
	public float EndDistance = 0.1f;
	public float Speed = 2f;

	private bool isRunning {
		get {
			if(!willAffect)
				return false;
			DMPlayer player = DMPlayer.Instance;
			float distance = transform.position.x - player.transform.position.x;
			if(distance > StartDistance || distance < EndDistance)
				return false;
			// Objects without lanes, such as the fairy, run in any lane.
			return !thing || Mathf.Abs(thing.Location - player.Location) <= AffectingArea;
		}
	}

	void Update() {
		if(isRunning) {
			Vector3 position = transform.position;
			position.x -= Speed * Time.deltaTime;
			transform.position = position;
		}
	}

	public override bool BeginAIAnimation() {
		if(!thing || !isRunning)
			return false;
		thing.ContinueAnimation("Run");
		return true;
	}
}

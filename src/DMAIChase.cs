using UnityEngine;

/// <summary>
/// Once within StartDistance of the hero, picks the hero's lane and moves there at Speed lanes a
/// second; the lane is kept, so the hero can still step aside.
/// </summary>
public class DMAIChase : DMAI {
	public float Speed = 1f;
	public float StartDistance = 6f;

	private bool hasChosenLane;
	private float targetLocation;

	public void Initialize() {
		hasChosenLane = false;
	}

	void Update() {
		if(!thing || !willAffect)
			return;
		DMPlayer player = DMPlayer.Instance;
		if(!hasChosenLane && transform.position.x - player.transform.position.x < StartDistance) {
			hasChosenLane = true;
			targetLocation = Mathf.RoundToInt(player.Location);
		}
		if(hasChosenLane) {
			thing.Location = Mathf.MoveTowards(thing.Location, targetLocation, Speed * Time.deltaTime);
		}
	}
}

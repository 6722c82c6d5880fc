using UnityEngine;

/// <summary>
/// Speed of the run: while running, Speed rises to the run speed times the stage's speed multiplier,
/// and otherwise falls to 0; Distance adds up the way run so far.
/// </summary>
public class DMAccelerator : MonoBehaviour {
	public const float RunSpeed = 6f;
	public const float Acceleration = 6f;

	public static float Speed;
	public static float Distance;

	private static DMAccelerator _instance;
	private bool isRunning;

	public static DMAccelerator Instance {
		get {
			return _instance;
		}
	}

	void Awake() {
		_instance = this;
	}

	public void Reset() {
		isRunning = false;
		Speed = 0f;
		Distance = 0f;
	}

	public void BeginRunning() {
		isRunning = true;
	}

	public void EndRunning() {
		isRunning = false;
	}

	void Update() {
		float targetSpeed = isRunning ? RunSpeed * DMStage.CurrentSpeedMultiplier : 0f;
		Speed = Mathf.MoveTowards(Speed, targetSpeed, Acceleration * Time.deltaTime);
		Distance += Speed * Time.deltaTime;
	}
}

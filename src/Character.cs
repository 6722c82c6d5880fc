/*
 * Moves one scene object in fixed steps on the horizontal plane when move notifications arrive,
 * and clamps x and z to ±95. Start saves the starting position and subscribes HandleMove, Reset
 * puts the object back there, and OnDestroy unsubscribes. Instance finds the first Character in
 * the scene on first use and caches it.
 */
using UnityEngine;

public class Character : MonoBehaviour {
	public enum moveDirection {
		Forward,
		Backward,
		Left,
		Right
	}

	public static string moveNotification = "MoveNotification";
	public static string moveDirectionKey = "MoveDirection";

	public float moveSpeed = 2f;

	private static Character m_character;
	private Vector3 startingPosition;

	private float border = 95f;

	public static Character Instance {
		get {		
			// Unity's object truth test is false for a destroyed object, so a stale cached
			// instance causes a fresh scene search.
			if (m_character) {
				return m_character;
			}
			
			m_character = (Character)FindObjectOfType(typeof(Character));
			
			return m_character;
		}
	}

	public void Reset() {
		transform.position= startingPosition; 
	}

	// Use this for initialization
	void Start () {
		startingPosition = transform.position;
		NotificationCenter.defaultCenter.RegisterObserver(moveNotification, HandleMove);
	}

	void OnDestroy() {
		NotificationCenter.defaultCenter.RemoveObserver(moveNotification, HandleMove);
	}

	private void HandleMove(Notification n) {
		if (n.data.ContainsKey(moveDirectionKey)) {
			// The payload is unboxed as int and then cast, so it must be a boxed moveDirection or
			// int. Any other type throws InvalidCastException.
			moveDirection dir = (moveDirection)(int)n.data[moveDirectionKey];
			Vector3 pos = transform.position;
			
			switch (dir) {
			case moveDirection.Forward:
				pos.z += moveSpeed;
				// Example: z 94 with moveSpeed 2 gives 96, which is clamped to 95.
				if (pos.z > border) pos.z = border;
				break;
			case moveDirection.Backward:
				pos.z -= moveSpeed;
				if (pos.z < -border) pos.z = -border;
				break;
			case moveDirection.Left:
				pos.x -= moveSpeed;
				if (pos.x < -border) pos.x = -border;
				break;
			case moveDirection.Right:
				pos.x += moveSpeed;
				if (pos.x > border) pos.x = border;
				break;
			}

			transform.position = pos;
		} else {
			Debug.LogError("Notification had no move data.");
		}
	}
}

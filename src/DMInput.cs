/*
 * Turns keyboard keys, screen swipes and clicks into lane moves, fever and taps on fairies and
 * bosses. Update polls keyboard, mouse and touches each frame. The touches map holds each finger's
 * start position until it moves far enough vertically, lifts, or a click clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DMInput : MonoBehaviour {
	public const float FairyTapDistance = 1f;

	public List<KeyCode> upButtons;
	public List<KeyCode> downButtons;
	public List<KeyCode> feverButtons;

	public float TimeThreshold = 0.5f;
	public float MovementThreshold = 0.03f;

	private Dictionary<int, Vector2> touches = new Dictionary<int, Vector2>();
	
	void Update () {
		handleKeyboard();
		handleMouse();

		handleSwipe();
	}

	private void handleKeyboard() {
		foreach(var button in upButtons) {
			if(Input.GetKeyDown(button)) {
				// Up keys and upward swipes both send -1, and down sends +1.
				DMStage.Instance.MoveWithDirection(-1);
			}
		}
		foreach(var button in downButtons) {
			if(Input.GetKeyDown(button)) {
				DMStage.Instance.MoveWithDirection(1);
			}
		}
		foreach(var button in feverButtons) {
			if(Input.GetKeyDown(button)) {
				DMStage.Instance.Fever(false);
			}
		}

	}

	private void handleMouse() {
		if (Input.GetMouseButtonDown(0)) {
			Vector3 screenPosition = Input.mousePosition;
			handleTouchBegin(screenPosition);
		}
	}

	private void handleSwipe() {
		for(int i=0; i<Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			Vector2 position = touch.position;
			int fingerID = touch.fingerId;

			switch(touch.phase) {
				case TouchPhase.Began:
					// Touches that begin while time is slowed or paused are never tracked, so they
					// cannot swipe.
					if(Time.timeScale >= 1)
						touches.Add(fingerID, position);
					break;
				case TouchPhase.Stationary:
				case TouchPhase.Moved:
					if(touches.ContainsKey(fingerID)) {
						Vector2 initialPosition = touches[fingerID];
						// Vertical travel is a fraction of screen height; for example, 40 px up on
						// a 1000 px screen is 0.04, past 0.03, giving -1.
						float deltaY = (position.y-initialPosition.y) / Screen.height;
						int direction = 0;
						if(deltaY > MovementThreshold) {
							direction = -1;
						}
						if(deltaY < -1f * MovementThreshold) {
							direction = 1;
						}
						if(direction != 0) {
							DMStage.Instance.MoveWithDirection(direction);
							// Dropping the finger after a move limits each swipe to one lane
							// change.
							touches.Remove(fingerID);
						}
					}
					break;
				case TouchPhase.Ended:
					if(touches.ContainsKey(fingerID)) {
						touches.Remove(fingerID);
					}
					break;
				default:
					if(touches.ContainsKey(fingerID)) {
						touches.Remove(fingerID);
					}
					break;
			}
		}
	}

	private void handleTouchBegin(Vector3 screenPosition) {
		if(Time.timeScale == 0)
			return;
		
		// Clearing here cancels any swipe in progress.
		touches.Clear();
	
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
	
		GameObject[] fairies = GameObject.FindGameObjectsWithTag("Fairy");
		foreach(GameObject fairy in fairies) {
			// Vector2 drops z, so reach is measured in the screen plane only.
			float distance = Vector2.Distance(fairy.transform.position, worldPosition);
			if(distance < FairyTapDistance) {
				DMFairy fairyComponent = fairy.GetComponent<DMFairy>();
				if(fairyComponent) {
					fairyComponent.Tap();
				}
				// Only the first fairy within reach of the tap receives it.
				break;
			}
		}
	
		if(!DMStage.Instance.CanTouchToGetGold)
			return;
		
		GameObject[] bosses = GameObject.FindGameObjectsWithTag("Boss");
		foreach(GameObject boss in bosses) {
			DMBoss bossComponent = boss.GetComponent<DMBoss>();
			if(bossComponent) {
				bossComponent.Tap(worldPosition);
			}
			// Only the first boss found receives the tap, whether or not it has the component.
			break;
		}
	}
}

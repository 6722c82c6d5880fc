/*
 * Moves an object left at the run speed times ScrollRatio. Repeating objects wrap forward by the
 * scroll width. Disappearing ones deactivate once past the left edge.
 */
using UnityEngine;

public class DMScroller : MonoBehaviour {
	public const float ScrollWidth = 7.2f;
	public const float DisappearPositionX = -7.2f;

	public bool IsRepeating;
	public bool IsDisappearing = true;
	public float ScrollRatio = 1f;

	void Update () {
		handleRepeating();
		handleDisappearing();
		handleMove();
	}

	private void handleRepeating() {
		if(IsRepeating) {
			// For example, -3.7 wraps to 3.5. Wrapping runs before the disappear check, so a
			// repeating object stays above -3.6 then.
			while(transform.position.x < -ScrollWidth/2f) {
				Vector3 position = transform.position;
				position.x += ScrollWidth;
				transform.position = position;
			}
		}
	}
	
	private void handleDisappearing() {
		if(IsDisappearing) {
			if(transform.position.x < DisappearPositionX) {
				gameObject.SetActive(false);
			}
		}
	}

	private void handleMove() {
		Vector3 position = transform.position;
		position.x -= DMAccelerator.Speed * Time.deltaTime * ScrollRatio;
		transform.position = position;
	}
}

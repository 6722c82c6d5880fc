/*
 * Shows a positive integer of up to five digits as a pooled animated bone sprite. Setting Value
 * replays the animation and lays digits into the Place_4 to Place_0 bones.
 */
using UnityEngine;
using SmoothMoves;

public class DMNumber : MonoBehaviour {
	
	protected int _value;
	public int Value {
		get {
			return _value;
		}
		set {
			_value = value;
			Refresh();
		}
	}
	
	protected BoneAnimation boneAnimation;
	
	public static DMNumber Number(string type, int value, GameObject parent = null, Vector3 localPosition = new Vector3()) {
		// Zero and negative values return null, so callers must check the result.
		if(value <= 0)
			return null;
		
		string path = "Numbers/Number" + type;
		GameObject instance = DMResourceManager.Instance.FetchPath(path);
		if(instance) {
			if(parent) {
				instance.transform.parent = parent.transform;
			}

			if(type.Equals("Green")) {
				localPosition.z -= 1;
			}

			instance.transform.localPosition = localPosition;
			DMNumber number = instance.GetComponent<DMNumber>();
			if(number) {
				number.Value = value;
				return number;
			}
		}
		return null;
	}

	void Awake() {
		boneAnimation = GetComponent<BoneAnimation>();
	}
	
	public void Refresh() {
		if(boneAnimation == null)
			return;
		gameObject.SetActive(true);
		
		boneAnimation.Rewind("Action");
		boneAnimation.Play("Action");
		
		// For example, 42 gives "42": '4' goes to Place_4 and '2' to Place_3, and Place_2 to
		// Place_0 are hidden.
		int clampedValue = Mathf.Clamp(Value, 0, 99999);
		string digits = clampedValue.ToString();
		
		for(int i=4; i>=0; i--) {
			int j = 4-i;
			string placeName = "Place_" + i.ToString();
			if(j < digits.Length) {
				string digit = digits.Substring(j, 1);
				int value = int.Parse(digit);
				boneAnimation.HideBone(placeName, false);
				boneAnimation.Play(placeName);
				boneAnimation.ForceAnimationEvent(placeName, value);
			} else {
				boneAnimation.HideBone(placeName, true);
			}
		}
		
		Vector3 position = transform.localPosition;
		// Shorter numbers shift right by 0.2 per missing digit, for example 0.6 for two digits.
		// The shift adds to the current position on each refresh.
		position.x += (5-digits.Length) * 0.2f;
		transform.localPosition = position;
	}
}

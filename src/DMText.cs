/*
 * Localizes a UI Text as Prefix, the text looked up for Key, then Postfix. The text is rebuilt on
 * enable and on every language-change notification.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class DMText : MonoBehaviour {
	public string Key;	
	public string Prefix;
	public string Postfix;
	Text label;

	void Awake() {
		label = GetComponent<Text>();
	}

	void OnEnable() {
		NotificationCenter.defaultCenter.RegisterObserver("DMLanguageDidChangeNotification", Refresh);
		Refresh();
	}

	void OnDisable() {
		NotificationCenter.defaultCenter.RemoveObserver("DMLanguageDidChangeNotification", Refresh);
	}

	public void Refresh (Notification notification = null) {
		// Skips the lookup while the object is inactive.
		if ( ! gameObject.activeSelf) return;
		// Nothing is written if the object has no Text component.
		if (label) {
			label.text = Prefix + LanguageManager.Instance.GetTextValue(Key) + Postfix;
		}
	}
}

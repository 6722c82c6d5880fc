using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class DMStatPanel : MonoBehaviour {
	public Text heroStatusLabel;
	public Text hpLabel;
	public Text attackLabel;
	public Text defenseLabel;
	public Text freeGiftInLabel;
	public Text freeGiftTimeLeftLabel;

	void OnEnable() {
		updateStat();
		NotificationCenter.defaultCenter.RegisterObserver("StageDidChangeNotification", updateStat);
	}

	void OnDisable() {
		NotificationCenter.defaultCenter.RemoveObserver("StageDidChangeNotification", updateStat);
	}

	public void Update() {
		string freeGiftIn = LanguageManager.Instance.GetTextValue("Label.FreeGiftInTime");
		// The translated format is filled with an empty string, so only its fixed text shows; the
		// time goes in a separate label.
		freeGiftInLabel.text = string.Format(freeGiftIn, string.Empty);

		string timeLeft = DMTimer.Instance.TimeLeftStringForFreeGift;
		// An empty timer string is shown as zeros.
		if (timeLeft.Length == 0) timeLeft = "00:00:00";
		freeGiftTimeLeftLabel.text = timeLeft;
	}

	private void updateStat(Notification notification = null) {
		DMPlayer player = DMPlayer.Instance;
		if (player == null) return;

		// Worked example: MaxStage 3 gives hpRatio 8 and atkRatio 4, shown as the base value plus
		// that stage bonus.
		int stage = DMGameManager.Instance.MaxStage;
		float hpRatio = 4f * (stage - 1);
		float atkRatio = 2f * (stage - 1);

		float hp = player.MaxHP - hpRatio;
		float atk = player.Attack - atkRatio;
		// CriticalRatio 0.5 gives 1 + 0.5*200/100 = 2, which scales both attack and its stage
		// bonus.
		float cri = 1f + ((float)player.CriticalRatio * 200f / 100f);
		float def = player.Defense;
		atk *= cri;
		atkRatio *= cri;			

		hpLabel.text = hp.ToString("N0") + "+" + hpRatio.ToString("N0");
		attackLabel.text = atk.ToString("N0") + "+" + atkRatio.ToString("N0");
		defenseLabel.text = def.ToString("N0");
	}
}

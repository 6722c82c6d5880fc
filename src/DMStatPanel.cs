/*
 * Shows the hero's stats, each split into a base part and a stage-bonus part, plus a free-gift
 * countdown. Stats are recomputed on enable and on each stage-change notification. The countdown
 * and its caption are rewritten every frame from DMTimer and the localized caption.
 */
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
		// The {0} placeholder in the localized text is filled with nothing, so only the caption is
		// shown.
		freeGiftInLabel.text = string.Format(freeGiftIn, string.Empty);

		string timeLeft = DMTimer.Instance.TimeLeftStringForFreeGift;
		// An empty remaining-time string is displayed as all zeros.
		if (timeLeft.Length == 0) timeLeft = "00:00:00";
		freeGiftTimeLeftLabel.text = timeLeft;
	}

	private void updateStat(Notification notification = null) {
		DMPlayer player = DMPlayer.Instance;
		// With no player, the labels keep whatever text they had.
		if (player == null) return;

		// Worked example: MaxStage 3 gives hpStageBonus 8 and atkStageBonus 4, shown as the base
		// value plus that stage bonus.
		int stage = DMGameManager.Instance.MaxStage;
		// MaxStage 1 gives a zero bonus, so the whole value shows as base.
		float hpStageBonus = DMPlayer.AdditionalHPPerStage * (stage - 1);
		float atkStageBonus = DMPlayer.AdditionalAttackPerStage * (stage - 1);

		// The stage bonus is subtracted here so that base plus bonus adds back up to the player's
		// full value.
		float hp = player.MaxHP - hpStageBonus;
		float atk = player.Attack - atkStageBonus;
		// CriticalRatio 0.5 gives 1 + 0.5*200/100 = 2, which scales both attack and its stage
		// bonus.
		float cri = 1f + (player.CriticalRatio * DMPlayer.CriticalDamage / 100f);
		float def = player.Defense;
		atk *= cri;
		atkStageBonus *= cri;			

		hpLabel.text = hp.ToString("N0") + "+" + hpStageBonus.ToString("N0");
		attackLabel.text = atk.ToString("N0") + "+" + atkStageBonus.ToString("N0");
		// Defense has no stage-bonus part.
		defenseLabel.text = def.ToString("N0");
	}
}

/*
 * Shows the current stage number and turns stage-button presses into stage changes. While enabled,
 * it passes each button's amount to DMGameManager.ChangeStage and plays a click, and it re-reads
 * the label on every stage-change notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMStagePanel : MonoBehaviour {
	public DMStageButton[] buttons;
	public Text stageLabel;

	void OnEnable() {
		// Called directly so the label is correct before any stage-change notification arrives.
		refresh(null);
		NotificationCenter.defaultCenter.RegisterObserver("DMStageButtonDidFireNotification", changeStage);
		NotificationCenter.defaultCenter.RegisterObserver("StageDidChangeNotification", refresh);
	}

	void OnDisable() {
		NotificationCenter.defaultCenter.RemoveObserver("DMStageButtonDidFireNotification", changeStage);
		NotificationCenter.defaultCenter.RemoveObserver("StageDidChangeNotification", refresh);
	}

	public void Reset() {
		foreach (DMStageButton button in buttons) {
			button.Reset();
		}
	}

	private void changeStage(Notification notification) {
		if (notification != null) {
			// The sender must be a DMStageButton. Otherwise button is null and reading amount
			// throws.
			DMStageButton button = notification.sender as DMStageButton;
			DMGameManager.Instance.ChangeStage(button.amount);
			DMSoundManager.PlayEffect("Audio/click");
		}
	}

	private void refresh(Notification notification) {
		stageLabel.text = DMGameManager.Instance.Stage.ToString();
	}
	
}

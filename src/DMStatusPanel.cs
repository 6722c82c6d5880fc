/*
 * Keeps the in-game HUD current. The stage label updates on enable and on stage changes. The HP
 * bar updates on HP-change notifications and, while the stage is playing, every frame together
 * with the combo bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMStatusPanel : MonoBehaviour {
	public Text stageLabel;
	public Image hpBar;
	public Image comboPointBar;

	void OnEnable() {
		updateStage(null);
		NotificationCenter.defaultCenter.RegisterObserver("StageDidChangeNotification", updateStage);
		NotificationCenter.defaultCenter.RegisterObserver("DMPlayerDidChangeHPNotification", updateHP);
	}

	void OnDisable() {
		NotificationCenter.defaultCenter.RemoveObserver("StageDidChangeNotification", updateStage);
		NotificationCenter.defaultCenter.RemoveObserver("DMPlayerDidChangeHPNotification", updateHP);
	}

	private void updateStage(Notification notification) {
		stageLabel.text = DMGameManager.Instance.Stage.ToString();
	}

	private void updateHP(Notification notification = null) {
		DMPlayer player = DMPlayer.Instance;
		// Skips the division when MaxHP is zero or below, so the bar keeps its previous fill.
		if (player.MaxHP > 0f) {
			hpBar.fillAmount = player.HP / player.MaxHP;
		}
	}

	public void Reset() {
		hpBar.fillAmount = 1f;
		// Reset sets the HP bar to full and re-reads the combo value, without waiting for a
		// playing frame.
		updateComboPointBar();
	}

	void Update() {
		if ( ! DMStage.Instance.IsPlaying) return;
		var stage = DMStage.Instance;
		if (stage) {
			updateComboPointBar();
		}
		updateHP();
	}

	void updateComboPointBar() {
		var mngr = DMGameManager.Instance;
		comboPointBar.fillAmount = mngr.Combo / DMGameManager.MaxComboValue;
	}
}

/*
 * Each frame writes the stage's end-condition progress into a label, clearing it when the stage is
 * not playing or the boss has been met.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMEndingConditionPanel : MonoBehaviour {
    public Text endingConditionLabel;

    void Update () {
        string text = string.Empty;
        DMStage stage = DMStage.Instance;

        if (stage.IsPlaying && !stage.HasEncounteredBoss) {
            // Kill stages show remaining kills, using the singular key for 0 or 1. Distance stages
            // show a percentage capped at 100, e.g. 250 of 1000 gives 25%.
            if (stage.Is100Kill) {
                int killCount = Mathf.Max(stage.KillCount, 0);
                string labelKey = killCount > 1 ? "Label.KillsLeft" : "Label.KillLeft";
                text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(labelKey), killCount);
                endingConditionLabel.resizeTextMaxSize = 32;
            }
            else {
                float clearDistance = DMStage.Instance.ClearDistance;
                if (clearDistance > 0f) {
                    float percent = Mathf.Min(DMAccelerator.Distance / clearDistance, 1.0f);
                    text = (percent * 100).ToString("N0") + "%";
                    endingConditionLabel.resizeTextMaxSize = 40;
                }
            }
        }

        endingConditionLabel.text = text;
    }
}

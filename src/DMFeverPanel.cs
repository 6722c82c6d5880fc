/*
 * Each frame enables the fever button and fills the bar from fever points, capped at full. While
 * fever is available, the bar pulses between 0.5 and 1 brightness twice a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMFeverPanel : MonoBehaviour {
    public Button FeverButton;
    public Image FeverBar;

    void Update () {
        FeverButton.interactable = DMStage.Instance.CanFever;
        FeverBar.fillAmount = Mathf.Min(DMStage.Instance.FeverPoint / DMStage.Instance.FeverPointNext, 1.0f);
        if (DMStage.Instance.CanFever) {
            var intense = Mathf.Sin(Time.time * 2 * 2 * Mathf.PI) / 4 + 0.75f;
            FeverBar.color = new Color(intense, intense, intense);
        }
        else {
            FeverBar.color = Color.white;
        }
    }

    public void PressedFeverButton () {
        DMStage.Instance.Fever(false);
    }
}

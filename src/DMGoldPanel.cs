/*
 * Shows the current gold, filled on enable and rewritten on each gold-changed notification until
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMGoldPanel : MonoBehaviour {
    public Text goldLabel;

    void OnEnable () {
        // Called directly with no notification, since refresh ignores its argument.
        refresh(null);
        NotificationCenter.defaultCenter.RegisterObserver("GoldDidChangedNotification", refresh);
    }

    void OnDisable () {
        NotificationCenter.defaultCenter.RemoveObserver("GoldDidChangedNotification", refresh);
    }

    void refresh (Notification notification) {
        goldLabel.text = DMGameManager.Instance.Gold.ToString("N0");
    }
}

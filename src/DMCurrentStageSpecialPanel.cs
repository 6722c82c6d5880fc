/*
 * Each frame shows just the image whose object name equals the current stage special; with no
 * match, all are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMCurrentStageSpecialPanel : MonoBehaviour {
    public Image[] All;

    void Update () {
        var current = DMStage.CurrentStageSpecial;
        foreach (Image image in All) {
            GameObject node = image.gameObject;
            if (node.name.Equals(current)) {
                node.SetActive(true);
            }
            else {
                node.SetActive(false);
            }
        }
    }
}

/*
 * Drives a filled Image from Value, also in edit mode. It tints from green at 1 through yellow at
 * 0.5 to red at 0, recomputing only when the fill changes.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DMBar : MonoBehaviour {
    public Transform InnerBar;
    public Canvas Canvas;

    [Range(0f, 1f)]
    public float Value;

    Image currentImage;

    void Awake () {
        currentImage = InnerBar.GetComponent<Image>();
    }

    void Start () {
        Canvas.enabled = true;
    }

    void Update () {
        if (currentImage.fillAmount != Value) {
            currentImage.fillAmount = Value;
            var red = Mathf.Min(1f, -2 * Value + 2);
            var green = Mathf.Min(2 * Value, 1f);
            var blue = 0f;
            currentImage.color = new Color(red, green, blue);
        }
    }
}

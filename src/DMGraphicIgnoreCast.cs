/*
 * Rejects every raycast, so its graphic never catches pointer input.
 */
using UnityEngine;

public class DMGraphicIgnoreCast : MonoBehaviour, ICanvasRaycastFilter {
    public bool IsRaycastLocationValid (Vector2 screenPoint, Camera eventCamera) {
        return false;
    }
}

/*
 * Repeats a fire notification while pressed, faster the longer it is held. Up to 2 s it fires
 * every 0.5 s, then every 0.25 s, and from 4 s every 0.05 s, bounded by how often fixed steps run.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DMStageButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public const string DMStageButtonDidFireNotification = "DMStageButtonDidFireNotification";
    public int amount;
    public float initialInterval = 0.5f;
    public float fasterInterval = 0.25f;
    public float fastestInterval = 0.05f;
    public float fasterTime = 2f;
    public float fastestTime = 4f;

    /// <summary>
    /// 0 means not pressed; FixedUpdate fires only while this is positive.
    /// </summary>
    float pressedTime;
    float lastChanged;

    void FixedUpdate () {
        var interval = currentInterval();
        var time = Time.time;
        if (pressedTime > 0f && interval > 0f && time >= lastChanged + interval) {
            lastChanged = time;
            Fire();
        }
    }

    public void Reset () {
        pressedTime = 0f;
        // With lastChanged back at 0, the first fire after a press does not wait a full interval.
        lastChanged = 0f;
    }

    public void Fire () {
        NotificationCenter.defaultCenter.PostNotification(this, DMStageButtonDidFireNotification, null);
    }

    public void OnPointerDown (PointerEventData eventData) {
        pressedTime = Time.time;
    }

    public void OnPointerUp (PointerEventData eventData) {
        Reset();
    }

    float currentInterval () {
        float interval = 0f;
        var duration = Time.time - pressedTime;
        if (duration >= fastestTime) {
            interval = fastestInterval;
        }
        else if (duration > fasterTime) {
            interval = fasterInterval;
        }
        else if (duration > 0f) {
            interval = initialInterval;
        }
        return interval;
    }
}

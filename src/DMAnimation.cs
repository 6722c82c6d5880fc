/*
 * Static helpers that animate cameras and UI: toggling grayscale and bloom, blurring, scaling,
 * fading, moving and enabling elements. Each timed animation is a coroutine started on the owner
 * passed in, so it stops if that owner's GameObject is deactivated or destroyed. Each one sets the
 * exact target once time runs out. Blur, fade and MoveToY use unscaled time and keep running while
 * the time scale is zero.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class DMAnimation : MonoBehaviour {
    /// <summary>
    /// Blur size for a normalized target of 1; BlurTo targets are fractions of it.
    /// </summary>
    public const float MaxStageBlurSize = 5.0f;

    public static void GrayscaleTo (Camera camera, bool isOn) {
        var grayscale = camera.GetComponent<Grayscale>();
        if (grayscale) {
            grayscale.enabled = isOn;
        }
        var bloom = camera.GetComponent<BloomOptimized>();
        if (bloom) {
            bloom.enabled = isOn;
        }
    }

    public static void BlurTo (Camera camera, float toValue, float duration, MonoBehaviour owner) {
        owner.StartCoroutine(routineBlurTo(camera, toValue, duration));
    }

    static IEnumerator routineBlurTo (Camera camera, float toValue, float duration) {
        var blur = camera.GetComponent<BlurOptimized>();
        if (!blur) {
            blur = camera.gameObject.AddComponent<BlurOptimized>();
        }
        toValue *= MaxStageBlurSize;

        var fromValue = blur.blurSize;
        // Duration is scaled by the share of the full range left to cover. With duration 1, going
        // from 5 to 0 takes 1 s and from 2.5 to 0 takes 0.5 s. A zero-length run skips the loop.
        duration *= Mathf.Abs(fromValue - toValue) / MaxStageBlurSize;
        var startTime = Time.unscaledTime;
        var endTime = startTime + duration;

        blur.enabled = true;
        while (Time.unscaledTime < endTime) {
            var progress = Mathf.InverseLerp(startTime, endTime, Time.unscaledTime);
            blur.blurSize = Mathf.Lerp(fromValue, toValue, progress);
            yield return null;
        }
        blur.blurSize = toValue;
        // Reaching zero also disables the blur component.
        if (toValue == 0) {
            blur.enabled = false;
        }
    }

    public static void ScaleTo (GameObject _object, float scale, float duration) {
        iTween.ScaleTo(_object, Vector3.one * scale, duration);
    }

    public static void FadeTo (RectTransform rectTransform, float toValue, float duration, MonoBehaviour owner = null) {
        var canvasGroup = rectTransform.GetComponent<CanvasGroup>();
        if (!canvasGroup) {
            canvasGroup = rectTransform.gameObject.AddComponent<CanvasGroup>();
        }

        FadeTo(canvasGroup, toValue, duration, owner);
    }

    public static void FadeTo (CanvasGroup canvasGroup, float toValue, float duration, MonoBehaviour owner) {
        owner.StartCoroutine(routineFadeTo(canvasGroup, toValue, duration));
    }

    static IEnumerator routineFadeTo (CanvasGroup canvasGroup, float toValue, float duration) {
        // Fading to full opacity activates the object first. Any other target, not just 0,
        // deactivates it at the end.
        if (toValue == 1) {
            canvasGroup.gameObject.SetActive(true);
        }

        var fromValue = canvasGroup.alpha;
        // Same scaling as the blur: from alpha 0.5 to 1 with duration 1 takes 0.5 s.
        duration *= Mathf.Abs(fromValue - toValue);
        var startTime = Time.unscaledTime;
        var endTime = startTime + duration;

        while (Time.unscaledTime < endTime) {
            var progress = Mathf.InverseLerp(startTime, endTime, Time.unscaledTime);
            canvasGroup.alpha = Mathf.Lerp(fromValue, toValue, progress);
            yield return null;
        }
        canvasGroup.alpha = toValue;
        if (toValue != 1) {
            canvasGroup.gameObject.SetActive(false);
        }
    }

    public static void MoveToY (RectTransform rectTransform, float toValue, float duration, MonoBehaviour owner, bool? easeIn = null) {
        float? ease = null;
        if (easeIn != null) {
            // The flag picks an exponent for progress. At 0.2 the move is fast early: halfway in
            // time is about 87% of the way. At 5 it is slow early: halfway is about 3%. Null keeps
            // it linear.
            ease = (bool)easeIn == true ? 0.2f : 5.0f;
        }
        // Only y changes; x is taken from the current anchored position.
        owner.StartCoroutine(routineMoveToY(rectTransform, new Vector2(rectTransform.anchoredPosition.x, toValue), duration, ease));
    }

    static IEnumerator routineMoveToY (RectTransform rectTransform, Vector2 toValue, float duration, float? ease = null) {
        var fromValue = rectTransform.anchoredPosition;
        var startTime = Time.unscaledTime;
        var endTime = startTime + duration;
        while (Time.unscaledTime < endTime) {
            var progress = Mathf.InverseLerp(startTime, endTime, Time.unscaledTime);
            if (ease != null) {
                progress = Mathf.Pow(progress, (float)ease);
            }
            rectTransform.anchoredPosition = Vector2.Lerp(fromValue, toValue, progress);
            yield return null;
        }
        rectTransform.anchoredPosition = toValue;
    }

    public static void MoveToX (Transform transform, float toValue, float duration, MonoBehaviour owner) {
        owner.StartCoroutine(routineMoveToX(transform, toValue, duration));
    }

    static IEnumerator routineMoveToX (Transform transform, float toValue, float duration) {
        // Uses scaled Time.time and world position, unlike the UI helpers.
        var startTime = Time.time;
        var endTime = startTime + duration;

        var fromPosition = transform.position;
        var toPosition = transform.position;
        toPosition.x = toValue;

        while (Time.time < endTime) {
            var progress = Mathf.InverseLerp(startTime, endTime, Time.time);
            transform.position = Vector3.Lerp(fromPosition, toPosition, progress);
            yield return null;
        }

        transform.position = toPosition;
    }

    public static void EnableTo (RectTransform rectTransform, bool enabled) {
        var canvasGroup = rectTransform.GetComponent<CanvasGroup>();
        // A CanvasGroup takes priority and also stops clicks reaching its children. Otherwise only
        // a Button is toggled, and with neither, nothing changes.
        if (canvasGroup) {
            canvasGroup.interactable = enabled;
            canvasGroup.blocksRaycasts = enabled;
        }
        else {
            var button = rectTransform.GetComponent<UnityEngine.UI.Button>();
            if (button) {
                button.interactable = enabled;
            }
        }
    }
}

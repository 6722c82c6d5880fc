// Stand-in for the iTween tweening library: ScaleTo tweens a game object's localScale over time.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float startTime, duration;

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        foreach (iTween running in target.GetComponents<iTween>()) Destroy(running);
        if (time <= 0f)
        {
            target.transform.localScale = scale;
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.to = scale;
        tween.startTime = Time.time;
        tween.duration = time;
    }

    void Update()
    {
        float progress = Mathf.Clamp01((Time.time - startTime) / duration);
        // The scale moves linearly here, unlike iTween, whose default ease type is an ease-out
        // curve.
        transform.localScale = Vector3.Lerp(from, to, progress);
        if (progress >= 1f) Destroy(this);
    }
}

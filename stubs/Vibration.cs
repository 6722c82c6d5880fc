// Stand-in for the Vibration shake script: shakes its transform for a while, then puts it back.
using UnityEngine;

public class Vibration : MonoBehaviour
{
    Vector3 origin, amount;
    float speed, startTime, endTime, decay;
    bool shaking;

    public void StartShaking(Vector3 shakeAmount, Quaternion rotationAmount, float speed, float duration, float decay)
    {
        if (!shaking) origin = transform.localPosition;
        shaking = true;
        amount = shakeAmount;
        this.speed = speed;
        this.decay = decay;
        startTime = Time.time;
        endTime = startTime + duration;
    }

    void Update()
    {
        if (!shaking) return;
        if (Time.time >= endTime)
        {
            shaking = false;
            transform.localPosition = origin;
            return;
        }
        float progress = (Time.time - startTime) / (endTime - startTime);
        transform.localPosition = origin + amount * Mathf.Sin((Time.time - startTime) * speed) * Mathf.Pow(1f - progress, decay);
    }
}

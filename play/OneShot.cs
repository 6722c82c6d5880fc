// The part a one-shot prefab plays in the game: the object hides itself once its clip has played,
// each time it is shown again, so its pool can hand it out anew.
using UnityEngine;

class OneShot : MonoBehaviour
{
    public float Length = 1f;
    float shownAt;

    void OnEnable() { shownAt = Time.time; }

    void Update()
    {
        if (Time.time - shownAt >= Length) gameObject.SetActive(false);
    }
}

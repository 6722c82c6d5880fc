// Stand-in for the SoundManager audio plugin: pooled AudioSources that go back to the pool when
// their clip ends.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    protected internal static List<PooledSound> pool = new List<PooledSound>();
    static GameObject poolObject;

    protected static GameObject poolGameObject
    {
        get { return poolObject ? poolObject : poolObject = new GameObject("Sound Pool"); }
    }
}

public class PooledSound : MonoBehaviour
{
    public static PooledSound Create()
    {
        GameObject go = new GameObject("Pooled Sound");
        go.AddComponent<AudioSource>();
        return go.AddComponent<PooledSound>();
    }

    public void Play(AudioClip clip, Vector3 position)
    {
        transform.position = position;
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }

    void Update()
    {
        if (GetComponent<AudioSource>().isPlaying) return;
        gameObject.SetActive(false);
        SoundManager.pool.Add(this);
    }
}

/*
 * Maps two saved volume indexes to fixed levels for sound effects and background music. Effects
 * play through pooled sounds reused from the inherited pool. Music plays through a single looping
 * AudioSource added to the inherited pool GameObject. The music index setter applies the new
 * volume at once, while effect volume takes effect at the next PlayEffect.
 */
using UnityEngine;

public class DMSoundManager : SoundManager {
    public const int DefaultVolumeIndex = 2;
    public const int MaxVolumeIndex = 3;
    public const int MinVolumeIndex = 0;

    public const string EffectVolumeKey = "EffectVolumeKey";
    public const string MusicVolumeKey = "MusicVolumeKey";

    /// <summary>
    /// Both indexes are filled by LoadData, which DMGameManager.LoadData calls. Each setter saves
    /// both indexes.
    /// </summary>
    static int _effectVolumeIndex = 0;
    static int _musicVolumeIndex = 0;

    public static void LoadData()
    {
        _effectVolumeIndex = DMSave.LoadInt(EffectVolumeKey, DefaultVolumeIndex);
        _musicVolumeIndex = DMSave.LoadInt(MusicVolumeKey, DefaultVolumeIndex);
        ApplyMusicVolume();
    }

    public static void SaveData()
    {
        DMSave.SaveInt(EffectVolumeKey, EffectVolumeIndex);
        DMSave.SaveInt(MusicVolumeKey, MusicVolumeIndex);
    }

    public static int EffectVolumeIndex
    {
        set
        {
            _effectVolumeIndex = value;
            SaveData();
        }
        get { return _effectVolumeIndex; }
    }

    public static float EffectVolume
    {
        get
        {
            float volume = 0;
            // Index 0 or any value outside 1–3 gives silence. Music is louder than effects at each
            // index, for example 0.6 versus 0.4 at the default index 2.
            switch (EffectVolumeIndex)
            {
                case 1 : volume = 0.2f; break;
                case 2 : volume = 0.4f; break;
                case 3 : volume = 0.6f; break;
            }
            return volume;
        }
    }

    public static int MusicVolumeIndex
    {
        set
        {
            _musicVolumeIndex = value;
            SaveData();
            ApplyMusicVolume();

        }
        get { return _musicVolumeIndex; }
    }

    public static float MusicVolume
    {
        get
        {
            float volume = 0;
            switch (MusicVolumeIndex)
            {
                case 1 : volume = 0.4f; break;
                case 2 : volume = 0.6f; break;
                case 3 : volume = 0.8f; break;
            }
            return volume;
        }
    }

    public static void ApplyMusicVolume()
    {
        sharedAudioSource.volume = MusicVolume;
    }

    public static void PlayEffect(string path, float? volume = null)
    {
        // A path that does not load as an AudioClip plays nothing.
        AudioClip clip = Resources.Load(path) as AudioClip;
        if (clip)
        {
			PooledSound pooledSound = null;
			// The first pooled sound is reused when available; otherwise a new one is created
			// under the pool GameObject.
			if (pool.Count > 0) {
				pooledSound = pool [0];
				pool.Remove(pooledSound);
			} else {
				pooledSound = PooledSound.Create();
				pooledSound.transform.parent = poolGameObject.transform;
			}

			AudioSource source = pooledSound.GetComponent<AudioSource>();
			if(source)
			{
				if(volume == null)
				{
					source.volume = EffectVolume;
				}
				else
				{
					source.volume = (float)volume;
				}
				source.gameObject.SetActive(true); 
			}

            // Effects are positioned at the main camera.
            pooledSound.Play(clip, Camera.main.transform.position);
        }
    }

	static AudioSource sharedAudioSource
	{
		get
		{
			GameObject bgmObject = poolGameObject;
			AudioSource source = bgmObject.GetComponent<AudioSource>();
			// The music source is created on first use and set to loop. Later calls return the
			// same component.
			if (source == null)
			{
				source = bgmObject.AddComponent<AudioSource>();
				source.loop = true;
			}
			return source;
		}
	}

	public static void PlayMusicForCurrentStage()
	{
		int stage = DMGameManager.Instance.Stage;
		string music = DMTableManager.Instance.StageTable.ValueForKey(stage, "bg_music");
		string path = "Audio/" + music;
		PlayMusic(path);
	}

	public static void PlayMusic(string path)
	{
		AudioSource source = sharedAudioSource;
		AudioClip currentClip = source.clip;

		AudioClip clip = Resources.Load(path) as AudioClip;
		if (clip)
		{
			// Clips are compared by name, so requesting the track already loaded leaves it playing
			// instead of restarting it.
			if (currentClip == null || currentClip.name != clip.name)
			{
				source.Stop();
				source.clip = clip;
				source.volume = MusicVolume;
				source.enabled = true;
				source.Play();
			}
		}
	}

	public static void PauseBackgroundMusic()
	{
		sharedAudioSource.Pause();
	}

	public static void StopBackgroundMusic()
	{
		// Disabling stops playback; Resume re-enables it without reassigning the clip, and
		// PlayMusic re-enables it for a new clip.
		sharedAudioSource.enabled = false;
	}

	public static void ResumeBackgroundMusic()
	{
		AudioSource source = sharedAudioSource;
		// Re-enabling comes before UnPause, so music resumes after either StopBackgroundMusic or
		// PauseBackgroundMusic.
		source.enabled = true;
		source.UnPause();
	}
}

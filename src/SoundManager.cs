using UnityEngine;

/// <summary>
/// Plays the music and the sound effects. Single instance that survives scene loads. Muting
/// follows PlayerPrefsManager.disableMusic / disableSound (the music setter mutes at once).
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource efxSource;

    public static SoundManager instance;

    void Awake()
    {
        //keep it as singleton
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        if (musicSource == null) musicSource = gameObject.AddComponent<AudioSource>();
        if (efxSource == null) efxSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// The music plays even when disabled, muted, so turning it on later is heard at once.
    /// </summary>
    public void PlayMusic(AudioClip clip, bool loop)
    {
        musicSource.clip = clip;
        musicSource.loop = loop;
        musicSource.mute = PlayerPrefsManager.disableMusic;
        musicSource.Play();
    }

    public void PlaySingle(AudioClip clip)
    {
        if (PlayerPrefsManager.disableSound) return;
        efxSource.PlayOneShot(clip);
    }
}

using UnityEngine;

/// <summary>
/// Plays the game's sounds while sound is on, and keeps that setting in PlayerPrefs. It lives
/// across scene loads.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public enum ClipNames
    {
        click,
        estrella,
        ladrido,
        silbido,
        compra,
        disabled,
    }

    // Indexed by ClipNames.
    public AudioClip[] clips;
    public AudioClip currentClip;
    public bool enabledSound = true;
    public MusicManager music;

    private AudioSource audioSource;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        audioSource = GetComponent<AudioSource>();
        enabledSound = PlayerPrefs.GetInt("Sound", 1) == 1;
    }

    public void PlaySound(ClipNames clip)
    {
        if (enabledSound)
        {
            currentClip = clips[(int)clip];
            audioSource.PlayOneShot(currentClip);
        }
    }

    public void EnableSound(bool enable)
    {
        enabledSound = enable;
        PlayerPrefs.SetInt("Sound", enable ? 1 : 0);
    }

    public bool IsEnabledSound()
    {
        return enabledSound;
    }
}

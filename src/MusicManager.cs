/*
 * Keeps the AudioSource it finds on its own object in Awake, and each Play method loads one of the
 * three tracks into that source and plays it on a loop.
 */
using UnityEngine;

/// <summary>
/// Plays the music of each screen in a loop.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public AudioClip gamePlayBSO;
    public AudioClip winBSO;
    public AudioClip loseBSO;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayGamePlayBSO()
    {
        PlayLoop(gamePlayBSO);
    }

    public void PlayWinBSO()
    {
        PlayLoop(winBSO);
    }

    public void PlayLoseBSO()
    {
        PlayLoop(loseBSO);
    }

    void PlayLoop(AudioClip track)
    {
        // Setting the clip and calling Play starts the track over, even when that track is already
        // playing.
        audioSource.clip = track;
        audioSource.loop = true;
        audioSource.Play();
    }
}

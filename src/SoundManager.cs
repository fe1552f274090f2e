using UnityEngine;

/// <summary>
/// Plays the background music in a loop, muted while the music setting is off.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public void PlayBackgroundMusic(AudioSource musicSource)
    {
        musicSource.loop = true;
        musicSource.mute = !SoundController.instance.GetMusicEnabled();
        musicSource.Play();
    }
}

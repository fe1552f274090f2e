using Misc;
using Misc.Singletons;
using UnityEngine;

/// <summary>
/// Music and effects on or off: saved, loaded, and applied by muting EffectController's sources.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController instance;

    private bool musicEnabled;
    private bool fxEnabled;

    private void Awake()
    {
        instance = this;
        musicEnabled = PersistentSingleton<SaveManager>.Instance.LoadMusic();
        fxEnabled = PersistentSingleton<SaveManager>.Instance.LoadFX();
    }

    private void Start()
    {
        ApplySettings();
    }

    public void ToggleMusicVolume()
    {
        musicEnabled = !musicEnabled;
        PersistentSingleton<SaveManager>.Instance.SaveMusic(musicEnabled);
        ApplySettings();
    }

    public void ToggleFXVolume()
    {
        fxEnabled = !fxEnabled;
        PersistentSingleton<SaveManager>.Instance.SaveFX(fxEnabled);
        ApplySettings();
    }

    public bool GetMusicEnabled()
    {
        return musicEnabled;
    }

    public bool GetFXEnabled()
    {
        return fxEnabled;
    }

    /// <summary>
    /// Mutes the music for a moment, or restores it if the setting is on; nothing is saved.
    /// </summary>
    public void TurnOnOffMusic(bool isOn)
    {
        PersistentSingleton<EffectController>.Instance.musicSource.mute = !(isOn && musicEnabled);
    }

    private void ApplySettings()
    {
        EffectController effects = PersistentSingleton<EffectController>.Instance;
        effects.musicSource.mute = !musicEnabled;
        effects.uiFXSource.mute = !fxEnabled;
        effects.gameFXSource.mute = !fxEnabled;
        effects.newMonkeySource.mute = !fxEnabled;
    }
}

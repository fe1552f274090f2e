using Misc;
using Misc.Singletons;
using UnityEngine;

/// <summary>
/// Plays every sound in the game on four AudioSources: UI effects, game effects, music, and one for
/// new-monkey particles and loot boxes.
/// </summary>
public class EffectController : PersistentSingleton<EffectController>{

    public SoundManager soundManager;
    public AudioSource uiFXSource;
    public AudioSource gameFXSource;
    public AudioSource musicSource; 
    public AudioSource newMonkeySource;
    public AudioClip backgroundMusic;
    public AudioClip appearMonkey;
    public AudioClip buyMonkey;
    public AudioClip buyPowerUp;
    public AudioClip storeProhibed;
    public AudioClip closeWindow;
    public AudioClip openSpaceWindow;
    public AudioClip closeSpaceWindow;
    public AudioClip enterButton;
    public AudioClip closeUiButton;
    public AudioClip newMonkey;
    public AudioClip swiperoom;
    public AudioClip combineMonkey;
    public AudioClip monkeyTap1;
    public AudioClip monkeyTap2;
    public AudioClip monkeyTap3;
    public AudioClip monkeyTap4;
    public AudioClip monkeyTap5;
    public AudioClip monkeyTap6;
    public AudioClip rocketFlyUp;
    public AudioClip rocketFlyDown;
    public AudioClip newMonkeyParticle;
    public AudioClip lootBox;




    /// <summary>
    /// ClearUIFXAudioSource clears the current uiFXSource so it is free to play a new sound effect
    /// </summary>
    void ClearUIFXAudioSource() {
        uiFXSource.clip = null;
    }
    /// <summary>
    /// ClearGameFXAudioSource clears the current gameFXSource so it is free to play a new sound effect
    /// </summary>
    void ClearGameFXAudioSource()
    {
        gameFXSource.clip = null;
    }
    /// <summary>
    /// ClearMusicAudioSource clears the current gameFXSource clip
    /// </summary>
    void ClearMusicAudioSource() {

        gameFXSource.clip = null;
    }
    /// <summary>
    /// playBGM plays the background music on the music source
    /// </summary>
    public void playBGM()
    {
        // SoundManager gets the music source itself, so the clip set in initializeData must be
        // assigned before this call.
        soundManager.PlayBackgroundMusic(musicSource);
    }
    /// <summary>
    /// playAppearMonkeyFX handles the sound effects of the appear monkey animation
    /// </summary>
    public void playAppearMonkeyFX() {
        // Game effects share a single source, so a new effect cuts off the one already playing.
        ClearGameFXAudioSource();
        gameFXSource.clip = appearMonkey;
        gameFXSource.Play();
    }
    /// <summary>
    /// PlayCombineMonkeyFX plays the combineMonkey sound effect when merging monkeys
    /// </summary>
    public void PlayCombineMonkeyFX() {
        ClearGameFXAudioSource();
        gameFXSource.clip = combineMonkey;
        gameFXSource.Play();
    }
    /// <summary>
    /// PlayRocketUpUI plays the rocketFlyUp sound effect when opening the flying monkeys pop up
    /// </summary>
    public void PlayRocketUpUI() {
        // UI sounds use their own source so they never cut off game sounds.
        ClearUIFXAudioSource();
        uiFXSource.clip=rocketFlyUp;
        uiFXSource.Play();
    }
    /// <summary>
    /// PlayRocketDownUI plays the rocketFlyDown sound effect when closing the flying monkeys pop up
    /// </summary>
    public void PlayRocketDownUI() {
        ClearUIFXAudioSource();
        uiFXSource.clip = rocketFlyDown;
        uiFXSource.Play();
    }
    /// <summary>
    /// PlayMonkeyTap plays a random sound from a set of 6 sounds when the player taps a monkey in the scene
    /// </summary>
    public void PlayMonkeyTap() {
        ClearGameFXAudioSource();
        // Random.Range with int arguments excludes the upper bound, so it returns 1 to 6, one
        // value for each tap clip.
        switch (Random.Range(1, 7))
        {
           
            case 1:
                gameFXSource.clip = monkeyTap1;
                break;

            case 2:
                gameFXSource.clip = monkeyTap2;
                break;
                           
            case 3:
                gameFXSource.clip = monkeyTap3;
                break;
                          
            case 4:
                gameFXSource.clip = monkeyTap4;
                break; 

            case 5:
                gameFXSource.clip = monkeyTap5;
                break;

            case 6:
                gameFXSource.clip = monkeyTap6;
                break;

            // Unreachable with the range above; it only keeps the clip set if that range is ever
            // widened.
            default:
                gameFXSource.clip = monkeyTap1;
                break;
        }
        gameFXSource.Play();
    }
    /// <summary>
    /// playBuyMonkey handles the sound effects of the buyMonkey animation
    /// </summary>
    public void playBuyMonkey()
    {
        ClearUIFXAudioSource();
        uiFXSource.clip = buyMonkey;
        uiFXSource.Play();
    }
    /// <summary>
    /// playBuyPowerUp handles the sound effects of the buyPowerUp animation
    /// </summary>
    public void playBuyPowerUp() {
        ClearUIFXAudioSource();
        uiFXSource.clip = buyPowerUp;
        uiFXSource.Play();
    }
    /// <summary>
    /// playProhibedStore handles the sound effects of the storeProhibed animation
    /// </summary>
    public void playProhibedStore() {
        ClearUIFXAudioSource();
        uiFXSource.clip = storeProhibed;
        uiFXSource.Play();
    }
    /// <summary>
    /// playCloseWindow handles the sound effects of the closeWindow animation
    /// </summary>
    public void playCloseWindow() {
        // This is the only UI sound that does not clear the source first; assigning the clip
        // replaces the old one anyway.
        uiFXSource.clip = closeWindow;
        uiFXSource.Play();
    }
    /// <summary>
    /// playOpenSpaceWindow handles the sound effects of the openSpaceWindow animation
    /// </summary>
    public void playOpenSpaceWindow() {
        ClearUIFXAudioSource();
        uiFXSource.clip = openSpaceWindow;
        uiFXSource.Play();
    }
    /// <summary>
    /// playCloseSpaceWindow handles the sound effects of the closeSpaceWindow animation
    /// </summary>
    public void playCloseSpaceWindow() {
        ClearUIFXAudioSource();
        uiFXSource.clip = closeSpaceWindow;
        uiFXSource.Play();
    }
    /// <summary>
    /// playEnterButton handles the sound effects of the enterButton animation
    /// </summary>
    public void playEnterButton() {
        ClearUIFXAudioSource();
        uiFXSource.clip = enterButton;
        uiFXSource.Play();
    }
    /// <summary>
    /// playCloseUIButton handles the sound effects of the closeUIButton animation
    /// </summary>
    public void playCloseUIButton() {
        ClearUIFXAudioSource();
        uiFXSource.clip = closeUiButton;
        uiFXSource.Play();
    }
    /// <summary>
    /// playNewMonkey handles the sound effects of the newMonkey animation
    /// </summary>
    public void playNewMonkey() {
        ClearUIFXAudioSource();
        uiFXSource.clip = newMonkey;
        uiFXSource.Play();
    }
    /// <summary>
    ///  PlaySwipeRoomFX handles the sound effects of the swiperoom animation
    /// </summary>
    public void PlaySwipeRoomFX()
    {
        ClearGameFXAudioSource();
        gameFXSource.clip = swiperoom;
        gameFXSource.Play();
    }
    /// <summary>
    /// PlayNewMonkeyParticle handles the sound effects of the newMonkeyParticle animation
    /// </summary>
    public void PlayNewMonkeyParticle() {
        // Plays the particle sound 2.5 seconds later by calling WaitForSound by name, so renaming
        // that method silently stops this sound.
        Invoke("WaitForSound", 2.5f);
       
    }
    /// <summary>
    /// initializeData starts playing the background music
    /// </summary>
    public void initializeData() {
        musicSource.clip = backgroundMusic;
        playBGM();
    }
    /// <summary>
    /// WaitForSound plays the particle sounds with a little delay
    /// </summary>
    void WaitForSound() {
        newMonkeySource.clip = null;
        newMonkeySource.clip = newMonkeyParticle;
        newMonkeySource.Play();
    }
    /// <summary>
    /// Shares newMonkeySource with the particle sound, so a loot box sound cuts off a pending
    /// particle sound, and the reverse.
    /// </summary>
    public void PlayLootBoxSound() {
        newMonkeySource.clip = null;
        newMonkeySource.clip = lootBox;
        newMonkeySource.Play();
    }
    void Start () {
        initializeData();
	}

}

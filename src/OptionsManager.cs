/*
 * Runs the options panel. The music, effects and language buttons show sprites matching the
 * current SoundController state and saved language index. The login label and restore-purchases
 * button follow the platform login state from GameCentersManager. The login display refreshes each
 * time the panel is enabled and again when the ConnectionSuccess event, subscribed in Start,
 * fires. Button handlers change a setting first and then redraw the matching sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Misc.Singletons;

public class OptionsManager : MonoBehaviour
{

    public Image musicImage, fxImage;
    public Sprite musicOnSprite, musicOffSprite, fxOnSprite, fxOffSprite;
    public Text loginText;
    public Button restorePurchasesButton;
    public Sprite[] languageButtonSprites;
    public Image buttonImage;
    public GameObject content;

    /// <summary>
    /// Assigned in Awake, so other objects can use it from their Start.
    /// </summary>
    public static OptionsManager Instance;

    private void Awake()
    {
        OptionsManager.Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        this.SetMusicButtonImage();
        this.SetFXButtonImage();
        this.SetButtonSprites();

        GameCentersManager.instance.ConnectionSuccess += OnLoginSuccess;
	}

    void OnEnable()
    {
        // Runs on every enable, so reopening the panel picks up a login that happened elsewhere.
        if (GameCentersManager.instance.CheckIfPlayersIsLoggedIn())
        {

            loginText.text = LanguageManager.Instance.GetTextValue("HELLO.Key") + GameCentersManager.instance.PlayerName;
            CheckIfCanRestorePurchases();
        }
        else
        {
            // Logged out: plain label and restore disabled.
            loginText.text = "Login";
            restorePurchasesButton.interactable = false;
        }
    }

    void CheckIfCanRestorePurchases()
    {
        // Restore stays available until the save records that purchases were restored.
        if (!PersistentSingleton<Misc.SaveManager>.Instance.LoadHasRestoredPurchases())
        {
            restorePurchasesButton.interactable = true;
        }
        else
        {
            restorePurchasesButton.interactable = false;
        }
    }

    void OnLoginSuccess()
    {
        loginText.text = LanguageManager.Instance.GetTextValue("HELLO.Key") + GameCentersManager.instance.PlayerName;
        CheckIfCanRestorePurchases();
    }

    public void LoginToGameCenter()
    {
        if (GameCentersManager.instance.CheckIfPlayersIsLoggedIn())
        {
            return;
        }

        GameCentersManager.instance.LogInToPlatform();
    }

    public void RestorePurchases()
    {
        // Does nothing when the player is not logged in.
        if (GameCentersManager.instance.CheckIfPlayersIsLoggedIn())
        {
            GameCentersManager.instance.LoadDiamondsBoughtToCloud();
        }
    }

    public void ToggleMusic()
    {
        SoundController.instance.ToggleMusicVolume();
        SetMusicButtonImage();
    }
    public void ToggleFX()
    {
        SoundController.instance.ToggleFXVolume();
        SetFXButtonImage();
    }

    void SetMusicButtonImage()
    {
        if(SoundController.instance.GetMusicEnabled())
        {
            musicImage.sprite = musicOnSprite;
        }else
        {
            musicImage.sprite = musicOffSprite;
        }
    }

    void SetFXButtonImage()
    {
        if (SoundController.instance.GetFXEnabled())
        {
            fxImage.sprite = fxOnSprite;
        }
        else
        {
            fxImage.sprite = fxOffSprite;
        }
    }

    public void ChangeLanguage()
    {
        // The controller saves the new index before SetButtonSprites reloads it, so the sprite
        // matches the new language.
        LanguageController.instance.ToggleCurrentLanguage();
        this.SetButtonSprites();
    }

    void SetButtonSprites()
    {
        int currentLanguageIndex = PersistentSingleton<Misc.SaveManager>.Instance.LoadLanguageIndex();
        
        // languageButtonSprites needs one sprite per language index.
        buttonImage.sprite = languageButtonSprites[currentLanguageIndex];
    }

    


    public bool isWindowActived
    {
        get
        {
            // activeSelf reads only the content object's own flag, not whether its parents are
            // active.
            return content.activeSelf;
        }

    }
}

/*
 * A pop-up that, when a new monkey order is unlocked, shows that monkey's sprite and name, opens
 * itself and plays the matching sound and particle effects.
 */
using InGame.Monkey;
using Misc;
using Misc.Singletons;
using Save;
using UI.PopUps;
using UnityEngine.UI;

/// <summary>
/// Opens with the monkey of each newly unlocked order; its button closes it.
/// </summary>
public class NewMonkeyPopUp : PopUpBehaviour
{
    public static NewMonkeyPopUp instance;

    public Image monkeyImage;
    public Text monkeyNameText;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        PersistentSingleton<NotificationCenter>.Instance.AddObserver(this, NotificationKeys.NewMonkeyUnlocked.ToString());
    }

    private void NewMonkeyUnlocked(NotificationCenter.Notification aNotification)
    {
        // The order arrives boxed in the notification's data under "monkeyOrder"; the cast needs a
        // boxed int, so a value of any other numeric type throws.
        MonkeySO monkey = MonkeyManager.Instance.GetMonkeyDataByOrder((int)aNotification.data["monkeyOrder"]);
        monkeyImage.sprite = monkey.sprite;
        monkeyNameText.text = monkey.monkeyName;
        Enable();
        EffectController.Instance.playNewMonkey();
        EffectController.Instance.PlayNewMonkeyParticle();
    }
}

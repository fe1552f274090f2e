using UI.PopUps;
using UnityEngine.UI;

/// <summary>
/// Shows the coins The Safe earned while the game was closed; an ad can double them once.
/// </summary>
public class TheSafePopUp : PopUpBehaviour
{
    public static TheSafePopUp instance;

    public Text safeQuantityText;
    public Button duplicateButton;

    private void Awake()
    {
        instance = this;
    }

    public void SetSafeQuantity(decimal quantity)
    {
        safeQuantityText.text = UI_Numbers.ToNumberUI(quantity);
    }

    public override void Enable()
    {
        duplicateButton.interactable = true;
        base.Enable();
    }

    public void BlockDuplicateButton()
    {
        duplicateButton.interactable = false;
    }
}

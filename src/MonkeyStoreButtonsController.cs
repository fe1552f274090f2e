/*
 * Each time the store opens it shows only the buy buttons the player may use. Order 1 always
 * shows, and other orders show only when they are at least two below the highest order reached, so
 * with max order 7, orders 1 to 5 show.
 */
using Misc;
using Misc.Singletons;
using UnityEngine;

public class MonkeyStoreButtonsController : MonoBehaviour
{
    public MonkeyButtonController[] monkeyButtons;
    private void OnEnable()
    {
        int maxMonkeyOrder = SaveManager.Instance.LoadMaxOrderOfMonkey();
        for (int i = 0; i < monkeyButtons.Length; i++)
        {
            if(SaveManager.Instance != null)
            {
                if (monkeyButtons[i].referencedMonkeySO.monkeyOrderToCreate == 1)
                {
                    monkeyButtons[i].gameObject.SetActive(true);
                }
                else if (monkeyButtons[i].referencedMonkeySO.monkeyOrderToCreate <= (maxMonkeyOrder - 2))
                {
                    monkeyButtons[i].gameObject.SetActive(true);
                }
                else
                {
                    monkeyButtons[i].gameObject.SetActive(false);
                }
            }
        }
    }
}

/*
 * Fills the closing screen with a thank-you line and the discovered-monkey total. While the object
 * is active it cycles three localized messages every 1.5 seconds, a 4.5-second loop, and
 * re-enabling restarts the cycle.
 */
using InGame.Monkey;
using Misc.Singletons;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalRoomMessage : MonoBehaviour
{
    public Text arloText;
    public Text monkeysDiscoveredText;

    void OnEnable()
    {
        this.arloText.text = LanguageManager.Instance.GetTextValue("THANKS_FOR_PLAYING.Key");
        // The "#,#" format adds group separators, so 12345 becomes 12,345, and it turns 0 into an
        // empty string.
        this.monkeysDiscoveredText.text = MonkeyManager.Instance.TotalMonkeysDiscovered.ToString("#,#");
        StartCoroutine(ChangeMessageCoroutine());
    }

    IEnumerator ChangeMessageCoroutine()
    {
        while (gameObject.activeInHierarchy)
        {
            arloText.text = LanguageManager.Instance.GetTextValue("FULL_GAME_SOON.Key");
            yield return new WaitForSeconds(1.5f);

            arloText.text = LanguageManager.Instance.GetTextValue("THANKS_FOR_PLAYING.Key");
            yield return new WaitForSeconds(1.5f);

            arloText.text = LanguageManager.Instance.GetTextValue("WORKING_NEW_LEVELS.Key");
            yield return new WaitForSeconds(1.5f);
        }
    }
}

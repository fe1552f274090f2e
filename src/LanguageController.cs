/*
 * Applies the saved language at start and cycles to the next one on request. The saved index
 * selects an entry of LanguageConstants.LanguagesInfoArray, whose code goes to LanguageManager.
 * Each toggle advances, wraps and saves the index, which OptionsManager also reads for its button
 * sprite.
 */
using UnityEngine;
using SmartLocalization;
using Misc.Singletons;
using Save;

public class LanguageController : MonoBehaviour
{
    public static LanguageController instance;

    int _currentLanguageIndex;


    // Use this for initialization
    void Start ()
    {
        instance = this;
        SetLanguage();
	}

    void SetLanguage()
    {
        _currentLanguageIndex = PersistentSingleton<Misc.SaveManager>.Instance.LoadLanguageIndex();

        LanguageManager.Instance.ChangeLanguage(LanguageConstants.LanguagesInfoArray[_currentLanguageIndex].languageCode);
    }

    public void ToggleCurrentLanguage()
    {
        UpdateIndex();
        LanguageManager.Instance.ChangeLanguage(LanguageConstants.LanguagesInfoArray[_currentLanguageIndex].languageCode);
    }

    void UpdateIndex()
    {
        // Wraps after the last entry: with 3 languages, index 2 advances to 3 and resets to 0.
        _currentLanguageIndex++;
        if(_currentLanguageIndex >= LanguageConstants.LanguagesInfoArray.Length)
        {
            _currentLanguageIndex = 0;
        }
        PersistentSingleton<Misc.SaveManager>.Instance.SaveLanguageIndex(_currentLanguageIndex);
    }
}

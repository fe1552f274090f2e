/// <summary>
/// The languages the game offers, in the order of OptionsManager's language button sprites; each
/// has a file in Languages/.
/// </summary>
public static class LanguageConstants
{
    public class LanguageInfo
    {
        public string languageCode;

        public LanguageInfo(string code)
        {
            languageCode = code;
        }
    }

    public static readonly LanguageInfo[] LanguagesInfoArray =
    {
        new LanguageInfo("en"),
        new LanguageInfo("es"),
        new LanguageInfo("fr"),
        new LanguageInfo("de"),
        new LanguageInfo("pt")
    };
}

namespace CustomerApp.Common.Places
{
    /// <summary>
    /// The language of autocomplete results; None leaves it to the service.
    /// </summary>
    public enum GoogleAPILanguage
    {
        None,
        English
    }

    public static class GoogleAPILanguageHelper
    {
        public static string ToAPIString(GoogleAPILanguage language)
        {
            return language == GoogleAPILanguage.English ? "en" : "";
        }
    }
}

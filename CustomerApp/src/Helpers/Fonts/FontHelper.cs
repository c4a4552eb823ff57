/*
 * Reads the named font resources of the current application. Each one must be an
 * OnPlatform<string>, whose value for the running platform is returned; a missing key gives null.
 */
using Xamarin.Forms;

namespace CustomerApp.Helpers.Fonts
{
    /// <summary>
    /// The font families of the app's resources (Styles/AppFontFamilies.xaml), for code.
    /// </summary>
    public static class FontHelper
    {
        public static string AppFontFamily => GetFontFamily("AppFontFamily");

        public static string FontAwesomeSolidFontFamily => GetFontFamily("FontawesomeSolid");

        public static string MaterialCommunityFontFamily => GetFontFamily("MaterialCommunityIcons");

        static string GetFontFamily(string key)
        {
            return Application.Current.Resources.TryGetValue(key, out var value) ? (OnPlatform<string>)value : null;
        }
    }
}

/*
 * Looks up a key in the application-wide resources and returns it as T. An OnPlatform<T> entry is
 * also accepted and converted implicitly to its current-platform value.
 */
using Xamarin.Forms;

namespace CustomerApp
{
    public static class ResourceHelper
    {
        public static T FindResource<T>(string resourceKey)
        {
            if (Application.Current?.Resources != null &&
                Application.Current.Resources.TryGetValue(resourceKey, out var resource))
            {
                if (resource is T t)
                {
                    return t;
                }

                if (resource is OnPlatform<T> onPlatformType)
                {
                    return onPlatformType;
                }
            }

            // A missing key or a mismatched type both yield default(T).
            return default(T);
        }
    }
}

/*
 * Static entry points that forward to handlers on the running App instance, plus one that returns
 * Device.Idiom as text. Each forwarder checks that Application.Current is an App and does nothing
 * otherwise, so calls made before the application exists are ignored. The string arguments pass
 * through unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace CustomerApp.Helpers
{
    [ExcludeFromCodeCoverage]
    public static class BackdoorMethodHelpers
    {
        public static string BackdoorGetDeviceIdiom()
        {
            return Device.Idiom.ToString();
        }
    
        public static void BypassOnboardingBackdoor(string marketObj)
        {
            var Current = Application.Current as App;
    
            if (Current != null)
            {
                Current.HandleBypassOnboardingBackdoor(marketObj);
            }
        }
    
        public static void BypassTermsBackdoor()
        {
            var Current = Application.Current as App;
    
            if (Current != null)
            {
                Current.HandleBypassTermsBackdoor();
            }
        }
    
        public static void HandleLoginBackdoor(string loginObj)
        {
            var Current = Application.Current as App;
    
            if (Current != null)
            {
                Current.HandleLoginBackdoor(loginObj);
            }
        }
    }
}

/*
 * Lets shared code ask the platform to open the app's system settings page.
 */
namespace CustomerApp.Common.Interfaces
{
    public interface IAppSettingsInterface
    {
        void OpenAppSettings();
    }
}

/*
 * Shows a busy indicator, optionally with a message, and hides it again.
 */
namespace CustomerApp.Common.Interfaces
{
    public interface IBusyIndicatorService
    {
        void Hide();

        void Show(string message = null);
    }
}

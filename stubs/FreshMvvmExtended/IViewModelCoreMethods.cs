// Stand-in for the navigation package's per-view-model navigation methods.
using System.Threading.Tasks;

namespace FreshMvvmExtended
{
    /// <summary>
    /// Navigation and dialogs available to a view model.
    /// </summary>
    public interface IViewModelCoreMethods
    {
        /// <summary>
        /// Shows an action sheet on the current page; returns the chosen button.
        /// </summary>
        Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons);

        /// <summary>
        /// Shows an alert on the current page.
        /// </summary>
        Task DisplayAlert(string title, string message, string cancel);

        /// <summary>
        /// Resolves the page for <typeparamref name="T"/> and pushes it on the current navigation service.
        /// </summary>
        Task PushViewModel<T>(object data, bool modal = false, bool animate = true) where T : FreshBaseViewModel;

        /// <summary>
        /// Pops the current page.
        /// </summary>
        Task PopViewModel(bool modal = false, bool animate = true);

        /// <summary>
        /// Hands <paramref name="data"/> to the previous view model's ReverseInit, then pops.
        /// </summary>
        Task PopViewModel(object data, bool modal = false, bool animate = true);

        /// <summary>
        /// Pops the current navigation service to its root.
        /// </summary>
        Task PopToRoot(bool animate);

        /// <summary>
        /// Makes the named navigation service the application's main page.
        /// </summary>
        void SwitchOutRootNavigation(string navigationServiceName, bool notifyContainer = false);
    }
}

// Stand-in for the navigation package's navigation service contract.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvmExtended
{
    /// <summary>
    /// A navigation stack that view models push onto, registered in the container under
    /// <see cref="NavigationServiceName"/>.
    /// </summary>
    public interface IFreshNavigationService
    {
        /// <summary>
        /// Pops to the first page of the stack.
        /// </summary>
        Task PopToRoot(bool animate = true);

        /// <summary>
        /// Pushes <paramref name="page"/>, whose view model is <paramref name="model"/>.
        /// </summary>
        Task PushPage(Page page, FreshBaseViewModel model, bool modal = false, bool animate = true);

        /// <summary>
        /// Pops the top page (or modal page).
        /// </summary>
        Task PopPage(bool modal = false, bool animate = true);

        /// <summary>
        /// Selects the root whose view model is a <typeparamref name="T"/>; returns the view model
        /// on top there.
        /// </summary>
        Task<FreshBaseViewModel> SwitchSelectedRootViewModel<T>() where T : FreshBaseViewModel;

        /// <summary>
        /// Tells the view models of every page in the stack that their page is gone.
        /// </summary>
        void NotifyChildrenPageWasPopped();

        /// <summary>
        /// The name this service is registered under.
        /// </summary>
        string NavigationServiceName { get; }
    }
}

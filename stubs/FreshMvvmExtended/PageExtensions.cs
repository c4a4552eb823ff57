// Stand-in for the navigation package's page helpers.
using Xamarin.Forms;

namespace FreshMvvmExtended
{
    /// <summary>
    /// Helpers on pages bound to view models.
    /// </summary>
    public static class PageExtensions
    {
        /// <summary>
        /// The view model bound to <paramref name="page"/>, or null.
        /// </summary>
        public static FreshBaseViewModel GetModel(this Page page)
        {
            return page.BindingContext as FreshBaseViewModel;
        }

        /// <summary>
        /// Tells the view model of every page on <paramref name="navigationPage"/>'s stack that its
        /// page was popped (unhooks page events and drops the binding).
        /// </summary>
        public static void NotifyAllChildrenPopped(this NavigationPage navigationPage)
        {
            foreach (var page in navigationPage.Navigation.NavigationStack)
            {
                page.GetModel()?.RaisePageWasPopped();
            }
        }
    }
}

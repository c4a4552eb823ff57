// Stand-in for the navigation package's single-stack navigation service.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvmExtended
{
    /// <summary>
    /// A navigation page that is a navigation service: it registers itself in the container under
    /// its name and makes its root view model push onto it.
    /// </summary>
    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        /// <summary>
        /// A stack starting at <paramref name="page"/>, registered as <paramref name="navigationPageName"/>.
        /// </summary>
        public FreshNavigationContainer(Page page, string navigationPageName)
            : base(page)
        {
            var model = page.GetModel();
            if (model != null)
            {
                model.CurrentNavigationServiceName = navigationPageName;
            }

            NavigationServiceName = navigationPageName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationPageName);
        }

        /// <inheritdoc />
        public string NavigationServiceName { get; private set; }

        /// <inheritdoc />
        public Task PopToRoot(bool animate = true)
        {
            return Navigation.PopToRootAsync(animate);
        }

        /// <summary>
        /// Pushes <paramref name="page"/>; a modal page is wrapped in its own navigation page
        /// unless it already hosts navigation.
        /// </summary>
        public Task PushPage(Page page, FreshBaseViewModel model, bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PushModalAsync(CreateContainerPageSafe(page), animate);
            }

            return Navigation.PushAsync(page, animate);
        }

        /// <inheritdoc />
        public Task PopPage(bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return Navigation.PopModalAsync(animate);
            }

            return Navigation.PopAsync(animate);
        }

        /// <summary>
        /// Not supported: a single stack has only one root.
        /// </summary>
        public Task<FreshBaseViewModel> SwitchSelectedRootViewModel<T>()
            where T : FreshBaseViewModel
        {
            throw new NotSupportedException("A single navigation stack has no roots to switch between.");
        }

        /// <inheritdoc />
        public void NotifyChildrenPageWasPopped()
        {
            this.NotifyAllChildrenPopped();
        }

        private static Page CreateContainerPageSafe(Page page)
        {
            if (page is NavigationPage || page is MasterDetailPage || page is TabbedPage)
            {
                return page;
            }

            return new NavigationPage(page);
        }
    }
}

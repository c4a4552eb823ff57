/*
 * Pushes and pops popup pages on the Rg popup stack for view models. Each overload hands on to the
 * next. A view model type is resolved from the FreshIOC container, and the resolver builds and
 * binds its page, which must be a PopupPage. The last overload then pushes that page through
 * PopupNavigation. The overload with two type arguments instead resolves the view model and the
 * page separately and binds them itself.
 */
using System;
using System.Threading.Tasks;
using CustomerApp.ViewModels;
using FreshMvvmExtended;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace CustomerApp.CustomControls
{
    /// <summary>
    /// Shows view models as popup pages on the popup stack: the page is resolved from the view
    /// model type as for any other page, then pushed as a popup.
    /// </summary>
    public class FreshPopupNavigation : IPopupExtension
    {
        /// <summary>
        /// Sent to a tab's root view model when the selected tab changes.
        /// </summary>
        public class PageChangeEventArgs : EventArgs
        {
            public BaseViewModel CurrentPageModel { get; set; }

            public BaseViewModel LastPageModel { get; set; }
        }

        /// <summary>
        /// Empties the whole popup stack, not just the top page.
        /// </summary>
        public Task PopAllPopups()
        {
            return PopupNavigation.Instance.PopAllAsync();
        }

        public Task PopPopupPageModel(bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }

        public Task PushPopupPageModel<T>(object data = null, bool animate = true) where T : FreshBaseViewModel
        {
            return PushPopupPageModel(typeof(T), data, animate);
        }

        public Task PushPopupPageModel<T, TPopupPage>(object data = null, bool animate = true)
            where T : FreshBaseViewModel
            where TPopupPage : PopupPage
        {
            // Both types come from the container, so each must be resolvable there. The page is
            // then bound to the view model with the data.
            var pageModel = FreshIOC.Container.Resolve<T>();
            var page = FreshIOC.Container.Resolve<TPopupPage>();
            FreshViewModelResolver.BindingPageModel(data, page, pageModel);
            return PushPopupPageModel(page, animate);
        }

        public Task PushPopupPageModel(Type pageModelType, bool animate = true)
        {
            return PushPopupPageModel(pageModelType, null, animate);
        }

        public Task PushPopupPageModel(Type pageModelType, object data = null, bool animate = true)
        {
            // The cast throws when the resolved type is not a FreshBaseViewModel.
            return PushPopupPageModel((FreshBaseViewModel)FreshIOC.Container.Resolve(pageModelType), data, animate);
        }

        public Task PushPopupPageModel(FreshBaseViewModel pageModel, object data = null, bool animate = true)
        {
            // ResolveViewModel gives the page bound to the view model. A page that is not a
            // PopupPage cannot go on the popup stack, so it fails here with the view model's name
            // instead of being pushed.
            return PushPopupPageModel(FreshViewModelResolver.ResolveViewModel(data, pageModel) as PopupPage
                ?? throw new InvalidOperationException(pageModel.GetType().Name + " has no popup page"), animate);
        }

        public Task PushPopupPageModel(PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }
    }
}

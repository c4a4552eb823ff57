/*
 * Offers popup push and pop as extension methods on IViewModelCoreMethods, so view models can call
 * them through their core methods. Every method forwards to the static
 * PopupExtensionsImplementation, which defaults to FreshPopupNavigation and can be swapped for all
 * callers at once. The receiver instance itself is not used by any method; it only decides where
 * the methods can be called from.
 */
using CustomerApp.ViewModels;
using FreshMvvmExtended;
using Rg.Plugins.Popup.Pages;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace CustomerApp.CustomControls
{
    [ExcludeFromCodeCoverage]
    public static class PopupExtension
    {
        public static async Task PopAllPopups(
            this IViewModelCoreMethods pageModelCoreMethods)
        {
            // Awaits the implementation, so exceptions from it surface to the caller of this
            // method.
            await PopupExtensionsImplementation.PopAllPopups();
        }

        public static async Task PopPopupPageModel(
            this IViewModelCoreMethods pageModelCoreMethods,
            bool animate = true)
        {
            await PopupExtensionsImplementation.PopPopupPageModel(animate);
        }

        public static async Task PushPopupPageModel<T>(
            this IViewModelCoreMethods pageModelCoreMethods,
            object data = null,
            bool animate = true)
            where T : FreshBaseViewModel
        {
            // T is the view model type; the implementation decides which popup page shows it.
            await PopupExtensionsImplementation.PushPopupPageModel<T>(data, animate);
        }

        public static async Task
            PushPopupPageModel<T, TPopupPage>(
            this IViewModelCoreMethods pageModelCoreMethods,
            object data = null,
            bool animate = true)
            where T : FreshBaseViewModel
                    where TPopupPage : PopupPage
        {
            // TPopupPage sets the popup page type explicitly instead of leaving the choice to the
            // implementation.
            await PopupExtensionsImplementation.PushPopupPageModel<T, TPopupPage>(data, animate);
        }

        public static Task PushPopupPageModel(this IViewModelCoreMethods pageModelCoreMethods, Type pageModelType, bool animate = true)
        {
            // This overload has no data parameter and always passes null.
            return PopupExtensionsImplementation.PushPopupPageModel(pageModelType, null, animate);
        }

        /// <summary>
        /// Not an extension method, so it can be called without a core methods instance and takes
        /// optional data.
        /// </summary>
        public static Task PushPopupPageModel(Type pageModelType, object data = null, bool animate = true)
        {
            return PopupExtensionsImplementation.PushPopupPageModel(pageModelType, data, animate);
        }

        /// <summary>
        /// Use it to change the popup navigation implementation
        /// if you want something custom.
        /// </summary>
        public static IPopupExtension PopupExtensionsImplementation { get; set; } = new FreshPopupNavigation();

    }
}

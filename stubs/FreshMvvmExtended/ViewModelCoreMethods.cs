// Stand-in for the navigation package's per-view-model navigation methods.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvmExtended
{
    /// <summary>
    /// Navigation of one view model: pushes and pops go to the navigation service registered
    /// under the view model's CurrentNavigationServiceName; dialogs show on its page.
    /// </summary>
    internal class ViewModelCoreMethods : IViewModelCoreMethods
    {
        private readonly Page _currentPage;

        private readonly FreshBaseViewModel _currentViewModel;

        /// <summary>
        /// Navigation for <paramref name="viewModel"/>, whose page is <paramref name="currentPage"/>.
        /// </summary>
        public ViewModelCoreMethods(Page currentPage, FreshBaseViewModel viewModel)
        {
            _currentPage = currentPage;
            _currentViewModel = viewModel;
        }

        /// <inheritdoc />
        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return _currentPage.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        /// <inheritdoc />
        public Task DisplayAlert(string title, string message, string cancel)
        {
            return _currentPage.DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// Builds a new <typeparamref name="T"/> (which remembers this view model and pushes on the
        /// same navigation service), resolves its page with <paramref name="data"/> and pushes it.
        /// </summary>
        public Task PushViewModel<T>(object data, bool modal = false, bool animate = true)
            where T : FreshBaseViewModel
        {
            var viewModel = FreshIOC.Container.Resolve<T>();
            viewModel.PreviousViewModel = _currentViewModel;
            viewModel.CurrentNavigationServiceName = _currentViewModel.CurrentNavigationServiceName;
            var page = FreshViewModelResolver.ResolveViewModel(data, viewModel);
            return CurrentService().PushPage(page, viewModel, modal, animate);
        }

        /// <summary>
        /// Pops this view model's page; a modal page's view model is told its page is gone.
        /// </summary>
        public Task PopViewModel(bool modal = false, bool animate = true)
        {
            if (modal)
            {
                _currentViewModel.RaisePageWasPopped();
            }

            return CurrentService().PopPage(modal, animate);
        }

        /// <summary>
        /// Hands <paramref name="data"/> to the ReverseInit of the view model that pushed this one,
        /// then pops.
        /// </summary>
        public Task PopViewModel(object data, bool modal = false, bool animate = true)
        {
            _currentViewModel.PreviousViewModel?.ReverseInit(data);
            return PopViewModel(modal, animate);
        }

        /// <inheritdoc />
        public Task PopToRoot(bool animate)
        {
            return CurrentService().PopToRoot(animate);
        }

        /// <summary>
        /// Makes the page registered as the navigation service <paramref name="navigationServiceName"/>
        /// the application's main page; with <paramref name="notifyContainer"/>, the view models of
        /// its root pages get Init(null) first.
        /// </summary>
        public void SwitchOutRootNavigation(string navigationServiceName, bool notifyContainer = false)
        {
            var service = FreshIOC.Container.Resolve<IFreshNavigationService>(navigationServiceName);
            if (!(service is Page page))
            {
                throw new InvalidOperationException($"The navigation service \"{navigationServiceName}\" is not a page.");
            }

            if (notifyContainer)
            {
                foreach (var root in RootPages(page))
                {
                    root.GetModel()?.Init(null);
                }
            }

            Application.Current.MainPage = page;
        }

        private IFreshNavigationService CurrentService()
        {
            return FreshIOC.Container.Resolve<IFreshNavigationService>(_currentViewModel.CurrentNavigationServiceName);
        }

        private static IEnumerable<Page> RootPages(Page page)
        {
            if (page is NavigationPage navigationPage)
            {
                yield return navigationPage.RootPage;
            }
            else if (page is MultiPage<Page> multiPage)
            {
                foreach (var child in multiPage.Children)
                {
                    foreach (var root in RootPages(child))
                    {
                        yield return root;
                    }
                }
            }
            else
            {
                yield return page;
            }
        }
    }
}

/*
 * Turns a tabbed page into a FreshMvvm navigation service. It registers itself in FreshIOC under a
 * name and builds each tab from a resolved view model page wrapped in a container page. Push and
 * pop calls are routed through the navigation stack of the selected tab. Pages described in Pages
 * are resolved and pushed only when a NavigationTriggered message carries their title. Each tab
 * switch raises a page changed event on the new tab's root view model, passing along the previous
 * one, and a logout message returns to the first tab and clears the cache and preferences.
 */
using CustomerApp.Common.Helpers;
using CustomerApp.Helpers;
using CustomerApp.ViewModels;
using FormsToolkit;
using FreshMvvmExtended;
using Rg.Plugins.Popup.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CustomerApp.CustomControls
{
    [ExcludeFromCodeCoverage]
    public class FreshIconTabbedNavigationContainer : TabbedPage, IFreshNavigationService
    {
        /// <summary>
        /// Message name subscribed in RegisterMessagingHandlers; its string payload is matched
        /// against the Title of an entry in Pages.
        /// </summary>
        public const string NavigationTriggered = "NavigationTriggered";
        /// <summary>
        /// Root view model of the previously selected tab; null until the first tab change, and
        /// then sent as LastPageModel on the next one.
        /// </summary>
        private BaseViewModel lastPageModel;

        public FreshIconTabbedNavigationContainer() : this("MainNavStack")
        {
        }

        /// <summary>
        /// Unwrapped root pages in the order AddTab adds them. That is also the order their
        /// containers enter Children, so an index found here selects the matching child as long as
        /// Children is filled only through AddTab.
        /// </summary>
        private List<Page> _tabs = new List<Page>();

        /// <summary>
        /// Descriptions only: no page or view model exists for an entry until a NavigationTriggered
        /// message resolves it.
        /// </summary>
        public ObservableCollection<LazyLoadedPage> Pages { get; } = new ObservableCollection<LazyLoadedPage>();

        public event Action<Page> OnTabReselected;

        public FreshIconTabbedNavigationContainer(string navigationServiceName)
        {
            NavigationServiceName = navigationServiceName;
            // Subscribed before registration so tab changes made by any caller reach the handler.
            CurrentPageChanged += FreshBottomTabbedNavigationContainer_CurrentPageChanged;
            RegisterNavigation();
           
            RegisterMessagingHandlers();
        }

        /// <summary>
        /// Resolved from the container on every access rather than kept in a field; the same holds
        /// for Preferences.
        /// </summary>
        public IMonkeyCache Cache => FreshIOC.Container.Resolve<IMonkeyCache>();

        public string NavigationServiceName { get; private set; }

        public IPreferences Preferences => FreshIOC.Container.Resolve<IPreferences>();

        public IEnumerable<Page> TabbedPages => _tabs;

        public virtual void AddPage<T>(string title, string group = null, string icon = null,
                                       int tabGroupIndex = 0, object data = null) where T : FreshBaseViewModel

        {
            // Creates nothing but a description; the view model type and data are resolved later
            // by ResolvePage.
            var page = new LazyLoadedPage
            {
                ViewModelType = typeof(T),
                Data = data,
                Title = title,
                Icon = icon,
                Group = group,
                TabGroupIndex = tabGroupIndex
            };

            Pages.Add(page);
        }

        public virtual Page AddTab<T>(string title, string icon, string fontFamily,
                                      object data = null, string automationId = null) where T : FreshBaseViewModel
        {
            var page = FreshViewModelResolver.ResolveViewModel<T>(data);
            // Stamping the service name on the model ties that model's navigation calls to this
            // container's registration.
            page.GetModel().CurrentNavigationServiceName = NavigationServiceName;
            // Stored before wrapping, so _tabs holds the page itself while Children holds its
            // container.
            _tabs.Add(page);
            var containerPage = CreateContainerPageSafe(page);
            containerPage.Title = title;
            // A font glyph icon is set only for a non-blank icon; otherwise the tab has no icon
            // image.
            if (!string.IsNullOrWhiteSpace(icon))
            {
                containerPage.IconImageSource = new FontImageSource
                {
                    Glyph = icon,
                    FontFamily = fontFamily
                };
            }

            if (!string.IsNullOrEmpty(automationId))
            {
                containerPage.AutomationId = automationId;
            }

            Children.Add(containerPage);
            return containerPage;
        }

        public void NotifyChildrenPageWasPopped()
        {
            foreach (var child in Children)
            {
                if (child is NavigationPage navigationPage)
                {
                    navigationPage.NotifyAllChildrenPopped();
                }
            }
        }

        public void NotifyTabReselected()
        {
            OnTabReselected?.Invoke(CurrentPage);
        }

        public Task PopPage(bool modal = false, bool animate = true)
        {
            // CurrentPage is the selected tab's container, so pops act on that tab's stack only.
            if (modal)
            {
                return CurrentPage.Navigation.PopModalAsync(animate);
            }
            return CurrentPage.Navigation.PopAsync(animate);
        }

        public Task PopToRoot(bool animate = true)
        {
            return CurrentPage.Navigation.PopToRootAsync(animate);
        }

        /// <summary>
        /// Modal pages get their own container so they carry a separate stack; non-modal pages are
        /// pushed as they are onto the selected tab's stack.
        /// </summary>
        public Task PushPage(Page page, FreshBaseViewModel model, bool modal = false, bool animate = true)
        {
            if (modal)
            {
                return CurrentPage.Navigation.PushModalAsync(CreateContainerPageSafe(page));
            }
            return CurrentPage.Navigation.PushAsync(page);
        }

        public Task PushPage(Page page, bool modal = false)
        {
            if (modal)
            {
                return CurrentPage.Navigation.PushModalAsync(CreateContainerPageSafe(page));
            }
            return CurrentPage.Navigation.PushAsync(page);
        }

        public void SetTabPage(int location)
        {
            // No range check: an index outside Children throws ArgumentOutOfRangeException.
            CurrentPage = Children[location];
        }

        public Task<FreshBaseViewModel> SwitchSelectedRootViewModel<T>() where T : FreshBaseViewModel
        {
            // Matches the root view model by full type name and takes the first tab that matches.
            int pageIndex = _tabs.FindIndex(o => o.GetModel().GetType().FullName == typeof(T).FullName);
            if (pageIndex > -1)
            {
                CurrentPage = Children[pageIndex];
                // Returns the model of the top page of that tab's stack, which may be deeper than
                // the root; null when no tab matches or the stack is empty.
                if (CurrentPage.Navigation.NavigationStack.LastOrDefault() is Page lastPage)
                    return Task.FromResult(lastPage.GetModel());
            }
            return Task.FromResult<FreshBaseViewModel>(null);
        }

        internal Page CreateContainerPageSafe(Page page)
        {
            // Pages that already act as containers are returned unchanged, so they are never
            // nested inside a second NavigationPage.
            if ((page is NavigationPage) || (page is MasterDetailPage) || (page is TabbedPage))
                return page;
            return CreateContainerPage(page);
        }

        protected virtual Page CreateContainerPage(Page page)
        {
            return new NavigationPage(page);
        }

        protected virtual Page ResolvePage(LazyLoadedPage lazyLoadedPage)
        {
            var page = FreshViewModelResolver.ResolveViewModel(lazyLoadedPage.ViewModelType, lazyLoadedPage.Data);
            page.GetModel().CurrentNavigationServiceName = NavigationServiceName;
            return page;
        }

        protected void RegisterNavigation()
        {
            FreshIOC.Container.Register<IFreshNavigationService>(this, NavigationServiceName);
        }

        private void FreshBottomTabbedNavigationContainer_CurrentPageChanged(object sender, EventArgs e)
        {
            // Uses the root page of the newly selected tab's NavigationPage, not the top of its
            // stack, so the event always names the tab's root view model.
            var pageModel = (BaseViewModel)((NavigationPage)((FreshIconTabbedNavigationContainer)sender).CurrentPage).RootPage.GetModel();
            // On the first change there is no previous model, so LastPageModel is left unset.
            if(lastPageModel == null)
            {
                pageModel.TriggerPageChangedEvent(new FreshPopupNavigation.PageChangeEventArgs
                {
                    CurrentPageModel = pageModel
                });
            }
            else
            {
                pageModel.TriggerPageChangedEvent(new FreshPopupNavigation.PageChangeEventArgs
                {
                    CurrentPageModel = pageModel,
                    LastPageModel = lastPageModel
                });
            }
            lastPageModel = pageModel;

        }

        private void RegisterMessagingHandlers()
        {
            MessagingService.Current.Subscribe<string>(NavigationTriggered, (service, args) =>
            {
                // Lookup by title; with duplicate titles the first entry wins, and an unknown
                // title is ignored.
                var lazyPage = Pages.FirstOrDefault(y => y.Title == args);

                if (lazyPage == null)
                {
                    return;
                }

                // A resolved page is not stored back into lazyPage.Page, so each message for an
                // entry with no Page builds a fresh page and view model.
                var page = lazyPage.Page ?? ResolvePage(lazyPage);

                if (page == null)
                {
                    return;
                }

                // Pushed onto the selected tab's stack without awaiting the task.
                _ = CurrentPage.Navigation.PushAsync(page);
            });

            MessagingService.Current.Subscribe("Logout Button Tapped", (service) =>
            {
                // Selects the first tab only when there is one; the cache and preferences are
                // cleared either way.
                if (Children.Count > 0 && Children[0] is Page FirstPage)
                    CurrentPage = Children[0];
                Cache.EmptyAll();
                Preferences.Clear();
            });


        }

    }
}

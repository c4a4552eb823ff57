/*
 * A title-bar view with a bindable profile-visibility flag that refreshes the bound view model's
 * user avatar whenever any BaseViewModel sends a login or logout message. The constructor builds
 * the XAML layout before subscribing, and both handlers reach the view model only through the
 * current BindingContext.
 */
using CustomerApp.Common.Constants;
using CustomerApp.ViewModels;
using CustomerApp.Views;
using System;
using Plugin.Media.Abstractions;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;
namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogoInitialsTitleView : ContentView
    {
        /// <summary>
        /// Defaults to true, so the profile stays visible unless a binding or caller sets it false.
        /// </summary>
        public static readonly BindableProperty IsProfileVisibleProperty = BindableProperty.Create("IsProfileVisible", typeof(Boolean), typeof(LogoInitialsTitleView), true);

        public LogoInitialsTitleView()
        {
            InitializeComponent();
            SetupMessaging();
        }

        public Boolean IsProfileVisible
        {
            get { return (Boolean)GetValue(IsProfileVisibleProperty); }
            set
            {
                // Returning early on an equal value skips a redundant SetValue and a duplicate
                // change notification.
                if (IsProfileVisible == value) { return; }

                SetValue(IsProfileVisibleProperty, value);

                OnPropertyChanged("IsProfileVisible");
            }
        }

        #region Messaging/Event Handlers

        void HandleUserHasLoggedInOrOut()
        {
            // A missing or non-BaseViewModel BindingContext makes this null, so the message is
            // ignored.
            var vm = BindingContext as BaseViewModel;
            vm?.SetupUserAvatar();
        }

        void SetupMessaging()
        {
            // Unsubscribing first keeps a repeated setup on this instance from registering a
            // second handler.
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UserHasLoggedIn");
            MessagingCenter.Subscribe<BaseViewModel>(this, "UserHasLoggedIn", (sender) =>
            {
                HandleUserHasLoggedInOrOut();
            });

            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UserHasLoggedOut");
            MessagingCenter.Subscribe<BaseViewModel>(this, "UserHasLoggedOut", (sender) =>
            {
                HandleUserHasLoggedInOrOut();
            });
        }

        #endregion
    }
}

/*
 * Shows and dismisses Rg.Plugins popup pages through an injected popup navigation, resolving each
 * dialog page from its view model with FreshMvvm's resolver. Dialogs that report an answer do it
 * through MessagingCenter: the method subscribes this service to the view model's "response"
 * message before showing the page. That handler closes all popups, drops its own subscription, and
 * invokes the caller's callback. ShowPopup and ClosePopup log exceptions and report success as a
 * bool, which the other methods here do not check. Stored preferences and settings can suppress
 * the instant access and feedback popups entirely.
 */
using System;
using System.Linq;
using CustomerApp.Common.Interfaces;
using System.Threading.Tasks;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Models;
using FreshMvvmExtended;
using Xamarin.Forms;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Pages;
using CustomerApp.Controls.Popups;
using CustomerApp.ViewModels;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Contracts;
using Concrete.Mobile.Logging.Abstractions;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;

namespace CustomerApp.Services
{
    public class PopupService : IPopupService
    {
        private readonly IPopupNavigation _PopupNavigation;
        private readonly ILogger _Logger;
        private readonly IPreferences _Preferences;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Each dependency is required; a null one throws ArgumentNullException here rather than
        /// failing later inside a popup call.
        /// </summary>
        public PopupService(IPopupNavigation popupNavigation, ILogger logger, IPreferences preferences, ISettingsService settingsService)
        {
            _PopupNavigation = popupNavigation ?? throw new ArgumentNullException(nameof(popupNavigation));
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _Preferences = preferences ?? throw new ArgumentNullException(nameof(preferences));
            _settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
        }

        public async Task<bool> ShowPopup(PopupPage dialog = null)
        {
            try
            {
                // Pushes the page with animation; any exception from the push is logged and
                // reported as false instead of being thrown.
                await _PopupNavigation.PushAsync(dialog, true);
                return true;
            }
            catch (Exception ex)
            {
                _Logger.Error("Error showing notification popup", ex);
                return false;
            }
        }

        /// <summary>
        /// Closes any popup on the pop up stack
        /// </summary>
        /// <returns>True if successfully closed, false otherwise.</returns>
        public async Task<bool> ClosePopup()
        {
            try
            {
                // The count is read from the plugin's shared PopupNavigation.Instance, and
                // PopAllAsync is only called when that stack has pages; with nothing to close the
                // method still returns true.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await _PopupNavigation.PopAllAsync();
                }
                return true;
            }
            catch (Exception ex)
            {
                _Logger.Error("Error closing notification popup", ex);
                return false;
            }
        }

        /// <summary>
        /// Duration is in milliseconds, so the default keeps the toast up for five seconds.
        /// </summary>
        public async Task DisplayToastNotification(string message = "", string type = "info", int duration = 5000)
        {
            var notificationPopup = new NotificationPopup(message, type);

            await ShowPopup(notificationPopup);

            // After the delay, the toast is removed only if it is still on the stack, since the
            // user or a ClosePopup call may already have removed it.
            await Task.Delay(duration)
                        .ContinueWith(async ct =>
                        {
                            if (_PopupNavigation.PopupStack.Contains(notificationPopup))
                            {
                                await _PopupNavigation.RemovePageAsync(notificationPopup);
                            }
                        },
                        TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Display custom message in beautiful modal
        /// </summary>
        /// <param name="title">Title of modal</param>
        /// <param name="message">Message text</param>
        /// <param name="cancelButtonText">Text on accept button</param>
        /// <param name="callback">callback to fire after clicked ok/close X</param>
        public async Task DisplayAlertPopup(string title, string cancelButtonText, string message = null, Func<Task<bool>> callback = null)
        {
            var popupDialogParameters = new PopupDialogParameters
            {
                TitleText = title,
                CancelButtonText = cancelButtonText
            };

            // An empty or null message leaves MessageText unset on the dialog parameters.
            if (!string.IsNullOrEmpty(message))
            {
                popupDialogParameters.MessageText = message;
            }

            // The resolver creates the view model with these parameters and returns its page,
            // which must be a PopupDialogAlertPage for the cast to succeed.
            var popupDialogPage = (PopupDialogAlertPage)FreshViewModelResolver.ResolveViewModel<PopupDialogAlertViewModel>(popupDialogParameters);

            // Dropping any earlier subscription first means a second alert replaces the pending
            // handler rather than adding another, so one response runs one callback.
            MessagingCenter.Unsubscribe<PopupDialogAlertViewModel>(this, "response");
            MessagingCenter.Subscribe<PopupDialogAlertViewModel>(this, "response", async (PopupDialogAlertViewModel sender) =>
            {
                await ClosePopup();
                // Unsubscribing after the first response stops later "response" messages from
                // closing popups or running this callback again.
                MessagingCenter.Unsubscribe<PopupDialogAlertViewModel>(this, "response");
                // The callback's task is started but not awaited, so this handler finishes without
                // waiting for it.
                callback?.Invoke();
            });

            await ShowPopup(popupDialogPage);
        }

        /// <summary>
        /// Display custom message modal with yes/no buttons
        /// </summary>
        /// <param name="title">Title of modal</param>
        /// <param name="message">Message text</param>
        /// <param name="acceptButtonText">Text on accept button</param>
        /// <param name="cancelButtonText">Text on cancel button</param>
        /// <param name="callback">callback to fire after clicked ok/cancel</param>
        public async Task DisplayConfirmationPopup(string title, string message, string acceptButtonText, string cancelButtonText, Func<bool, Task<bool>> callback = null)
        {
            var popupDialogPage = (PopupDialogPage)FreshViewModelResolver.ResolveViewModel<PopupDialogViewModel>(new PopupDialogParameters
            {
                TitleText = title,
                MessageText = message,
                AcceptButtonText = acceptButtonText,
                CancelButtonText = cancelButtonText
            });

            // The bool sent with the response is passed straight to the callback, so the caller
            // learns which button the view model reported.
            MessagingCenter.Subscribe<PopupDialogViewModel, bool>(this, "response", async (PopupDialogViewModel sender, bool value) =>
            {
                await ClosePopup();
                MessagingCenter.Unsubscribe<PopupDialogViewModel, bool>(this, "response");
                callback?.Invoke(value);
            });

            await ShowPopup(popupDialogPage);
        }

        public async Task DisplayInstantAccessSuccessPopup()
        {
            await ShowPopup(new InstantAccessSuccessPopupPage());
        }

        public async Task DisplayAgentInstantAccessModalPopup(bool instantAccessAttempt = false, Func<Task> callback = null)
        {
            // When the modal is turned off by preference or setting, the callback still runs so
            // the caller's flow continues without it.
            if (!_Preferences.ShowAgentInstantAccessModal || !_settingsService.InstantAccessEnabled)
            {
                callback?.Invoke();
                return;
            }
            //Instant access modal that allows agent to move forward without attempting an instant access or to either decline or accept ht einstant access provided
            var popupDialogPage = (AgentInstantAccessModalPage)FreshViewModelResolver.ResolveViewModel<AgentInstantAccessModalViewModel>(instantAccessAttempt);

            // Same one-shot pattern as the alert: the first response closes all popups,
            // unsubscribes, then runs the callback without awaiting it.
            MessagingCenter.Subscribe<AgentInstantAccessModalViewModel>(this, "response", async (AgentInstantAccessModalViewModel sender) =>
            {
                await ClosePopup();
                MessagingCenter.Unsubscribe<AgentInstantAccessModalViewModel>(this, "response");
                callback?.Invoke();
            });

            await ShowPopup(popupDialogPage);
        }

        /// <summary>
        /// Popup reminding agent to enter feedback info inside of the camera feature.
        /// </summary>
        /// <param name="showingsCount">How many unique showings are missing feedback info.</param>
        public async Task DisplayFeedbackNotificationPopup(int showingsCount, InstantAccessShowingRecord showing = null)
        {
            // The preference is checked before anything is built, so a disabled popup costs no
            // page resolution.
            if (!_Preferences.ShowFeedbackNotificationPopup)
            {
                return;
            }

            // The showing count and optional showing record are bundled as the view model's init
            // data.
            var popupDialogData = new FeedbackNotificationData
            {
                NumberShowingsMissingFeedback = showingsCount,
                Showing = showing
            };

            var popupDialogPage = (FeedbackNotificationModalPage)FreshViewModelResolver
                .ResolveViewModel<FeedbackNotificationModalViewModel>(popupDialogData);

            await ShowPopup(popupDialogPage);
        }

        public async Task ShowPopupModalAsync<PP, VM>(object data)
            where PP : PopupPage
            where VM : FreshBaseViewModel
        {
            // The cast sits outside ShowPopup's try block, so a page type that does not match PP
            // throws InvalidCastException to the caller.
            var popupDialogPage = (PP)FreshViewModelResolver.ResolveViewModel<VM>(data);
            await ShowPopup(popupDialogPage);
        }
    }
}

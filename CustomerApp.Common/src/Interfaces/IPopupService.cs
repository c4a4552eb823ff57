using System;
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.InstantAccess;
using FreshMvvmExtended;
using Rg.Plugins.Popup.Pages;

namespace CustomerApp.Common.Interfaces
{
    /// <summary>
    /// DisplayToastNotification's type is a plain string. The default is MessageType_Info, so pass
    /// the other MessageType_ constants too, since a mistyped literal compiles.
    /// DisplayConfirmationPopup hands its callback a bool, while DisplayAlertPopup's callback takes
    /// none. ShowPopupModalAsync requires PP to derive from PopupPage and VM from
    /// FreshBaseViewModel.
    /// </summary>
    public interface IPopupService
    {
        /// <summary>
        /// Show popup (PopupPage based derived class)
        /// </summary>
        Task<bool> ShowPopup(PopupPage dialog = null);

        /// <summary>
        /// Close active page
        /// </summary>
        Task<bool> ClosePopup();

        /// <summary>
        /// Display the toast notification on the Shell
        /// </summary>
        /// <param name="message">User message.</param>
        /// <param name="type">Notification type.</param>
        /// <param name="duration">Time the toast will be visible.</param>
        /// <returns></returns>
        Task DisplayToastNotification(string message = "", string type = Constants.MessagingConstants.MessageType_Info, int duration = 5000);

        /// <summary>
        /// Display popup message by providing a generic callback function so additional logic and be performed
        /// after user taps button
        /// </summary>
        /// <param name="title">Popup title.</param>
        /// <param name="cancelButtonText">Text to show on popup button</param>
        /// <param name="message">Main/primary popup message to user</param>
        /// <param name="callback">Callback to execute in addition to normal popup close after user taps button.</param>
        Task DisplayAlertPopup(string title, string cancelButtonText, string message = null, Func<Task<bool>> callback = null);

        /// <summary>
        /// Display confirm popup message by providing a generic callback function so additional logic and be performed
        /// after user taps button
        /// </summary>
        /// <param name="title">Popup title.</param>
        /// <param name="message">Main/primary popup message to user</param>
        /// <param name="acceptButtonText">Text to show on popup button for accecpting</param>
        /// <param name="cancelButtonText">Text to show on popup button for denying</param>
        /// <param name="callback">Callback to execute in addition to normal popup close after user taps button.</param>
        Task DisplayConfirmationPopup(string title, string message, string acceptButtonText, string cancelButtonText, Func<bool, Task<bool>> callback = null);

        /// <summary>
        /// Display popup for instant access success
        /// </summary>
        Task DisplayInstantAccessSuccessPopup();

        /// <summary>
        /// Display popup saying the User isa Commerical Agent and cant use IA
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        Task DisplayAgentInstantAccessModalPopup(bool instantAccessAttempt = false, Func<Task> callback = null);

        /// <summary>
        /// Display popup for instant access showings feedback
        /// </summary>
        /// <param name="showingsCount"></param>
        /// <param name="showing"></param>
        /// <returns></returns>
        Task DisplayFeedbackNotificationPopup(int showingsCount, InstantAccessShowingRecord showing = null);

        /// <summary>
        /// Open new popup page and associate with a view model.
        /// Bind data (if any) to the connected view model.
        /// </summary>
        /// <param name="data">Data to bind to view model.</param>
        /// <typeparam name="PP">Popup View Type</typeparam>
        /// <typeparam name="VM">View Model Type</typeparam>
        Task ShowPopupModalAsync<PP, VM>(object data = null) where PP : PopupPage where VM : FreshBaseViewModel;
    }
}

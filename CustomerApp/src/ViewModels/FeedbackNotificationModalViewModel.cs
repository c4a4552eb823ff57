/*
 * Drives a modal that asks the user to leave feedback on showings, built from the
 * FeedbackNotificationData passed to Init. When the data holds a single Showing, the message names
 * its address and local request date. Without one, a general message covers several showings, and
 * any other init data closes the popup at once. Leaving feedback closes the popup and opens either
 * the feedback page for that showing or the showings history. Cancelling dismisses feedback for
 * the current showing and, the first time only, turns the modal into a question whose keep and
 * stop commands either just close it or also switch the popup off in preferences.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Resx;
using CustomerApp.Views;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Class FeedbackNotificationModalViewModel.
    /// Extends the <see cref="BaseViewModel" />
    /// </summary>
    /// <seealso cref="BaseViewModel" />
    public class FeedbackNotificationModalViewModel : BaseViewModel
    {
        #region Data Members

        private readonly IShowingsService _ShowingsService;

        #endregion Data Members

        public FeedbackNotificationModalViewModel(IShowingsService showingsService)
        {
            // Fails fast when the service is missing, since cancelling needs it to dismiss showing
            // feedback.
            _ShowingsService = showingsService ?? throw new ArgumentNullException(nameof(showingsService));

            // Each command wraps its async handler in a lambda that awaits the handler's task.
            LeaveFeedbackCommand = new Command(async () => await ExecuteLeaveFeedbackCommand());
            CancelCommand = new Command(async () => await ExecuteCancelCommand());
            KeepShowingCommand = new Command(async () => await ExecuteKeepShowingCommand());
            StopShowingCommand = new Command(async () => await ExecuteStopShowingCommand());
        }

        #region Command Properties
        
        public ICommand LeaveFeedbackCommand { get; }
        
        public ICommand CancelCommand { get; }
        
        public ICommand KeepShowingCommand { get;  }

        public ICommand StopShowingCommand { get; }

        #endregion Command Properties


        #region Bindable Properties

        private string _MessageText;
        public string MessageText
        {
            get => _MessageText;
            set
            {
                // Ordinal comparison, so only an exact text change raises a notification.
                if (string.Equals(_MessageText, value, StringComparison.Ordinal)) return;
                _MessageText = value;
                RaisePropertyChanged(nameof(MessageText));
            }
        }

        private bool _StopShowingQuestion;
        public bool StopShowingQuestion
        {
            get => _StopShowingQuestion;
            set
            {
                if (_StopShowingQuestion == value) return;
                _StopShowingQuestion = value;
                RaisePropertyChanged(nameof(StopShowingQuestion));
            }
        }

        private FeedbackNotificationData _FeedbackNotificationData;
        public FeedbackNotificationData FeedbackNotificationData
        {
            get => _FeedbackNotificationData;
            set
            {
                if (Equals(_FeedbackNotificationData, value)) return;
                _FeedbackNotificationData = value;
                RaisePropertyChanged(nameof(FeedbackNotificationData));
            }
        }

        #endregion Bindable Properties

        #region Overrides of BaseViewModel

        /// <inheritdoc />
        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData is FeedbackNotificationData data)
            {
                this.FeedbackNotificationData = data;

                if (FeedbackNotificationData.Showing != null)
                {
                    MessageText = string.Format(AppResources.FeedbackPromptModalMissingOne, FeedbackNotificationData.Showing.Address, FeedbackNotificationData.Showing.LocalRequestDate);
                }
                else
                {
                    MessageText = AppResources.FeedbackPromptModalMissingMore;
                }
            }
            else
            {
                // Any other initData, including null, leaves MessageText unset and closes the
                // popup.
                _PopupService.ClosePopup();
            }
        }

        #endregion Overrides of BaseViewModel

        #region Command Handlers

        /// <summary>
        /// Executes the leave feedback command.
        /// </summary>
        /// <returns>The leave feedback command.</returns>
        private async Task ExecuteLeaveFeedbackCommand()
        {
            // The popup is closed before navigating, whichever page follows.
            await _PopupService.ClosePopup();
            if (FeedbackNotificationData?.Showing != null)
            {
                // The showing's DispositionId is passed as the ListingId of the feedback request.
                await _NavigationService.GoToPage<FeedbackViewModel>(new FeedbackData{ InstantAccessKey = FeedbackNotificationData.Showing.InstantAccessKey, ListingId = FeedbackNotificationData.Showing.DispositionId });
            }
            else
            {
                // Without a single showing there is no listing to target, so the history list
                // opens instead.
                await _NavigationService.GoToPage<ShowingsHistoryViewModel>();
            }
            
        }

        /// <summary>
        /// Executes the cancel command.
        /// </summary>
        /// <returns>The cancel command.</returns>
        private async Task ExecuteCancelCommand()
        {
            if (FeedbackNotificationData?.Showing != null)
            {
                // Only the one showing named in the data is dismissed; the several-showings case
                // dismisses nothing.
                _ShowingsService.DismissShowingFeedback(FeedbackNotificationData?.Showing.InstantAccessKey);
            }

            // If I haven't asked the annoying question about permanently disabling yet.
            if (!_Preferences.HasAskedAboutFeedbackNotificationPopup)
            {
                // On the first cancel the message switches to the keep-showing question and the
                // preference is recorded, so any later cancel skips this branch and closes the
                // popup instead.
                MessageText = AppResources.FeedbackPromptModalKeepShowingMessage;
                _Preferences.HasAskedAboutFeedbackNotificationPopup = true;
                // StopShowingQuestion is only ever set to true here and is not reset anywhere in
                // this class.
                StopShowingQuestion = true;
            }
            else
            {
                await _PopupService.ClosePopup();
            }
        }

        /// <summary>
        /// Executes the keep showing command.
        /// </summary>
        /// <returns>The keep showing command.</returns>
        private async Task ExecuteKeepShowingCommand()
        {
            await _PopupService.ClosePopup();
        }

        /// <summary>
        /// Executes the stop showing command.
        /// </summary>
        /// <returns>The stop showing command.</returns>
        private async Task ExecuteStopShowingCommand()
        {
            // The preference is turned off and the dismissal is logged before the popup closes.
            _Preferences.ShowFeedbackNotificationPopup = false;
            _Logger.Log("InstantAccess_FeedbackPermanentlyDismissed");
            await _PopupService.ClosePopup();
        }
        #endregion Command Handlers
    }
}

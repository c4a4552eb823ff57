/*
 * Runs a showing-feedback form for one listing reached through an instant-access key. Init takes a
 * FeedbackData, fills three pairs of parallel option lists (display text and numeric value) and
 * starts loading the listing for display without waiting for it. Each rating (experience,
 * cleanliness, interest) is picked in an action-sheet popup whose callback command maps the chosen
 * text back to its numeric value by list index. Submitting requires all three values, builds a
 * Feedback and sends it through the showings service keyed by the instant-access key, then
 * navigates back on success. A volatile flag stops a second submission from starting while one is
 * running.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using MvvmHelpers;
using PanCardView.Extensions;
using Xamarin.Essentials;
using CustomerApp.Common;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Common.Models.Listings;
using CustomerApp.CustomControls;
using CustomerApp.Helpers;
using CustomerApp.Services;
using CustomerApp.Resx;

namespace CustomerApp.ViewModels
{
    public class FeedbackViewModel : BaseViewModel
    {
        #region Repositories, Services, Factories

        /// <summary>
        /// Injected collaborators are set once in the constructor and never reassigned; the listing
        /// repository and favorites/platform helpers feed FetchListing, the showings service feeds
        /// submission.
        /// </summary>
        private readonly ICustomerApiService _CustomerApi;
        private readonly IFavorites _FavoritesRepository;
        private readonly IListingRepository _ListingsService;
        private readonly IPlatformHelpers _PlatformHelpers;
        private readonly IShowingsService _ShowingsService;

        #endregion

        #region Fields

        /// <summary>
        /// Body text of the alert shown when the listing lookup in FetchListing does not succeed.
        /// </summary>
        private readonly string IAFeedbackMissingMsg = "We were unable to find information for this property, we apologize for the inconvenience.";

        /// <summary>
        /// Starts empty and ends up holding at most one item, the listing built in FetchListing.
        /// </summary>
        private ObservableCollection<ListingViewViewModel> _ListingCollection = new ObservableCollection<ListingViewViewModel>();

        /// <summary>
        /// Re-entry guard for ExecuteSubmitFeedbackCommand; it is set before the first await and
        /// cleared on the validation-failure path and at the end of the normal path.
        /// </summary>
        private volatile bool _isSubmittingFeedback;

        #endregion

        #region Constructor

        public FeedbackViewModel(
            ICustomerApiService customerApiService,
            IFavorites favoritesRepository,
            IListingRepository listingRepository,
            IPlatformHelpers platformHelpers,
            IShowingsService showingsService)
        {
            // Any null dependency throws ArgumentNullException here, so the view model cannot be
            // built half-wired.
            _CustomerApi = customerApiService ?? throw new ArgumentNullException(nameof(customerApiService));
            _FavoritesRepository = favoritesRepository ?? throw new ArgumentNullException(nameof(favoritesRepository));
            _ListingsService = listingRepository ?? throw new ArgumentNullException(nameof(listingRepository));
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _ShowingsService = showingsService ?? throw new ArgumentNullException(nameof(showingsService));

            // These two commands are created once, unlike the expression-bodied commands below.
            SubmitFeedbackCommand = new AsyncCommand(ExecuteSubmitFeedbackCommand);
            GoBackCommand = new AsyncCommand(ExecuteGoBackCommand);
        }

        #endregion

        #region Commands

        public IAsyncCommand SubmitFeedbackCommand { get; }

        public IAsyncCommand GoBackCommand { get; }

        /// <summary>
        /// Expression-bodied, so every read of this property builds a new AsyncCommand; the tapped
        /// handlers read it once per popup and pass that instance as the popup callback.
        /// </summary>
        public IAsyncCommand<ActionSheetItem> ChangeExperienceCommand => new AsyncCommand<ActionSheetItem>(ChangeExperienceValue);

        public IAsyncCommand<ActionSheetItem> ChangeCleanlinessCommand => new AsyncCommand<ActionSheetItem>(ChangeCleanlinessValue);

        public IAsyncCommand<ActionSheetItem> ChangeInterestCommand => new AsyncCommand<ActionSheetItem>(ChangeInterestValue);

        public IAsyncCommand ExperienceTappedCommand => new AsyncCommand(ExecuteExperienceTappedCommandAsync);

        public IAsyncCommand CleanlinessTappedCommand => new AsyncCommand(ExecuteCleanlinessTappedCommandAsync);

        public IAsyncCommand InterestTappedCommand => new AsyncCommand(ExecuteInterestTappedCommandAsync);

        #endregion

        #region Properties

        private DispositionId _ListingId;
        /// <summary>
        /// Private and only read by FetchListing; the setter skips the change notification when the
        /// value is unchanged.
        /// </summary>
        private DispositionId ListingId
        {
            get => _ListingId;
            set
            {
                if (_ListingId == value)
                {
                    return;
                }

                _ListingId = value;
                RaisePropertyChanged(nameof(ListingId));
            }
        }

        public ObservableCollection<ListingViewViewModel> ListingCollection
        {
            get => _ListingCollection;
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check:
                // assigning a new collection with the same items still notifies.
                if (Equals(ListingCollection, value))
                {
                    return;
                }

                _ListingCollection = value;
                RaisePropertyChanged(nameof(ListingCollection));
            }
        }

        private string _InstantAccessKey;
        /// <summary>
        /// Used both for the submission payload and as the key passed to UpdateShowingFeedback, and
        /// logged when the listing lookup fails.
        /// </summary>
        private string InstantAccessKey
        {
            get => _InstantAccessKey;
            set
            {
                // Ordinal comparison, so only an exact character match counts as unchanged.
                if (string.Equals(_InstantAccessKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                _InstantAccessKey = value;
                RaisePropertyChanged(nameof(InstantAccessKey));
            }
        }

        private int? _SelectedExperience;
        /// <summary>
        /// Null means nothing chosen yet; choosing the "select one" placeholder also maps back to
        /// null, and submission refuses while any of the three selections is null.
        /// </summary>
        public int? SelectedExperience
        {
            get => _SelectedExperience;
            set
            {
                if (SelectedExperience == value)
                {
                    return;
                }

                _SelectedExperience = value;
                RaisePropertyChanged(nameof(SelectedExperience));
            }
        }

        private int? _SelectedCleanliness;
        public int? SelectedCleanliness
        {
            get => _SelectedCleanliness;
            set
            {
                if (SelectedCleanliness == value)
                {
                    return;
                }

                _SelectedCleanliness = value;
                RaisePropertyChanged(nameof(SelectedCleanliness));
            }
        }

        private int? _SelectedInterest;
        public int? SelectedInterest
        {
            get => _SelectedInterest;
            set
            {
                if (SelectedInterest == value)
                {
                    return;
                }

                _SelectedInterest = value;
                RaisePropertyChanged(nameof(SelectedInterest));
            }
        }

        private string _Comments;
        public string Comments
        {
            get => _Comments;
            set
            {
                if (string.Equals(_Comments, value, StringComparison.Ordinal))
                {
                    return;
                }

                _Comments = value;
                RaisePropertyChanged(nameof(Comments));
            }
        }

        private string _SelectedFormattedExperience;
        /// <summary>
        /// Text shown for the experience choice; it is kept in step with SelectedExperience by
        /// ChangeExperienceValue.
        /// </summary>
        public string SelectedFormattedExperience
        {
            get => _SelectedFormattedExperience;
            set
            {
                if (string.Equals(_SelectedFormattedExperience, value, StringComparison.Ordinal))
                {
                    return;
                }

                _SelectedFormattedExperience = value;
                RaisePropertyChanged(nameof(SelectedFormattedExperience));
            }
        }

        private ObservableCollection<int?> _ExperienceOptions = new ObservableCollection<int?>();
        /// <summary>
        /// Parallel to FormattedExperienceOptions: the same index is the same choice, e.g. index 0
        /// is the placeholder text and null, index 1 is the Excellent display name and
        /// (int)Ratings.Excellent.
        /// </summary>
        private ObservableCollection<int?> ExperienceOptions
        {
            get => _ExperienceOptions;
            set
            {
                if (Equals(ExperienceOptions, value))
                {
                    return;
                }

                _ExperienceOptions = value;
                RaisePropertyChanged(nameof(ExperienceOptions));
            }
        }

        private ObservableCollection<string> _FormattedExperienceOptions = new ObservableCollection<string>();
        /// <summary>
        /// Source for the experience action-sheet items; its order must match ExperienceOptions or
        /// a chosen label would map to the wrong rating.
        /// </summary>
        public ObservableCollection<string> FormattedExperienceOptions
        {
            get => _FormattedExperienceOptions;
            set
            {
                if (Equals(FormattedExperienceOptions, value))
                {
                    return;
                }

                _FormattedExperienceOptions = value;
                RaisePropertyChanged(nameof(FormattedExperienceOptions));
            }
        }

        private string _SelectedFormattedCleanliness;
        public string SelectedFormattedCleanliness
        {
            get => _SelectedFormattedCleanliness;
            set
            {
                if (string.Equals(_SelectedFormattedCleanliness, value, StringComparison.Ordinal))
                {
                    return;
                }

                _SelectedFormattedCleanliness = value;
                RaisePropertyChanged(nameof(SelectedFormattedCleanliness));
            }
        }

        private ObservableCollection<int?> _CleanlinessOptions = new ObservableCollection<int?>();
        /// <summary>
        /// Parallel to FormattedCleanlinessOptions, index for index, with null at index 0 for the
        /// placeholder.
        /// </summary>
        private ObservableCollection<int?> CleanlinessOptions
        {
            get => _CleanlinessOptions;
            set
            {
                if (Equals(CleanlinessOptions, value))
                {
                    return;
                }

                _CleanlinessOptions = value;
                RaisePropertyChanged(nameof(CleanlinessOptions));
            }
        }

        private ObservableCollection<string> _FormattedCleanlinessOptions = new ObservableCollection<string>();
        public ObservableCollection<string> FormattedCleanlinessOptions
        {
            get => _FormattedCleanlinessOptions;
            set
            {
                if (Equals(FormattedCleanlinessOptions, value))
                {
                    return;
                }

                _FormattedCleanlinessOptions = value;
                RaisePropertyChanged(nameof(FormattedCleanlinessOptions));
            }
        }

        private string _SelectedFormattedInterest;
        public string SelectedFormattedInterest
        {
            get => _SelectedFormattedInterest;
            set
            {
                if (string.Equals(_SelectedFormattedInterest, value, StringComparison.Ordinal))
                {
                    return;
                }

                _SelectedFormattedInterest = value;
                RaisePropertyChanged(nameof(SelectedFormattedInterest));
            }
        }

        private ObservableCollection<int?> _InterestOptions = new ObservableCollection<int?>();
        /// <summary>
        /// Parallel to FormattedInterestOptions, index for index; it has four entries against six
        /// for the rating lists.
        /// </summary>
        private ObservableCollection<int?> InterestOptions
        {
            get => _InterestOptions;
            set
            {
                if (Equals(InterestOptions, value))
                {
                    return;
                }

                _InterestOptions = value;
                RaisePropertyChanged(nameof(InterestOptions));
            }
        }

        private ObservableCollection<string> _FormattedInterestOptions = new ObservableCollection<string>();
        public ObservableCollection<string> FormattedInterestOptions
        {
            get => _FormattedInterestOptions;
            set
            {
                if (Equals(FormattedInterestOptions, value))
                {
                    return;
                }

                _FormattedInterestOptions = value;
                RaisePropertyChanged(nameof(FormattedInterestOptions));
            }
        }

        #endregion

        #region FreshMvvm Overrides

        /// <summary>
        /// Only a FeedbackData argument sets anything up; any other initData leaves the key, id and
        /// option lists at their defaults.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData is FeedbackData fd)
            {
                InstantAccessKey = fd.InstantAccessKey;
                ListingId = fd.ListingId;
                // Options are built before the fetch starts, so the pickers have choices even if
                // the listing lookup fails or is slow.
                SetupCollections();

                // The fetch is started and not awaited, so Init returns while the listing request
                // is still running.
                FetchListing().ConfigureAwait(false);
            }
        }

        #endregion

        #region Misc Methods

        private async Task FetchListing()
        {
            // With an empty id no request is made and ListingCollection stays as it was.
            if (ListingId == DispositionId.Empty)
            {
                return;
            }

            Result<Listing> response = await _ListingsService.GetListingById(ListingId.ToString());

            // On failure the key is logged, and the alert's button callback navigates back,
            // leaving the feedback page.
            if (!response.Successful)
            {
                _Logger.Error($"Couldn't find IA Feedback for key: {InstantAccessKey}");

                await _PopupService.DisplayAlertPopup(
                    "Oops!",
                    $"Ok",
                    $"{IAFeedbackMissingMsg}",
                    async () =>
                    {
                        await _NavigationService.GoBack(animate: false);
                        return false;
                    });

                return;
            }

            // A fresh collection is assigned so the ListingCollection setter raises its change
            // notification, then the single listing is added to it.
            ListingSummary summary = response.Value.ToListingSummary();
            ListingCollection = new ObservableCollection<ListingViewViewModel>();

            // Wraps the summary with the favorites repository and platform helpers so the listing
            // card can be shown like other listings.
            ListingViewViewModel listing = new ListingViewViewModel(_FavoritesRepository, _PlatformHelpers, summary);

            ListingCollection.Add(listing);
        }

        #endregion

        #region Command Methods

        private async Task<bool> ExecuteSubmitFeedbackCommand()
        {
            // A second tap while a submission is running returns false at once without doing
            // anything.
            if (_isSubmittingFeedback)
            {
                return false;
            }

            _isSubmittingFeedback = true;

            // All three ratings are required; Comments may be null or empty. The toast stays for
            // 3500 ms and the guard flag is reset so the user can try again.
            if (!SelectedExperience.HasValue || !SelectedCleanliness.HasValue || !SelectedInterest.HasValue)
            {
                await _PopupService.DisplayToastNotification(
                    AppResources.FeedbackPageMissingRequiredInputErrorMessage,
                    "error",
                    3500);

                _isSubmittingFeedback = false;
                return false;
            }

            // The busy flag is turned on only after validation passes, so a missing-input toast
            // never shows a busy state.
            SetBusyFlag(true);

            // The casts from int? are explicit nullable-to-enum conversions; they cannot hit a
            // null here because the HasValue check above returned early for any missing value.
            Feedback feedback = new Feedback
            {
                InstantAccessKey = InstantAccessKey,
                Experience = (Ratings)SelectedExperience,
                Cleanliness = (Ratings)SelectedCleanliness,
                Interest = (HomeInterests)SelectedInterest,
                Comments = Comments
            };

            // The key is sent both as the call argument and inside the Feedback payload.
            bool success = await _ShowingsService.UpdateShowingFeedback(InstantAccessKey, feedback);

            // Busy is cleared before any popup so the result messages are not shown under a busy
            // state.
            SetBusyFlag(false);

            // Success logs an event, shows a 1500 ms toast and leaves the page; failure shows an
            // alert and stays on the page with the selections kept, so the user can resubmit.
            if (success)
            {
                _Logger.Log("InstantAccess_FeedbackSubmitted");

                await _PopupService.DisplayToastNotification(
                    AppResources.FeedbackPageFeedbackSubmittedSuccess,
                    "success",
                    1500);

                await _NavigationService.GoBack(animate: false);
            }
            else
            {
                await _PopupService.DisplayAlertPopup(
                    "Uh-Oh",
                    AppResources.ButtonOk,
                    "Something went wrong while trying to submit your feedback. Please try again later.");
            }

            // Cleared only after the result popup call completes, so a repeat submit cannot start
            // during that await.
            _isSubmittingFeedback = false;

            return success;
        }

        private async Task<bool> ExecuteGoBackCommand()
        {
            // Navigates back without animation, like the other exits from this page.
            await _NavigationService.GoBack(animate: false);

            return true;
        }

        /// <summary>
        /// Builds three label lists and three value lists with matching order, each starting with
        /// the "select one" placeholder, then shows the placeholder as the current choice.
        /// </summary>
        private void SetupCollections()
        {
            FormattedExperienceOptions = new ObservableCollection<string>
            {
                $"{AppResources.StringSelectOne}",
                Ratings.Excellent.GetAttribute<DisplayAttribute>().Name,
                Ratings.Good.GetAttribute<DisplayAttribute>().Name,
                Ratings.Fair.GetAttribute<DisplayAttribute>().Name,
                Ratings.Poor.GetAttribute<DisplayAttribute>().Name,
                Ratings.DidNotFindTime.GetAttribute<DisplayAttribute>().Name
            };

            // Same order as FormattedExperienceOptions; index 0 is null so the placeholder means
            // "not chosen".
            ExperienceOptions = new ObservableCollection<int?>
            {
                null,
                (int) Ratings.Excellent,
                (int) Ratings.Good,
                (int) Ratings.Fair,
                (int) Ratings.Poor,
                (int) Ratings.DidNotFindTime
            };

            FormattedCleanlinessOptions = new ObservableCollection<string>
            {
                $"{AppResources.StringSelectOne}",
                Ratings.Excellent.GetAttribute<DisplayAttribute>().Name,
                Ratings.Good.GetAttribute<DisplayAttribute>().Name,
                Ratings.Fair.GetAttribute<DisplayAttribute>().Name,
                Ratings.Poor.GetAttribute<DisplayAttribute>().Name,
                Ratings.DidNotFindTime.GetAttribute<DisplayAttribute>().Name
            };

            CleanlinessOptions = new ObservableCollection<int?>
            {
                null,
                (int) Ratings.Excellent,
                (int) Ratings.Good,
                (int) Ratings.Fair,
                (int) Ratings.Poor,
                (int) Ratings.DidNotFindTime
            };

            FormattedInterestOptions = new ObservableCollection<string>
            {
                $"{AppResources.StringSelectOne}",
                HomeInterests.Interested.GetAttribute<DisplayAttribute>().Name,
                HomeInterests.Possibly.GetAttribute<DisplayAttribute>().Name,
                HomeInterests.NotInterested.GetAttribute<DisplayAttribute>().Name
            };

            InterestOptions = new ObservableCollection<int?>
            {
                null,
                (int) HomeInterests.Interested,
                (int) HomeInterests.Possibly,
                (int) HomeInterests.NotInterested
            };

            // Only the displayed text is reset to the placeholder; the numeric selections are not
            // touched here and start as null on a new view model.
            SelectedFormattedExperience = FormattedExperienceOptions[0];
            SelectedFormattedCleanliness = FormattedCleanlinessOptions[0];
            SelectedFormattedInterest = FormattedInterestOptions[0];
        }

        /// <summary>
        /// Task.Delay(0) returns a completed task, so this runs synchronously. The chosen label is
        /// located by IndexOf and the value at the same index is taken, e.g. the third label (Good)
        /// gives index 2 and (int)Ratings.Good; choosing the placeholder gives index 0 and null
        /// again.
        /// </summary>
        private async Task ChangeExperienceValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedExperience = item.ItemName;
            // Labels come from FormattedExperienceOptions itself, so they are found; a label not
            // in the list would give -1, which the indexer rejects, and a duplicated label would
            // resolve to its first occurrence.
            int index = FormattedExperienceOptions.IndexOf(item.ItemName);
            SelectedExperience = ExperienceOptions[index];
            // Raises the notification even when the setter above skipped it because the text was
            // unchanged.
            RaisePropertyChanged(nameof(SelectedFormattedExperience));
        }

        /// <summary>
        /// Same label-to-value mapping as ChangeExperienceValue, using the cleanliness lists.
        /// </summary>
        private async Task ChangeCleanlinessValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedCleanliness = item.ItemName;
            int index = FormattedCleanlinessOptions.IndexOf(item.ItemName);
            SelectedCleanliness = CleanlinessOptions[index];
            RaisePropertyChanged(nameof(SelectedFormattedCleanliness));
        }

        /// <summary>
        /// Same label-to-value mapping, using the interest lists, whose valid indexes run 0 to 3.
        /// </summary>
        private async Task ChangeInterestValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedInterest = item.ItemName;
            int index = FormattedInterestOptions.IndexOf(item.ItemName);
            SelectedInterest = InterestOptions[index];
            RaisePropertyChanged(nameof(SelectedFormattedInterest));
        }

        /// <summary>
        /// Turns each experience label into an unselected action-sheet item with no icon, so no
        /// current choice is highlighted, and opens the popup with ChangeExperienceCommand as its
        /// callback, which routes the picked item to ChangeExperienceValue.
        /// </summary>
        private async Task ExecuteExperienceTappedCommandAsync()
        {
            var actionSheetItems = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var item in FormattedExperienceOptions)
            {
                actionSheetItems.Add(new ActionSheetItem
                {
                    ItemName = item,
                    IconName = "",
                    IsSelected = false
                });
            }

            var filterViewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = "Experience",
                Items = actionSheetItems,
                CallbackCommand = ChangeExperienceCommand
            };

            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(filterViewModel);
        }

        /// <summary>
        /// Same popup flow as the experience picker, built from the cleanliness labels and calling
        /// back into ChangeCleanlinessValue.
        /// </summary>
        private async Task ExecuteCleanlinessTappedCommandAsync()
        {
            var actionSheetItems = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var item in FormattedCleanlinessOptions)
            {
                actionSheetItems.Add(new ActionSheetItem
                {
                    ItemName = item,
                    IconName = "",
                    IsSelected = false
                });
            }

            var filterViewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = "Cleanliness",
                Items = actionSheetItems,
                CallbackCommand = ChangeCleanlinessCommand
            };

            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(filterViewModel);
        }

        /// <summary>
        /// Same popup flow, built from the interest labels and calling back into
        /// ChangeInterestValue.
        /// </summary>
        private async Task ExecuteInterestTappedCommandAsync()
        {
            var actionSheetItems = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var item in FormattedInterestOptions)
            {
                actionSheetItems.Add(new ActionSheetItem
                {
                    ItemName = item,
                    IconName = "",
                    IsSelected = false
                });
            }

            var filterViewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = "Interest",
                Items = actionSheetItems,
                CallbackCommand = ChangeInterestCommand
            };

            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(filterViewModel);
        }

        #endregion
    }
}

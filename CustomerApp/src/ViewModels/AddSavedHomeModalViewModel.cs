/*
 * Backs a modal where the user rates a saved listing from one to five and tags it with built-in
 * and personal labels, then saves both through IFavorites. InitAsync has to receive an
 * AddSavedHomeUserRequest first. It stores the listing, marks the rating and tags from the earlier
 * response, then appends the user's stored tags unselected. The bound commands then change
 * SelectedRating and the Selected flags of the chips in SavedHomeTags, which hold the shared
 * state. Saving turns that state into a SavedHomeRequest and closes the popup on success, while
 * creating or deleting a personal tag calls the service straight away.
 */
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Resx;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class AddSavedHomeModalViewModel : BaseViewModel
    {
        private readonly IFavorites _favorites;
        #region field members
        String saveHomeErrorMessage;
        /// <summary>
        /// The defaults are expression-bodied properties, so each read builds new item instances
        /// and these fields never share items with other instances.
        /// </summary>
        ObservableCollection<SavedHomeRating> savedHomeRatings = _defaultHomeRatings;
        ObservableRangeCollection<SavedHomeTagChip> savedHomeTags = _defaultTags;
        private AddSavedHomeUserRequest addSavedHomeUserRequest;

        string selectedRating;
        bool showAddTagEntry;
        string userAddedTag;
        #endregion


        public AddSavedHomeModalViewModel(IFavorites favorites)
        {
            _favorites = favorites ?? throw new ArgumentNullException(nameof(favorites));

            CloseAddSavedHomeModalCommand = new AsyncCommand(async () => await CloseModalAsync());
            SaveHomeCommand = new AsyncCommand(async () => await UpdateSavedHomeAsync());
            RatingSelectedCommand = new Command<SavedHomeRating>(HandleRatingSelected);
            AddTagCommand = new Command(HandleAddTag);
            SaveUserAddedTagCommand = new AsyncCommand(SaveUserAddedTagAsync);
            TagSelectedCommand = new AsyncCommand<SavedHomeTagChip>(TagSelectedAsync);
        }

        #region Commands

        public IAsyncCommand CloseAddSavedHomeModalCommand { get; }

        public IAsyncCommand SaveHomeCommand { get; }

        public Command<SavedHomeRating> RatingSelectedCommand { get; }

        public Command AddTagCommand { get; }

        public IAsyncCommand SaveUserAddedTagCommand { get; }

        public IAsyncCommand<SavedHomeTagChip> TagSelectedCommand { get; }
        #endregion
                
        #region Defaults
        /// <summary>
        /// Values one to five start with Enabled unset; UpdateSavedHomeRatings reads this again to
        /// get a clean set before enabling a prefix of it.
        /// </summary>
        static ObservableCollection<SavedHomeRating> _defaultHomeRatings => new ObservableCollection<SavedHomeRating>
        {
            new SavedHomeRating { Value = 1, Label = 1.ToString() },
            new SavedHomeRating { Value = 2, Label = 2.ToString() },
            new SavedHomeRating { Value = 3, Label = 3.ToString() },
            new SavedHomeRating { Value = 4, Label = 4.ToString() },
            new SavedHomeRating { Value = 5, Label = 5.ToString() }
        };

        /// <summary>
        /// Incoming tag names are matched against these localized labels by exact string
        /// comparison.
        /// </summary>
        static ObservableRangeCollection<SavedHomeTagChip> _defaultTags =>
            new ObservableRangeCollection<SavedHomeTagChip>
            {
                new SavedHomeTagChip { Label = AppResources.AddSavedHomeDefaultTagPrice },
                new SavedHomeTagChip { Label = AppResources.AddSavedHomeDefaultTagLocation },
                new SavedHomeTagChip { Label = AppResources.AddSavedHomeDefaultTagSize }
            };
        #endregion

        #region Properties
        /// <summary>
        /// UpdateSavedHomeAsync reads ListingId from this, so InitAsync must have set it before a
        /// save.
        /// </summary>
        internal AddSavedHomeUserRequest AddSavedHomeUserRequest
        {
            get => addSavedHomeUserRequest;
            set
            {
                if (Equals(addSavedHomeUserRequest, value))
                    return;

                addSavedHomeUserRequest = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<SavedHomeRating> SavedHomeRatings
        {
            get => savedHomeRatings;
            set
            {
                // UpdateSavedHomeRatings always assigns a newly built collection, so in practice
                // this check passes and the view rebinds on every rating change.
                if (Equals(SavedHomeRatings, value))
                    return;

                savedHomeRatings = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<SavedHomeTagChip> SavedHomeTags
        {
            get => savedHomeTags;
            set
            {
                if (Equals(SavedHomeTags, value))
                    return;

                savedHomeTags = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Holds the chosen value as text; UpdateSavedHomeAsync parses it back, and null or empty
        /// sends no rating.
        /// </summary>
        public String SelectedRating
        {
            get => selectedRating;
            set
            {
                if (string.Equals(selectedRating, value, StringComparison.Ordinal))
                    return;

                selectedRating = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowAddTagEntry
        {
            get => showAddTagEntry;
            set
            {
                if (showAddTagEntry == value)
                    return;

                showAddTagEntry = value;
                RaisePropertyChanged();
            }
        }

        public String UserAddedTag
        {
            get => userAddedTag;
            set
            {
                if (string.Equals(userAddedTag, value, StringComparison.Ordinal))
                    return;

                userAddedTag = value;
                RaisePropertyChanged();
            }
        }

        public String SaveHomeErrorMessage
        {
            get => saveHomeErrorMessage;
            set
            {
                if (string.Equals(saveHomeErrorMessage, value, StringComparison.Ordinal))
                    return;

                saveHomeErrorMessage = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Lifecycle Methods
        public override async Task InitAsync(object initData)
        {
            await base.InitAsync(initData);

            // Any other init data leaves the modal at its defaults and skips loading the stored
            // tags.
            if (initData is AddSavedHomeUserRequest request)
            {
                AddSavedHomeUserRequest = request;

                if (AddSavedHomeUserRequest.SavedHomeResponse.IsNotNull())
                {
                    // A null rating leaves the ratings untouched.
                    UpdateSavedHomeRatings(request.SavedHomeResponse.Rating);
                    if (request.SavedHomeResponse.Tags.HasAny())
                        UpdateSavedHomeTags(request.SavedHomeResponse.Tags);
                }

                // Runs after the response tags on purpose: labels already added as selected chips
                // are skipped by UpdateSavedHomeTags, so they stay selected, and only labels the
                // user merely has stored arrive unselected.
                await GetUserSavedTagsAsync();
            }
        }
        private async Task CloseModalAsync() =>
        await _PopupService.ClosePopup();
        #endregion
        async Task GetUserSavedTagsAsync()
        {
            var tags = await _favorites.GetUserSavedTagsAsync();

            if (tags.HasAny())
                UpdateSavedHomeTags(tags, false);
        }
        internal async Task UpdateSavedHomeAsync()
        {
            // Clears the message from an earlier failed attempt so it isn't shown while the new
            // request runs.
            if (SaveHomeErrorMessage.IsNotNullOrEmpty())
                SaveHomeErrorMessage = string.Empty;

            
            SetBusyFlag(true, AppResources.SavingHomeLoadingMessage);
            var isSaveHomeComplete = await _favorites.UpdateSavedHome(new SavedHomeRequest
            {
                ListingId = AddSavedHomeUserRequest.ListingId,
                Rating = SelectedRating.IsNotNullOrEmpty() ? int.Parse(SelectedRating) : (int?)null,
                Tags = GetSelectedTags()
            });
            // Cleared before branching, so both outcomes hide the busy indicator.
            SetBusyFlag(false);
            if (isSaveHomeComplete)
            {
               
                _Logger.Log("SavedHome_Updated", new Dictionary<string, string> { { "listingId", AddSavedHomeUserRequest.ListingId } });
                MessagingService.SendMessage("ShowToastMessage",
                    new ShowToastParams
                    {
                        Message = AppResources.SaveHomeSuccessToastMessage,
                        ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Success
                    });

                
                await CloseModalAsync();
            }                
            else
            {
                // The modal stays open with this message so the user can try the save again.
                SaveHomeErrorMessage = AppResources.SaveHomeFailureMessage;
            }                
            
        }

        void HandleRatingSelected(SavedHomeRating savedHomeRating) =>
            UpdateSavedHomeRatings(savedHomeRating.Value);

        /// <summary>
        /// Example: a rating of 3 sets SelectedRating to "3" and enables the items valued 1, 2 and
        /// 3. Because it starts from a fresh list, lowering from 5 to 2 also leaves 3 to 5
        /// disabled.
        /// </summary>
        void UpdateSavedHomeRatings(int? rating)
        {
            if (rating is null)
                return;

            var ratings = _defaultHomeRatings; 
            SelectedRating = rating.ToString();

            for (int i = 1; i <= rating; i++)
                ratings[i - 1].Enabled = true;

            SavedHomeRatings = ratings;
        }

        void UpdateSavedHomeTags(IEnumerable<string> tags, bool selectUserTags = true)
        {
            // Tags equal to an existing chip label only ever select that chip; this never
            // deselects anything.
            var residentialTags =
                tags.Where(t => SavedHomeTags.Any(s => s.Label == t));

            foreach (var residentialTag in SavedHomeTags)
            {
                if (residentialTag.Selected == false &&
                    residentialTags.Any(t => t == residentialTag.Label))
                    residentialTag.Selected = true;
            }

            // The filter is lazy and rechecks SavedHomeTags for each tag as chips are added, so a
            // label repeated in tags produces one chip.
            var selectedUserTags =
                tags.Where(t => SavedHomeTags.All(s => s.Label != t));

            foreach (var selectedUserTag in selectedUserTags)
                SavedHomeTags.Add(new SavedHomeTagChip
                {
                    IsUserCreatedTag = true,
                    Label = selectedUserTag,
                    Selected = selectUserTags
                });
        }


        /// <summary>
        /// Opens an empty entry; the text is committed later by SaveUserAddedTagAsync.
        /// </summary>
        void HandleAddTag()
        {
            ShowAddTagEntry = true;
            UserAddedTag = String.Empty;
        }

        async Task SaveUserAddedTagAsync()
        {
            SaveHomeErrorMessage = String.Empty;

            // Submitting an empty entry just closes it.
            if (UserAddedTag.IsNullOrEmpty())
            {
                ShowAddTagEntry = false;
                return;
            }

            // A new label is stored through the service first, and the chip below is added only
            // when that succeeds.
            if (!SavedHomeTags.HasAny(s => s.Label == UserAddedTag))
            {
                var result = await _favorites.AddSavedHomeTagAsync(UserAddedTag);
                if (result.Successful)
                {
                    _Logger.Log("SavedHome_UserTag_Saved", new Dictionary<string, string> { { "name", UserAddedTag } });
                }
                else
                {
                    _Logger.Log("SavedHome_UserTag_SaveFailure", new Dictionary<string, string> { { "error", result.Messages.SafeFirstOrDefault() } });
                    // On failure the entry stays open with the typed text, showing the service's
                    // first message or a generic one.
                    SaveHomeErrorMessage = result.Messages.HasAny() ? result.Messages.First() : AppResources.SaveHomeTagFailureMessage;
                    return;
                }
            }
            else if (SavedHomeTags.HasAny(s => s.Label == UserAddedTag))
            {
                // Typing an existing label acts like tapping that chip: it toggles it, or for a
                // selected personal chip offers remove or delete.
                var chip = SavedHomeTags.First(s => s.Label == UserAddedTag);
                await TagSelectedAsync(chip);

                ShowAddTagEntry = false;
                UserAddedTag = string.Empty;
                return;
            }
            
            // Reached only after a successful service add; the chip starts selected so it goes
            // with the next save.
            SavedHomeTags.Add(new SavedHomeTagChip
            {
                Label = UserAddedTag,
                IsUserCreatedTag = true,
                Selected = true
            });

            ShowAddTagEntry = false;
            UserAddedTag = string.Empty;
        }

        /// <summary>
        /// Toggles a chip, except for a selected user-created chip, where the user first chooses
        /// between deselecting it and deleting it from their stored tags.
        /// </summary>
        async Task TagSelectedAsync(SavedHomeTagChip chip)
        {
            if (SavedHomeTags.HasAny(t => t.Label == chip.Label))
            {
                // IndexOf uses the chip's equality; -1 means this item isn't in the list, and
                // nothing changes.
                var index = SavedHomeTags.IndexOf(chip);
                if (index > -1)
                {
                    if (IsUserCreatedTagSelected(chip))
                    {
                        // Cancel or dismissing the sheet returns text matching neither option, so
                        // nothing changes.
                        var confirmResult = await ConfirmCustomTagAction();

                        if (confirmResult == AppResources.AddSavedHomeRemoveTagLabel)
                        {
                            chip.Selected = !chip.Selected;
                            // Writing the item back through the indexer raises a Replace change on
                            // the collection, so bound views refresh the chip.
                            SavedHomeTags[index] = chip;
                        }
                        else if (confirmResult == AppResources.AddSavedHomeDeleteTagLabel)
                        {
                            var tagDeleteResult = await _favorites.DeleteTagAsync(chip.Label);
                            // When the service delete fails, the chip stays and no message is
                            // shown.
                            if (!tagDeleteResult)
                                return;
                            else
                            {
                                SavedHomeTags.Remove(chip);
                                _Logger.Log("SavedHome_UserTag_Deleted", new Dictionary<string, string> { { "name", chip.Label } });
                            }
                        }
                    }
                    else
                    {
                        // Default chips, and user chips that aren't selected, are toggled without
                        // asking.
                        chip.Selected = !chip.Selected;
                        SavedHomeTags[index] = chip;
                        _Logger.Log("SavedHome_DefaultTag_Removed", new Dictionary<string, string> { { "name", chip.Label } });
                    }
                }
            }
        }

        bool IsUserCreatedTagSelected(SavedHomeTagChip chip) =>
            chip.IsUserCreatedTag && chip.Selected;

        /// <summary>
        /// Shows a sheet with a title, a cancel button, no destructive button and two options, and
        /// returns the tapped button's text for the caller to compare with the same resource
        /// strings.
        /// </summary>
        async Task<string> ConfirmCustomTagAction() =>
            await CoreMethods.DisplayActionSheet(
                AppResources.AddSavedHomeCustomTagOptionLabel,
                AppResources.ButtonCancel,
                null,
                AppResources.AddSavedHomeRemoveTagLabel,
                AppResources.AddSavedHomeDeleteTagLabel);

        /// <summary>
        /// Returns null rather than an empty list when nothing is selected, so the request then
        /// carries no tags.
        /// </summary>
        IEnumerable<string> GetSelectedTags() =>
            SavedHomeTags.HasAny(x => x.Selected) ?
                SavedHomeTags.Where(x => x.Selected).Select(t => t.Label).ToList() : null;
    }
}

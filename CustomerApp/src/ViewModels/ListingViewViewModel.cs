/*
 * Wraps one listing summary for display as a list or card item. The constructor copies the
 * summary's fields into change-notifying properties and derives display strings, rating entries
 * and tag chips. It then wires up the favorite and directions commands and two subscriptions.
 * Setters skip equal values, and several also raise notifications for computed strings that depend
 * on them, so bound text such as BedBathSqFeet or CityStateZip refreshes when one part changes.
 * Favorite state flows both ways: the favorite command asks the favorites service to save or
 * remove and stores the result, while the service's added and removed events update IsFavorite
 * when the same listing changes elsewhere. Instant access is recomputed whenever a matching
 * settings change is observed.
 */
namespace CustomerApp.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using AsyncAwaitBestPractices.MVVM;
    using CustomerApp.Common.Extensions;
    using CustomerApp.Common.Helpers;
    using CustomerApp.Common.Helpers.Predicates;
    using CustomerApp.Common.Interfaces;
    using CustomerApp.Common.Models;
    using CustomerApp.Common.Models.Enums;
    using CustomerApp.Common.Models.Listings;
    using CustomerApp.Resx;
    using MvvmHelpers;

    /// <summary>
    /// Each instance wraps the single ListingSummary given to the constructor, copies its fields
    /// for binding, and keeps the summary itself for favorite and modal calls.
    /// </summary>
    public class ListingViewViewModel : BaseViewModel
    {
        private string address;
        private double bath;
        private double beds;
        private string city;
        private string image;
        private bool isFavorite;
        private DispositionId id;
        private bool isInstantAccess;
        private bool isLanvilioHome;
        private double price;

        private string state;
        private string status;

        private string zipcode;

        private readonly IFavorites _favorites;

        /// <summary>
        /// The summary stays the key for favorite saves, the login and saved-home modals, and the
        /// id match in the favorite event handlers; the copied properties below are separate values
        /// that can change without touching it.
        /// </summary>
        private readonly ListingSummary _listingSummary;

        private readonly IPlatformHelpers _PlatformHelpers;

        private string slug;

        private int footage;
        
        private DispositionSource source;
        
        private Coordinate coordinate;
        
        private IEnumerable<SavedHomeRating> homeRating;

        private bool hasOpenHouse;
        
        private IAsyncCommand favoriteTapped;
        
        private ICommand directionsTappedCommand;
        
        private bool shouldShowRatings;
        
        private bool shouldShowTags;

        private ObservableRangeCollection<SavedHomeTagChip> savedHomeTags;
        
        /// <summary>
        /// Null means the listing has no rating; ShouldShowRatings additionally requires a value
        /// above zero.
        /// </summary>
        private int? rating;
    
        private IEnumerable<string> tags;

        private string openHouseLabel;
        
        public ListingViewViewModel(
            IFavorites favorites,
            IPlatformHelpers platformHelpers,
            ListingSummary listingSummary)
        {
            _listingSummary = listingSummary;

            _favorites = favorites;

            // Of the three constructor arguments, only platformHelpers is checked for null here,
            // so a missing one fails at construction with ArgumentNullException.
            _PlatformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));

            // Source has to be set before IsLanvilioHome below, which reads the backing field
            // source rather than the summary.
            Source = listingSummary.Source;
            Address = listingSummary.Address;
            Bath = listingSummary.Bath;
            Bath = listingSummary.Bath;
            Beds = listingSummary.Beds;
            City = listingSummary.City;
            Footage = listingSummary.Footage;
            Coordinate = listingSummary.Coordinate;
            Id = listingSummary.Id;
            Image = listingSummary.Image;
            Price = listingSummary.Price;
            Slug = listingSummary.Slug;
            State = listingSummary.State;
            Status = listingSummary.FormattedStatus;
            Zipcode = listingSummary.Zipcode;
            ListingDate = listingSummary.ListingDate;
            // Instant access needs both the global setting and the listing's own flag;
            // UpdateInstantAccessState applies this same rule again later.
            IsInstantAccess = _SettingsService.InstantAccessEnabled && listingSummary.IsInstantAccess;
            // The initial favorite state comes from the service; later changes arrive through the
            // event handlers subscribed below.
            IsFavorite = _favorites.IsFavorite(_listingSummary);
            IsLanvilioHome = source == DispositionSource.lanvilio;
            OpenHouseLabel = listingSummary.OpenHouseFormatted;
            // A null or empty formatted open-house text means there is no open house to show.
            HasOpenHouse = !string.IsNullOrEmpty(OpenHouseLabel);
            // ToList takes a snapshot, so later reads of Tags don't re-run the summary's sequence;
            // a null Tags stays null through the null-conditional.
            Tags = listingSummary.Tags?.ToList();
            Rating = listingSummary.Rating;
            // Without a rating, the list holds one disabled entry with Value 0 and Label "0".
            // Otherwise SetupHomeRating builds five entries, where for example a rating of 2
            // enables the first two.
            HomeRating = !Rating.HasValue ? new List<SavedHomeRating> {new SavedHomeRating {Enabled = false, Label = "0", Value = 0}} : SetupHomeRating(Rating.Value);
            // UpdateSavedHomeTags also assigns SavedHomeTags itself; this line then replaces it
            // with a new collection copied from the returned chips, each tag becoming a selected
            // user-created chip.
            SavedHomeTags = new ObservableRangeCollection<SavedHomeTagChip>(UpdateSavedHomeTags(Tags, true));
            // A rating of 0 hides the ratings just as a missing rating does.
            ShouldShowRatings = Rating.HasValue && Rating.Value > 0;
            ShouldShowTags = this.Tags.IsNotNullOrEmpty();

            // These handlers keep IsFavorite in step when the same listing is saved or removed
            // elsewhere; they match on the listing id as a string.
            _favorites.ListingFavoriteAdded += FavoritesOnListingFavoriteAdded;
            _favorites.ListingFavoriteRemoved += FavoritesOnListingFavoriteRemoved;
            
            FavoriteTapped = new AsyncCommand(ExecuteFavoriteTappedAsync);
            // The command parameter is expected to be a ListingViewViewModel; any other object is
            // ignored by ExecuteDirectionsCommand.
            DirectionsTappedCommand = new AsyncCommand<object>(ExecuteDirectionsCommand);
            // Only settings changes that pass IsInstantAccessSetting trigger a recompute; the
            // null-conditional skips the subscription entirely when _SettingsService is null.
            _SettingsService?.OnPropertyChanged.Where(SettingsPredicates.IsInstantAccessSetting)
                .Subscribe(name => UpdateInstantAccessState());

            // Recomputes instant access through RunOnUi; because the setter ignores equal values,
            // this notifies only if the result differs from the value set above.
            UpdateInstantAccessState();
        }

        public string Address
        {
            get => this.address;
            set
            {
                // The comparison is ordinal, so a change in letter case alone still counts as a
                // new value and notifies.
                if (string.Equals(this.address, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.address = value;
                RaisePropertyChanged();
            }
        }

        public double Bath
        {
            get => this.bath;
            set
            {
                // Bath feeds both the combined line and the short bathroom text, so both are
                // re-announced along with Bath itself.
                if (this.bath == value)
                {
                    return;
                }

                this.bath = value;
                RaisePropertyChanged(nameof(this.BedBathSqFeet));
                RaisePropertyChanged(nameof(this.FormattedBathrooms));

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each number is printed with the invariant culture, for example Beds 3, Bath 2.5, Footage
        /// 1800 gives "3 bed 2.5 bath 1800 sqft"; Footage has no format, so it gets no grouping
        /// separator.
        /// </summary>
        public string BedBathSqFeet =>
            $"{this.Beds.ToString(CultureInfo.InvariantCulture)} bed " +
            $"{this.Bath.ToString(CultureInfo.InvariantCulture)} bath " +
            $"{this.Footage} sqft";

        public double Beds
        {
            get => this.beds;
            set
            {
                if (this.beds == value)
                {
                    return;
                }

                this.beds = value;
                // Beds feeds both BedBathSqFeet and FormattedBedrooms, so both are announced
                // before Beds itself.
                RaisePropertyChanged(nameof(this.BedBathSqFeet));
                RaisePropertyChanged(nameof(this.FormattedBedrooms));
                RaisePropertyChanged();
            }
        }

        public string City
        {
            get => this.city;
            set
            {
                if (string.Equals(this.city, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.city = value;
                // City is one part of CityStateZip, so that combined string is refreshed as well;
                // State and Zipcode do the same below.
                RaisePropertyChanged(nameof(this.CityStateZip));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null parts render as empty text, so a missing state leaves a double space between the
        /// comma and the zipcode.
        /// </summary>
        public string CityStateZip => $"{this.City}, {this.State} {this.Zipcode}";

        public Coordinate Coordinate
        {
            get => this.coordinate;
            set
            {
                if (Equals(this.coordinate, value))
                {
                    return;
                }

                this.coordinate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors Image; the Image setter raises DefaultImage, so bindings to either property
        /// refresh together.
        /// </summary>
        public string DefaultImage => Image;

        public ICommand DirectionsTappedCommand
        {
            get => this.directionsTappedCommand;
            set
            {
                if (Equals(this.directionsTappedCommand, value))
                {
                    return;
                }

                this.directionsTappedCommand = value;
                RaisePropertyChanged();
            }
        }

        public IAsyncCommand FavoriteTapped
        {
            get => this.favoriteTapped;
            set
            {
                if (Equals(this.favoriteTapped, value))
                {
                    return;
                }

                this.favoriteTapped = value;
                RaisePropertyChanged();
            }
        }

        public int Footage
        {
            get => this.footage;
            set
            {
                if (this.footage == value)
                {
                    return;
                }

                this.footage = value;
                RaisePropertyChanged(nameof(this.BedBathSqFeet));
                // Footage feeds both the combined line and the grouped square-footage text.
                RaisePropertyChanged(nameof(this.FormattedSqFootage));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Bath goes through ToHumanReadableFormat before invariant formatting and then gets the
        /// "ba" suffix; FormattedBedrooms below prints Beds as it is, for example 3 gives "3 bd".
        /// </summary>
        public string FormattedBathrooms =>
            $"{this.Bath.ToHumanReadableFormat().ToString(CultureInfo.InvariantCulture)} ba";

        public string FormattedBedrooms =>
            $"{this.Beds.ToString(CultureInfo.InvariantCulture)} bd";

        /// <summary>
        /// C0 formats as currency with no decimals in the current culture, for example 350000
        /// becomes "$350,000" under en-US.
        /// </summary>
        public string FormattedListPrice => $"{this.Price:C0}";

        /// <summary>
        /// n0 adds group separators and drops decimals, for example 1800 gives "1,800 sqft" under
        /// en-US.
        /// </summary>
        public string FormattedSqFootage => $"{this.Footage:n0} sqft";

        public bool HasOpenHouse
        {
            get => this.hasOpenHouse;
            set
            {
                if (this.hasOpenHouse == value)
                {
                    return;
                }

                this.hasOpenHouse = value;
                RaisePropertyChanged();
            }
        }

        public IEnumerable<SavedHomeRating> HomeRating
        {
            get => this.homeRating;
            set
            {
                // For list instances, Equals compares references, so any new sequence is stored
                // and notified, even one with the same entries.
                if (Equals(HomeRating, value))
                {
                    return;
                }

                this.homeRating = value;
                RaisePropertyChanged();
            }
        }

        public DispositionId Id
        {
            get => this.id;
            set
            {
                if (this.id == value)
                {
                    return;
                }

                this.id = value;
                RaisePropertyChanged();
            }
        }

        public string Image
        {
            get => this.image;
            set
            {
                if (string.Equals(this.image, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.image = value;
                RaisePropertyChanged(nameof(DefaultImage));
                RaisePropertyChanged();
            }
        }

        public bool IsFavorite
        {
            get => this.isFavorite;
            set
            {
                if (this.isFavorite == value)
                {
                    return;
                }

                this.isFavorite = value;
                RaisePropertyChanged();
            }
        }

        public bool IsInstantAccess
        {
            get => this.isInstantAccess;
            set
            {
                if (this.isInstantAccess == value)
                {
                    return;
                }

                this.isInstantAccess = value;
                RaisePropertyChanged();
            }
        }

        public bool IsLanvilioHome
        {
            get => this.isLanvilioHome;
            set
            {
                if (this.isLanvilioHome == value)
                {
                    return;
                }

                this.isLanvilioHome = value;
                RaisePropertyChanged();
            }
        }

        public string ListedTimeOnMarket
        {
            get
            {
                if (!this.ListingDate.HasValue)
                    return null;

                // Subtracting the listing date at midnight from the current local time and taking
                // whole Days counts calendar days. Listed two days ago at any hour gives 2 and
                // "Listed 2 days ago", while the same day gives 0 and "Listed Today".
                var daysOnMarket = (DateTime.Now - this.ListingDate.Value.Date).Days;
                switch (daysOnMarket)
                {
                    case 0:
                        return "Listed Today";
                    case 1:
                        return "Listed 1 day ago";
                    default:
                        return string.Format("Listed {0} days ago", daysOnMarket);
                }
            }
        }

        public string OpenHouseLabel
        {
            get => this.openHouseLabel;
            set
            {
                if (string.Equals(this.openHouseLabel, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.openHouseLabel = value;
                RaisePropertyChanged();
            }
        }

        public double Price
        {
            get => this.price;
            set
            {
                if (this.price == value)
                {
                    return;
                }

                this.price = value;
                RaisePropertyChanged(nameof(this.FormattedListPrice));
                RaisePropertyChanged();
            }
        }

        public int? Rating
        {
            get => this.rating;
            set
            {
                // Equals on two nullable ints compares their values, and two nulls count as equal,
                // so only a real change notifies.
                if (Equals(this.Rating, value))
                {
                    return;
                }

                this.rating = value;
                RaisePropertyChanged();
            }
        }

        public ObservableRangeCollection<SavedHomeTagChip> SavedHomeTags
        {
            get => this.savedHomeTags;
            set
            {
                // Equals compares collection references here, so assigning a new collection always
                // notifies, even one with the same chips.
                if (Equals(SavedHomeTags, value))
                {
                    return;
                }

                this.savedHomeTags = value;
                RaisePropertyChanged();
            }
        }

        public bool ShouldShowRatings
        {
            get => this.shouldShowRatings;
            set
            {
                if (this.shouldShowRatings == value)
                {
                    return;
                }

                this.shouldShowRatings = value;
                RaisePropertyChanged();
            }
        }

        public bool ShouldShowTags
        {
            get => this.shouldShowTags;
            set
            {
                if (this.shouldShowTags == value)
                {
                    return;
                }

                this.shouldShowTags = value;
                RaisePropertyChanged();
            }
        }

        public string Slug
        {
            get => this.slug;
            set
            {
                if (string.Equals(this.slug, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.slug = value;
                RaisePropertyChanged();
            }
        }

        public DispositionSource Source
        {
            get => this.source;
            set
            {
                if (this.source == value)
                {
                    return;
                }

                this.source = value;
                RaisePropertyChanged();
            }
        }

        public string State
        {
            get => this.state;
            set
            {
                if (string.Equals(this.state, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.state = value;
                RaisePropertyChanged(nameof(this.CityStateZip));
                RaisePropertyChanged();
            }
        }

        public string Status
        {
            get => this.status;
            set
            {
                if (string.Equals(this.status, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.status = value;

                // FormattedStatus is derived from Status, so it is announced whenever Status
                // changes.
                RaisePropertyChanged(nameof(FormattedStatus));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Status passes through HumanizeString on every read; nothing is cached.
        /// </summary>
        public string FormattedStatus => Status.HumanizeString();

        public IEnumerable<string> Tags
        {
            get => this.tags;
            set
            {
                // Tags holds a list from ToList, so a new list replaces the old one and notifies
                // even when the entries are the same.
                if (Equals(Tags, value))
                {
                    return;
                }

                this.tags = value;
                RaisePropertyChanged();
            }
        }

        public string Zipcode
        {
            get => this.zipcode;
            set
            {
                if (string.Equals(this.zipcode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.zipcode = value;
                RaisePropertyChanged(nameof(this.CityStateZip));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// As an expression-bodied property, this builds five new entries with Value and Label 1 to
        /// 5 on every access, so SetupHomeRating can change them without affecting later calls.
        /// </summary>
        private static ObservableCollection<SavedHomeRating> _defaultHomeRatings => new ObservableCollection<SavedHomeRating>
        {
            new SavedHomeRating {Value = 1, Label = 1.ToString()},
            new SavedHomeRating {Value = 2, Label = 2.ToString()},
            new SavedHomeRating {Value = 3, Label = 3.ToString()},
            new SavedHomeRating {Value = 4, Label = 4.ToString()},
            new SavedHomeRating {Value = 5, Label = 5.ToString()}
        };

        private static ObservableRangeCollection<SavedHomeTagChip> _defaultTags => new ObservableRangeCollection<SavedHomeTagChip>
        {
            new SavedHomeTagChip { Label = AppResources.AddSavedHomeDefaultTagPrice},
            new SavedHomeTagChip { Label = AppResources.AddSavedHomeDefaultTagLocation},
            new SavedHomeTagChip { Label = AppResources.AddSavedHomeDefaultTagSize}
        };

        /// <summary>
        /// Set only in the constructor; ListedTimeOnMarket returns null when it has no value.
        /// </summary>
        private DateTime? ListingDate { get; }
        
        private async Task ExecuteDirectionsCommand(object summary)
        {
            try
            {
                // The parameter is matched by pattern, so a null or differently typed argument
                // simply does nothing.
                if (summary is ListingViewViewModel listingSummary)
                {
                    // The address is joined as "Address, City, State Zip" and URL-encoded, which
                    // turns spaces into '+' and commas into "%2C" before it reaches OpenInMaps.
                    var address = $"{listingSummary.Address}, {listingSummary.City}, {listingSummary.State} {listingSummary.Zipcode}";
                    _Logger.Log("ListingDirectionsTapped");
                    await this._PlatformHelpers.OpenInMaps(WebUtility.UrlEncode(address));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed maps launch leaves the
                // command usable.
                _Logger.Error("ExecuteDirectionsCommand failed to fetch directions", ex);
            }
        }
        
        private async Task ExecuteFavoriteTappedAsync()
        {
            // Without stored user info, the tap opens the login modal for this listing and saves
            // nothing.
            if (_Preferences.UserInfo.IsNull())
            {
                await ShowLoginModalPageAsync(this._listingSummary);
                return;
            }

            if (!IsFavorite)
            {
                SetBusyFlag(true, AppResources.SavingHomeLoadingMessage);
                
                // The requested state is the opposite of the current one, and the returned value
                // becomes the new IsFavorite, so a successful save shows up as IsFavorite turning
                // true.
                IsFavorite = await _favorites.SaveFavorite(_listingSummary, !IsFavorite, "ListingViewViewModel");
                
                // The busy indicator is cleared before any modal or toast is shown.
                SetBusyFlag(false);
                if (IsFavorite)
                {
                    // After a successful save, the saved-home modal opens for the same summary,
                    // and the add is logged once that call completes.
                    await ShowAddSavedHomeModalPageAsync(_listingSummary,"ListingViewViewModel");
                    _Logger.Log("SavedHome_Add_Selected", new Dictionary<string, string> { {"listingId", _listingSummary.Id.ToString() }});
                }
                else
                {
                    MessagingService.SendMessage(
                        "ShowToastMessage", 
                        new ShowToastParams { Message = AppResources.SaveHomeFailureMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Red });
                }
            }
            else
            {
                SetBusyFlag(true, AppResources.RemovingSavedHomeLoadingMessage);

                // Here the request is false; a successful removal returns false, so IsFavorite
                // staying true means the service reported failure.
                IsFavorite = await _favorites.SaveFavorite(_listingSummary, !IsFavorite, "ListingViewViewModel");
                
                SetBusyFlag(false);
                if (!IsFavorite)
                {
                    MessagingService.SendMessage(
                        "ShowToastMessage", 
                        new ShowToastParams { Message = AppResources.RemoveSavedHomeSuccessToastMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Green });

                    _Logger.Log("SavedHome_Remove_Selected", new Dictionary<string, string> { {"listingId", _listingSummary.Id.ToString() }});
                }
                else
                {
                    MessagingService.SendMessage(
                        "ShowToastMessage", 
                        new ShowToastParams { Message = AppResources.UnsaveHomeFailureMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Red });
                }
            }
        }

        private void FavoritesOnListingFavoriteAdded(object sender, string listingId)
        {
            // Ids are compared as strings, so the event argument must equal the text that this
            // summary's Id produces through ToString.
            if (listingId == this._listingSummary.Id.ToString())
            {
                IsFavorite = true;
            }
        }

        private void FavoritesOnListingFavoriteRemoved(object sender, string listingId)
        {
            if (listingId == this._listingSummary.Id.ToString())
            {
                IsFavorite = false;
            }
        }
        
        /// <summary>
        /// Returns null for a missing rating; the constructor avoids that path by building its own
        /// single entry when Rating has no value.
        /// </summary>
        private IEnumerable<SavedHomeRating> SetupHomeRating(int? rating)
        {
            if (!rating.HasValue) return null;

            var myRatings = _defaultHomeRatings;

            // Stores the rating through the property; when it already equals Rating, the setter
            // returns without notifying.
            Rating = rating;
            
            // A rating of 3 enables entries 0 to 2 and sets each one's Value and Label to 3 and
            // "3"; entries 3 and 4 keep their own Value and Label of 4 and 5.
            for (var i = 1; i <= rating; i++)
            {
                myRatings[i - 1].Enabled = true;
                myRatings[i - 1].Value = rating.Value;
                myRatings[i - 1].Label = rating.ToString();
            }

            return myRatings;
        }

        private void UpdateInstantAccessState()
        {
            // The recompute is handed to RunOnUi and uses the same rule as the constructor: the
            // settings flag and the listing flag must both be true.
            RunOnUi(() =>
            {
                IsInstantAccess = this._SettingsService.InstantAccessEnabled && this._listingSummary.IsInstantAccess;
            });
        }
        
        private IEnumerable<SavedHomeTagChip> UpdateSavedHomeTags(IEnumerable<string> tags, bool selectUserTags = true)
        {
            // SavedHomeTags is reset to an empty collection first, so the chips are rebuilt from
            // the given tags alone.
            SavedHomeTags = new ObservableRangeCollection<SavedHomeTagChip>();

            // For null or empty tags, the caller receives a fresh empty collection while
            // SavedHomeTags keeps the empty one just assigned.
            if (tags is null || !tags.Any())
            {
                return new ObservableCollection<SavedHomeTagChip>();
            }

            var existing = tags.Where(t => SavedHomeTags.Any(s => s.Label == t));

            foreach (var tag in SavedHomeTags)
            {
                if (!tag.Selected && existing.Any(t => t == tag.Label))
                {
                    tag.Selected = true;
                }
            }
            
            // creates is evaluated lazily while chips are being added, so each tag is checked
            // against the chips already added. A tag that appears twice, such as "x" and "x",
            // yields a single chip.
            var creates = tags.Where(t => SavedHomeTags.All(s => s.Label != t));

            foreach (var create in creates)
            {
                // New chips are marked user-created and have Selected set from selectUserTags,
                // which the constructor passes as true.
                SavedHomeTags.Add(new SavedHomeTagChip{IsUserCreatedTag = true, Label = create, Selected = selectUserTags});
            }

            // Returns the same instance now held in SavedHomeTags, which the constructor then
            // copies into a new collection.
            return SavedHomeTags;
        }
    }
}

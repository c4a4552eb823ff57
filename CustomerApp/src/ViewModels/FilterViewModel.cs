/*
 * Backs a listing filter screen by holding a ListingsFilters object and writing the user's choices
 * back into it. For bedrooms, bathrooms, square footage, lot size and year built it exposes label
 * lists, and for all but year built it also exposes index-aligned value lists. The constructor
 * loads filters from the filter repository, and Init may replace them with a saved search's
 * filters before calling SetupData. SetupData builds every option list and then maps the current
 * filter values onto selected labels and stepper indexes; it must run in that order because the
 * mapping indexes into the lists. Each picker opens an action sheet whose callback command finds
 * the chosen label's index and stores the matching value in CurrentFilters. Done stores the
 * filters, broadcasts them and closes the screen, while the save-search commands check a name,
 * geocode the map centre and save or update a search through the repository.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Converters;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.CustomControls;
using CustomerApp.Helpers;
using CustomerApp.Resx;
using KellermanSoftware.CompareNetObjects;
using MvvmHelpers;
using UXDivers.Grial;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    /// <summary>
    /// Uses the logger, popup service, navigation, messaging, preferences and busy flag from
    /// BaseViewModel. The picker callbacks and stepper methods write to CurrentFilters without a
    /// null check, so they rely on it having been loaded by the constructor or by
    /// SetupCurrentFilters.
    /// </summary>
    public class FilterViewModel : BaseViewModel
    {
        /// <summary>
        /// Source and store of the active filters; it also carries out the calls that save, update
        /// and reset searches.
        /// </summary>
        private readonly IFilterRepository _FilterRepository;
        /// <summary>
        /// Supplies the culture used to format the lot-size labels.
        /// </summary>
        private readonly ICultureService _CultureService;
        private readonly IPlatformHelpers _platformHelpers;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Reverse-geocodes the centre of the map boundary when a new search is saved.
        /// </summary>
        private readonly IPlaces _places;

        /// <summary>
        /// Private wrapper over _minimumPrice1 that notifies both MinimumPrice and itself, so bound
        /// views also refresh the public fallback value.
        /// </summary>
        private double? _minimumPrice
        {
            get => _minimumPrice1;
            set
            {
                if (Equals(_minimumPrice, value)) return;
                _minimumPrice1 = value;
                RaisePropertyChanged(nameof(MinimumPrice));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Prefers the price held in CurrentFilters and falls back to the local field only when
        /// that price is null or CurrentFilters is null. For example, a CurrentFilters.MinimumPrice
        /// of 150000 yields 150000 whatever the field holds.
        /// </summary>
        public double? MinimumPrice => (CurrentFilters?.MinimumPrice.HasValue ?? false) ? CurrentFilters.MinimumPrice.Value : _minimumPrice;

        private double? _maximumPrice
        {
            get => _maximumPrice1;
            set
            {
                if (Equals(_maximumPrice, value)) return;
                _maximumPrice1 = value;
                RaisePropertyChanged(nameof(MaximumPrice));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Follows the same rule as MinimumPrice, using CurrentFilters.MaximumPrice and
        /// _maximumPrice.
        /// </summary>
        public double? MaximumPrice => (CurrentFilters?.MaximumPrice.HasValue ?? false) ? CurrentFilters.MaximumPrice.Value : _maximumPrice;

        /// <summary>
        /// Records the last value written through SingleStoryOnly; the public getter does not read
        /// it.
        /// </summary>
        private bool _singleStoryOnly
        {
            get => _singleStoryOnly1;
            set
            {
                if (_singleStoryOnly1 == value) return;

                _singleStoryOnly1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Derived from the filters rather than stored: it is true exactly when CurrentFilters
        /// exists and HousePlan is non-empty, so any house plan value loaded from elsewhere reads
        /// as single-story on.
        /// </summary>
        public bool SingleStoryOnly
        {
            get => CurrentFilters.IsNotNull() && CurrentFilters.HousePlan.IsNotNullOrEmpty();
            set
            {
                // Compares against the private flag rather than the getter, so HousePlan is
                // rewritten whenever the flag changes, even if the getter already reported the new
                // value.
                if (_singleStoryOnly != value)
                {
                    _singleStoryOnly = value;
                    if (CurrentFilters.IsNotNull())
                    {
                        // Turning the option on writes a fixed comma-separated house plan list.
                        // Turning it off clears HousePlan to null, which makes the getter return
                        // false.
                        CurrentFilters.HousePlan = _singleStoryOnly ? "1.00,1-Story,1-Story with basement" : null;
                    }

                    RaisePropertyChanged("SingleStoryOnly");
                }
            }
        }

        /// <summary>
        /// Minimum-bathroom values index-aligned with FormattedBathrooms; index 0 is null and means
        /// no minimum.
        /// </summary>
        public ObservableCollection<double?> Bathrooms
        {
            get => _bathrooms;
            set
            {
                if (Equals(Bathrooms, value)) return;
                _bathrooms = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Minimum-bedroom values index-aligned with FormattedBedrooms in the same way, with null
        /// at index 0.
        /// </summary>
        public ObservableCollection<int?> Bedrooms
        {
            get => _bedrooms;
            set
            {
                if (Equals(Bedrooms, value)) return;
                _bedrooms = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// These expression-bodied properties build a new AsyncCommand on each read. The picker
        /// methods pass one to the action sheet as its callback, and the sheet calls it with the
        /// chosen item.
        /// </summary>
        public IAsyncCommand<ActionSheetItem> ChangeMaxSqFtCommand => new AsyncCommand<ActionSheetItem>(ChangeMaxSqFtValue);
        public IAsyncCommand<ActionSheetItem> ChangeMinSqFtCommand => new AsyncCommand<ActionSheetItem>(ChangeMinSqFtValue);
        public IAsyncCommand<ActionSheetItem> ChangeMinLotSizeCommand => new AsyncCommand<ActionSheetItem>(ChangeMinLotSizeValue);
        public IAsyncCommand<ActionSheetItem> ChangeMaxLotSizeCommand => new AsyncCommand<ActionSheetItem>(ChangeMaxLotSizeValue);
        public IAsyncCommand<ActionSheetItem> ChangeMinYearBuiltCommand => new AsyncCommand<ActionSheetItem>(ChangeMinYearBuiltValue);
        public IAsyncCommand<ActionSheetItem> ChangeMaxYearBuiltCommand => new AsyncCommand<ActionSheetItem>(ChangeMaxYearBuiltValue);
        /// <summary>
        /// Assigned once in the constructor, like the other get-only commands.
        /// </summary>
        public IAsyncCommand CloseCommand { get; }
        public IAsyncCommand UpdateSavedSearchCommand { get; }
        /// <summary>
        /// These properties have no backing fields and read through CurrentFilters, so replacing
        /// the filter object raises a change notification for each of them. Any new property
        /// derived from CurrentFilters must be notified here as well, or views keep showing the old
        /// value.
        /// </summary>
        public ListingsFilters CurrentFilters
        {
            get => _currentFilters;
            set
            {
                if (Equals(_currentFilters, value)) return;
                _currentFilters = value;
                RaisePropertyChanged(nameof(MinimumPrice));
                RaisePropertyChanged(nameof(MaximumPrice));
                RaisePropertyChanged(nameof(SingleStoryOnly));
                RaisePropertyChanged(nameof(IncludeSfdHomes));
                RaisePropertyChanged(nameof(IncludeMulitFamilyHomes));
                RaisePropertyChanged(nameof(IncludeTownhomes));
                RaisePropertyChanged(nameof(IncludeCondos));
                RaisePropertyChanged(nameof(IncludeApartments));
                RaisePropertyChanged(nameof(IncludeManufacturedHomes));
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The constructor assigns ExecuteDoneCommandAsync to this command.
        /// </summary>
        public IAsyncCommand DoneCommand
        {
            get => _doneCommand;
            set
            {
                if (Equals(_doneCommand, value)) return;
                _doneCommand = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Labels for the bathroom stepper; the index of a label selects the value at the same
        /// index in Bathrooms.
        /// </summary>
        public ObservableCollection<string> FormattedBathrooms
        {
            get => _formattedBathrooms;
            set
            {
                if (Equals(FormattedBathrooms, value)) return;
                _formattedBathrooms = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Labels for the bedroom stepper, index-aligned with Bedrooms.
        /// </summary>
        public ObservableCollection<string> FormattedBedrooms
        {
            get => _formattedBedrooms;
            set
            {
                if (Equals(FormattedBedrooms, value)) return;
                _formattedBedrooms = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Maximum square-footage labels. SetupSqFeet fills this list with the same entries as
        /// FormattedMinSqFeet, and the maximum picker relies on that when it trims the list by the
        /// minimum's index.
        /// </summary>
        public ObservableCollection<string> FormattedMaxSqFeet
        {
            get => _formattedMaxSqFeet;
            set
            {
                if (Equals(FormattedMaxSqFeet, value)) return;
                _formattedMaxSqFeet = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Minimum square-footage labels, index-aligned with MinSqFeet.
        /// </summary>
        public ObservableCollection<string> FormattedMinSqFeet
        {
            get => _formattedMinSqFeet;
            set
            {
                if (Equals(FormattedMinSqFeet, value)) return;
                _formattedMinSqFeet = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Minimum lot-size labels, index-aligned with MinLotSize, which holds the values in square
        /// feet.
        /// </summary>
        public ObservableCollection<string> FormattedMinLotSize
        {
            get => _formattedMinLotSize;
            set
            {
                if (Equals(FormattedMinLotSize, value)) return;
                _formattedMinLotSize = value;
                RaisePropertyChanged();
            }
        }
        public ObservableCollection<string> FormattedMaxLotSize
        {
            get => _formattedMaxLotSize;
            set
            {
                if (Equals(FormattedMaxLotSize, value)) return;
                _formattedMaxLotSize = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Year labels. The chosen year is parsed from this text, because there is no parallel
        /// value list.
        /// </summary>
        public ObservableCollection<string> FormattedMinYearBuilt
        {
            get => _formattedMinYearBuilt;
            set
            {
                if (Equals(FormattedMinYearBuilt, value)) return;
                _formattedMinYearBuilt = value;
                RaisePropertyChanged();
            }
        }
        public ObservableCollection<string> FormattedMaxYearBuilt
        {
            get => _formattedMaxYearBuilt;
            set
            {
                if (Equals(FormattedMaxYearBuilt, value)) return;
                _formattedMaxYearBuilt = value;
                RaisePropertyChanged();
            }
        }
        public IAsyncCommand LearnMoreCommand { get; }
        /// <summary>
        /// Values for the maximum square-footage picker, index-aligned with FormattedMaxSqFeet.
        /// </summary>
        public ObservableCollection<int?> MaxSqFeet
        {
            get => _maxSqFeet;
            set
            {
                if (Equals(MaxSqFeet, value)) return;
                _maxSqFeet = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Opens the maximum square-footage action sheet, trimmed to the options at or above the
        /// chosen minimum.
        /// </summary>
        public IAsyncCommand MaxSqFtTappedCommand => new AsyncCommand(ExecuteMaxSqFtTappedCommand);

        /// <summary>
        /// Values for the minimum square-footage picker; index 0 is null, meaning any size.
        /// </summary>
        public ObservableCollection<int?> MinSqFeet
        {
            get => _minSqFeet;
            set
            {
                if (Equals(MinSqFeet, value)) return;
                _minSqFeet = value;
                RaisePropertyChanged();
            }
        }

        public IAsyncCommand MinSqFtTappedCommand => new AsyncCommand(ExecuteMinSqFtTappedCommandAsync);

        /// <summary>
        /// Minimum lot sizes in square feet, including the acre options after conversion.
        /// </summary>
        public ObservableCollection<int?> MinLotSize
        {
            get => _minLotSize;
            set
            {
                if (Equals(MinLotSize, value)) return;
                _minLotSize = value;
                RaisePropertyChanged();
            }
        }

        public IAsyncCommand MinLotSizeTappedCommand => new AsyncCommand(ExecuteMinLotSizeTappedCommandAsync);

        public ObservableCollection<int?> MaxLotSize
        {
            get => _maxLotSize;
            set
            {
                if (Equals(MaxLotSize, value)) return;
                _maxLotSize = value;
                RaisePropertyChanged();
            }
        }

        public IAsyncCommand MaxLotSizeTappedCommand => new AsyncCommand(ExecuteMaxLotSizeTappedCommandAsync);

        public IAsyncCommand MinYearBuiltTappedCommand => new AsyncCommand(ExecuteMinYearBuiltTappedCommandAsync);

        public IAsyncCommand MaxYearBuiltTappedCommand => new AsyncCommand(ExecuteMaxYearBuiltTappedCommandAsync);

        /// <summary>
        /// The constructor assigns ResetFiltersAsync, which clears the stored filters, rebuilds the
        /// pickers and closes the screen.
        /// </summary>
        public IAsyncCommand ResetFilters
        {
            get => _resetFilters;
            set
            {
                if (Equals(_resetFilters, value)) return;
                _resetFilters = value;
                RaisePropertyChanged(nameof(ResetFilters));
            }
        }

        /// <summary>
        /// Label currently shown for the bathroom stepper. The comparison is ordinal, so only an
        /// exact change in the text raises a notification.
        /// </summary>
        public string SelectedFormattedBathrooms
        {
            get => _selectedFormattedBathrooms;
            set
            {
                if (string.Equals(_selectedFormattedBathrooms, value, StringComparison.Ordinal)) return;
                _selectedFormattedBathrooms = value;
                RaisePropertyChanged();
            }
        }
        public string SelectedFormattedBedrooms
        {
            get => _selectedFormattedBedrooms;
            set
            {
                if (string.Equals(_selectedFormattedBedrooms, value, StringComparison.Ordinal)) return;
                _selectedFormattedBedrooms = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Label of the chosen maximum square footage, set by the picker callback and by
        /// SetupCurrentFilters.
        /// </summary>
        public string SelectedFormattedMaximumSqFeet
        {
            get => _selectedFormattedMaximumSqFeet;
            set
            {
                if (string.Equals(_selectedFormattedMaximumSqFeet, value, StringComparison.Ordinal)) return;
                _selectedFormattedMaximumSqFeet = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Label of the chosen minimum square footage. The maximum picker compares it with the Any
        /// text to decide whether to trim its options.
        /// </summary>
        public string SelectedFormattedMinSquareFeet
        {
            get => _selectedFormattedMinSquareFeet;
            set
            {
                if (string.Equals(_selectedFormattedMinSquareFeet, value, StringComparison.Ordinal)) return;
                _selectedFormattedMinSquareFeet = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Label of the chosen minimum lot size. The maximum lot-size picker uses its index to trim
        /// its options.
        /// </summary>
        public string SelectedFormattedMinimumLotSize
        {
            get => _selectedFormattedMinimumLotSize;
            set
            {
                if (string.Equals(_selectedFormattedMinimumLotSize, value, StringComparison.Ordinal)) return;
                _selectedFormattedMinimumLotSize = value;
                RaisePropertyChanged();
            }
        }
        public string SelectedFormattedMaximumLotSize
        {
            get => _selectedFormattedMaximumLotSize;
            set
            {
                if (string.Equals(_selectedFormattedMaximumLotSize, value, StringComparison.Ordinal)) return;
                _selectedFormattedMaximumLotSize = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Holds the year label itself; ChangeMinYearBuiltValue parses the year from this text.
        /// </summary>
        public string SelectedFormattedMinimumYearBuilt
        {
            get => _selectedFormattedMinimumYearBuilt;
            set
            {
                if (string.Equals(_selectedFormattedMinimumYearBuilt, value, StringComparison.Ordinal)) return;
                _selectedFormattedMinimumYearBuilt = value;
                RaisePropertyChanged();
            }
        }
        public string SelectedFormattedMaximumYearBuilt
        {
            get => _selectedFormattedMaximumYearBuilt;
            set
            {
                if (string.Equals(_selectedFormattedMaximumYearBuilt, value, StringComparison.Ordinal)) return;
                _selectedFormattedMaximumYearBuilt = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Returns false when the settings service reports instant access as disabled or not set.
        /// </summary>
        public bool ShowInstantAccessInfo => _settingsService?.InstantAccessEnabled == true;

        /// <summary>
        /// Set in the constructor to ShowSaveSearchModalAsync, which checks login and filter
        /// changes before opening the modal.
        /// </summary>
        public IAsyncCommand ShowSaveSearchModalCommand
        {
            get => _showSaveSearchModalCommand;
            set
            {
                if (Equals(_showSaveSearchModalCommand, value)) return;
                _showSaveSearchModalCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set in the constructor to SaveSearchAsync, which creates a new saved search.
        /// </summary>
        public IAsyncCommand SaveSearchCommand
        {
            get => _saveSearchCommand;
            set
            {
                if (Equals(_saveSearchCommand, value)) return;
                _saveSearchCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A plain synchronous Command, because CloseSaveSearchModal returns void.
        /// </summary>
        public ICommand CloseSaveSearchModalCommand
        {
            get => _closeSaveSearchModalCommand;
            set
            {
                if (Equals(_closeSaveSearchModalCommand, value)) return;
                _closeSaveSearchModalCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Bound to the visibility of the save-search modal. ShowSaveSearchModalAsync sets it to
        /// true, and CloseSaveSearchModal sets it to false.
        /// </summary>
        public bool ShouldShowSaveSearchModal
        {
            get => _shouldShowSaveSearchModal;
            set
            {
                if (_shouldShowSaveSearchModal == value) return;
                _shouldShowSaveSearchModal = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Name typed in the save-search modal. SaveSearchAsync checks it, and it is sent as the
        /// new name when a search is updated.
        /// </summary>
        public string SavedSearchName
        {
            get => _savedSearchName;
            set
            {
                if (string.Equals(_savedSearchName, value, StringComparison.Ordinal)) return;
                _savedSearchName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The saved search loaded for editing. CreateSavedSearchRequest reads its id and location
        /// from here, so the update path depends on Init having set it.
        /// </summary>
        private SavedSearchResponse _savedSearchResponse
        {
            get => _savedSearchResponse1;
            set
            {
                if (Equals(_savedSearchResponse1, value)) return;
                _savedSearchResponse1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set only when Init receives EditSavedSearchData; it decides which title ModalTitle
        /// shows.
        /// </summary>
        public bool EditingSavedSearch
        {
            get => _editingSavedSearch;
            set
            {
                if (_editingSavedSearch == value) return;
                _editingSavedSearch = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Holds either the edit-saved-search title or the filter label, as chosen in Init.
        /// </summary>
        public string ModalTitle
        {
            get => _modalTitle;
            set
            {
                if (string.Equals(_modalTitle, value, StringComparison.Ordinal)) return;
                _modalTitle = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Backing wrapper for the bedroom segment index. It also notifies the public property, so
        /// a direct write still refreshes the view.
        /// </summary>
        private int _selectedSegmentBedrooms
        {
            get => _selectedSegmentBedrooms1;
            set
            {
                if (_selectedSegmentBedrooms == value) return;
                _selectedSegmentBedrooms1 = value;
                RaisePropertyChanged(nameof(SelectedSegmentBedrooms));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A new index takes effect immediately: ExecuteBedroomStepperCommand copies the label and
        /// value at that index into the selection and into CurrentFilters. An unchanged index
        /// returns early, so the filter is not rewritten.
        /// </summary>
        public int SelectedSegmentBedrooms
        {
            get => _selectedSegmentBedrooms;
            set
            {
                if (SelectedSegmentBedrooms == value) return;
                _selectedSegmentBedrooms = value;
                ExecuteBedroomStepperCommand(_selectedSegmentBedrooms);
                RaisePropertyChanged(nameof(SelectedSegmentBedrooms));
            }
        }

        /// <summary>
        /// Backing wrapper for the bathroom segment index, and it notifies the public property in
        /// the same way.
        /// </summary>
        private int _selectedSegmentBathrooms
        {
            get => _selectedSegmentBathrooms1;
            set
            {
                if (_selectedSegmentBathrooms == value) return;
                _selectedSegmentBathrooms1 = value;
                RaisePropertyChanged(nameof(SelectedSegmentBathrooms));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Works like SelectedSegmentBedrooms, but calls ExecuteBathroomStepperCommand with the new
        /// index.
        /// </summary>
        public int SelectedSegmentBathrooms
        {
            get => _selectedSegmentBathrooms;
            set
            {
                if (SelectedSegmentBathrooms == value) return;
                _selectedSegmentBathrooms = value;
                ExecuteBathroomStepperCommand(_selectedSegmentBathrooms);
                RaisePropertyChanged(nameof(SelectedSegmentBathrooms));
            }
        }

        /// <summary>
        /// Reads through CurrentFilters and returns false when it is null. The setter writes and
        /// logs only when the stored flag differs. With no filters loaded, setting true raises a
        /// notification but keeps nothing, and the getter still reports false.
        /// </summary>
        public bool IncludeSfdHomes
        {
            get => CurrentFilters?.IncludeSfdHomes ?? false;
            set
            {
                if (IncludeSfdHomes == value) return;
                if (CurrentFilters.IsNotNull() && CurrentFilters.IncludeSfdHomes != value)
                {
                    CurrentFilters.IncludeSfdHomes = value;
                    _Logger.Log("ChangedPropertyType_IncludeSfdHomes",
                        new Dictionary<string, string>
                        {
                            { "IncludeSfdHomes", value.ToString() }
                        });
                }

                RaisePropertyChanged(nameof(IncludeSfdHomes));
            }
        }

        /// <summary>
        /// Follows the IncludeSfdHomes pattern for the multi-family flag.
        /// </summary>
        public bool IncludeMulitFamilyHomes
        {
            get => CurrentFilters?.IncludeMulitFamilyHomes ?? false;
            set
            {
                if (IncludeMulitFamilyHomes == value) return;
                if (CurrentFilters.IsNotNull() && CurrentFilters.IncludeMulitFamilyHomes != value)
                {
                    CurrentFilters.IncludeMulitFamilyHomes = value;
                    _Logger.Log("ChangedPropertyType_IncludeMulitFamilyHomes",
                        new Dictionary<string, string>
                        {
                            { "IncludeMulitFamilyHomes", value.ToString() }
                        });
                }

                RaisePropertyChanged(nameof(IncludeMulitFamilyHomes));
            }
        }

        /// <summary>
        /// Follows the IncludeSfdHomes pattern for the townhome flag.
        /// </summary>
        public bool IncludeTownhomes
        {
            get => CurrentFilters?.IncludeTownhomes ?? false;
            set
            {
                if (IncludeTownhomes == value) return;
                if (CurrentFilters.IsNotNull() && CurrentFilters.IncludeTownhomes != value)
                {
                    CurrentFilters.IncludeTownhomes = value;
                    _Logger.Log("ChangedPropertyType_IncludeMulitFamilyHomes",
                        new Dictionary<string, string>
                        {
                            { "IncludeTownhomes", value.ToString()
                            }
                        });
                }

                RaisePropertyChanged(nameof(IncludeTownhomes));
            }
        }

        /// <summary>
        /// Follows the IncludeSfdHomes pattern for the condo flag.
        /// </summary>
        public bool IncludeCondos
        {
            get => CurrentFilters?.IncludeCondos ?? false;
            set
            {
                if (IncludeCondos == value) return;
                if (CurrentFilters.IsNotNull() && CurrentFilters.IncludeCondos != value)
                {
                    CurrentFilters.IncludeCondos = value;
                    _Logger.Log("ChangedPropertyType_IncludeCondos",
                        new Dictionary<string, string>
                        {
                            { "IncludeCondos", value.ToString() }
                        });
                }

                RaisePropertyChanged(nameof(IncludeCondos));
            }
        }

        /// <summary>
        /// Follows the IncludeSfdHomes pattern for the apartment flag.
        /// </summary>
        public bool IncludeApartments
        {
            get => CurrentFilters?.IncludeApartments ?? false;
            set
            {
                if (IncludeApartments == value) return;
                if (CurrentFilters.IsNotNull() && CurrentFilters.IncludeApartments != value)
                {
                    CurrentFilters.IncludeApartments = value;
                    _Logger.Log("ChangedPropertyType_IncludeApartments",
                        new Dictionary<string, string>
                        {
                            { "IncludeApartments", value.ToString() }
                        });
                }

                RaisePropertyChanged(nameof(IncludeApartments));
            }
        }

        /// <summary>
        /// Follows the IncludeSfdHomes pattern for the manufactured-home flag.
        /// </summary>
        public bool IncludeManufacturedHomes
        {
            get => CurrentFilters?.IncludeManufacturedHomes ?? false;
            set
            {
                if (IncludeManufacturedHomes == value) return;
                if (CurrentFilters.IsNotNull() && CurrentFilters.IncludeManufacturedHomes != value)
                {
                    CurrentFilters.IncludeManufacturedHomes = value;
                    _Logger.Log("ChangedPropertyType_IncludeManufacturedHomes",
                        new Dictionary<string, string>
                        {
                            { "IncludeManufacturedHomes", value.ToString() }
                        });
                }

                RaisePropertyChanged(nameof(IncludeManufacturedHomes));
            }
        }

        /// <summary>
        /// Callback that closes the hosting screen, supplied through Init. It stays null when Init
        /// receives anything else, and closing then does nothing.
        /// </summary>
        Action CloseAction
        {
            get => _closeAction;
            set
            {
                if (Equals(_closeAction, value)) return;
                _closeAction = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each dependency is required; a null one throws ArgumentNullException before any command
        /// is created.
        /// </summary>
        public FilterViewModel(IFilterRepository filterRepository,
            ICultureService cultureService,
            IPlatformHelpers platformHelpers,
            ISettingsService settingsService,
            IPlaces places)
        {
            _FilterRepository = filterRepository ?? throw new ArgumentNullException(nameof(filterRepository));
            _CultureService = cultureService ?? throw new ArgumentNullException(nameof(cultureService));
            _platformHelpers = platformHelpers ?? throw new ArgumentNullException(nameof(platformHelpers));
            _settingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            _places = places ?? throw new ArgumentNullException(nameof(places));

            DoneCommand = new AsyncCommand(ExecuteDoneCommandAsync);
            LearnMoreCommand = new AsyncCommand(ExecuteLearnMoreCommandAsync);
            CloseCommand = new AsyncCommand(ExecuteCloseCommandAsync);
            ResetFilters = new AsyncCommand(ResetFiltersAsync);
            UpdateSavedSearchCommand = new AsyncCommand(UpdateSavedSearchAsync);
            ShowSaveSearchModalCommand = new AsyncCommand(ShowSaveSearchModalAsync);
            SaveSearchCommand = new AsyncCommand(SaveSearchAsync);
            CloseSaveSearchModalCommand = new Command(CloseSaveSearchModal);

            // Loads the stored filters. Init may later replace them with the filters of a saved
            // search.
            CurrentFilters = _FilterRepository.GetFilters();
        }

        /// <summary>
        /// initData selects the mode. An Action only sets the close callback. EditSavedSearchData
        /// also sets the callback, keeps the saved search, converts it to filters, copies its name
        /// and marks the screen as editing. Any other value leaves the filters from the constructor
        /// in place.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is Action action)
            {
                CloseAction = action;
            }
            else if (initData is EditSavedSearchData data)
            {
                CloseAction = data.Action;
                _savedSearchResponse = data.SavedSearchResponse;
                CurrentFilters = ListingsFiltersConverter.ToListingFilters(_savedSearchResponse);
                SavedSearchName = _savedSearchResponse.Name;
                EditingSavedSearch = true;
            }

            // Evaluated after the branch above, so editing mode is already known.
            ModalTitle = EditingSavedSearch
                ? AppResources.EditSavedSearchTitle
                : AppResources.FloatingMapBarFilterLabel;

            // Must run once CurrentFilters is final, because SetupCurrentFilters maps its values
            // onto picker labels and stepper indexes.
            SetupData();
        }

        /// <summary>
        /// Each label list and its value list are built with the same length and order, and callers
        /// convert between them by index. For example, the label "2,500" is at index 4, so
        /// MinSqFeet[4] = 2500 becomes the filter value.
        /// </summary>
        private void SetupSqFeet()
        {
            FormattedMinSqFeet = new ObservableCollection<string>
            {
                AppResources.StringAnyText, "1,000", "1,500", "2,000", "2,500", "3,000", "3,500", "4,000", "4,500", "5,000"
            };
            MinSqFeet = new ObservableCollection<int?>
            {
                null, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000
            };

            FormattedMaxSqFeet = new ObservableCollection<string>
            {
                AppResources.StringAnyText, "1,000", "1,500", "2,000", "2,500", "3,000", "3,500", "4,000", "4,500", "5,000"
            };
            MaxSqFeet = new ObservableCollection<int?>
            {
                null, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000
            };
        }

        /// <summary>
        /// Task.Delay(0) returns a completed task, so the await continues without yielding. The
        /// chosen label is found in FormattedMinSqFeet, and the value at that index becomes
        /// MinimumSquareFootage; that value is null for the Any label. The item name must come from
        /// FormattedMinSqFeet, because any other name gives index -1 and the value lookup then
        /// fails.
        /// </summary>
        async Task ChangeMinSqFtValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedMinSquareFeet = item.ItemName;
            var currentIndex = FormattedMinSqFeet.IndexOf(item.ItemName);
            // Raised explicitly because the setter skips notification when the same label is
            // picked again; this refreshes the view in that case as well.
            RaisePropertyChanged(nameof(SelectedFormattedMinSquareFeet));
            CurrentFilters.MinimumSquareFootage = MinSqFeet[currentIndex];
            _Logger.Log("ChangeMinSqFt",
                new Dictionary<string, string>
                {
                    { "MinSqFt", MinSqFeet[currentIndex].ToString() }
                });
        }

        /// <summary>
        /// Mirrors ChangeMinSqFtValue for the maximum, using the maximum label and value lists.
        /// </summary>
        async Task ChangeMaxSqFtValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedMaximumSqFeet = item.ItemName;
            var currentIndex = FormattedMaxSqFeet.IndexOf(item.ItemName);
            RaisePropertyChanged(nameof(SelectedFormattedMaximumSqFeet));
            CurrentFilters.MaximumSquareFootage = MaxSqFeet[currentIndex];
            _Logger.Log("ChangeMaxSqFt",
                new Dictionary<string, string>
                {
                    { "MaxSqFt", MaxSqFeet[currentIndex].ToString() }
                });
        }

        /// <summary>
        /// Builds one unselected item with no icon for each minimum label, then pushes the sheet as
        /// a popup. The sheet later calls ChangeMinSqFtCommand with the chosen item.
        /// </summary>
        async Task ExecuteMinSqFtTappedCommandAsync()
        {
            var items = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var dat in FormattedMinSqFeet)
            {
                items.Add(new ActionSheetItem
                {
                    ItemName = dat,
                    IconName = "",
                    IsSelected = false
                });
            }

            var viewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = AppResources.StringMinSquareFeetLabel,
                Items = items,
                CallbackCommand = ChangeMinSqFtCommand,
            };
            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(viewModel, true);
        }

        async Task ExecuteMaxSqFtTappedCommand()
        {
            var items = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var dat in FormattedMaxSqFeet)
            {
                items.Add(new ActionSheetItem
                {
                    ItemName = dat,
                    IconName = "",
                    IsSelected = false
                });
            }

            // When a minimum is set, the list starts at the minimum's index, so no maximum below
            // it can be chosen. The index comes from the minimum list but is applied to the
            // maximum items, which works because both lists hold the same labels.
            if (SelectedFormattedMinSquareFeet != AppResources.StringAnyText)
            {
                var minIndex = FormattedMinSqFeet.IndexOf(SelectedFormattedMinSquareFeet);
                // count asks for one more item than remains after Skip, and Take stops at the end
                // of the sequence, so every item from the minimum onward is kept. For example,
                // "2,000" is at index 3 of 10, so count = 10 - 3 + 1 = 8; Skip(3) leaves 7 items
                // and all 7 are shown.
                var count = FormattedMinSqFeet.Count - minIndex + 1;
                items = new ObservableRangeCollection<ActionSheetItem>(items.Skip(minIndex).Take(count));
            }

            var viewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = AppResources.StringMaxSquareFeetLabel,
                Items = items,
                CallbackCommand = ChangeMaxSqFtCommand,
            };
            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(viewModel, true);
        }

        /// <summary>
        /// Bathroom labels and values are index-aligned, so "3+" at index 3 maps to a minimum of 3.
        /// </summary>
        void SetupBathrooms()
        {
            FormattedBathrooms = new ObservableCollection<string>
            {
                AppResources.StringAnyText, "1+", "2+", "3+", "4+", "5+"
            };
            Bathrooms = new ObservableCollection<double?>
            {
                null, 1, 2, 3, 4, 5
            };
        }

        /// <summary>
        /// value is the segment index and must lie between 0 and 5, or the list lookups throw. The
        /// label and numeric minimum at that index go into the selection and into CurrentFilters,
        /// so index 0 clears the minimum to null.
        /// </summary>
        void ExecuteBathroomStepperCommand(int value)
        {
            SelectedFormattedBathrooms = FormattedBathrooms[value];
            CurrentFilters.MinimumBathrooms = Bathrooms[value];
            _Logger.Log("BathroomsChanged",
                new Dictionary<string, string>
                {
                    { "BathroomsChanged", Bathrooms[value].ToString() }
                });
        }

        /// <summary>
        /// Bedroom labels and values share the same six-entry layout as the bathroom lists.
        /// </summary>
        void SetupBedrooms()
        {
            FormattedBedrooms = new ObservableCollection<string>
            {
                AppResources.StringAnyText, "1+", "2+", "3+", "4+", "5+"
            };
            Bedrooms = new ObservableCollection<int?>
            {
                null, 1, 2, 3, 4, 5
            };
        }

        /// <summary>
        /// Works like ExecuteBathroomStepperCommand but for bedrooms. For example, index 2 selects
        /// "2+" and sets MinimumBedrooms to 2.
        /// </summary>
        void ExecuteBedroomStepperCommand(int value)
        {
            SelectedFormattedBedrooms = FormattedBedrooms[value];
            CurrentFilters.MinimumBedrooms = Bedrooms[value];
            _Logger.Log("BedroomsChanged",
                new Dictionary<string, string>
                {
                    { "BedroomsChanged", Bedrooms[value].ToString() }
                });
        }

        /// <summary>
        /// Both year lists contain the same labels, and every label except the first parses as an
        /// integer. The maximum picker depends on both facts.
        /// </summary>
        void SetupYearBuilt()
        {
            FormattedMinYearBuilt = new ObservableCollection<string>
            {
                AppResources.StringAnyText,
                "1900",
                "1910",
                "1920",
                "1930",
                "1940",
                "1950",
                "1960",
                "1970",
                "1980",
                "1990",
                "2000",
                "2010",
                "2020",
                "2022"
            };
            FormattedMaxYearBuilt = new ObservableCollection<string>
            {
                AppResources.StringAnyText,
                "1900",
                "1910",
                "1920",
                "1930",
                "1940",
                "1950",
                "1960",
                "1970",
                "1980",
                "1990",
                "2000",
                "2010",
                "2020",
                "2022"
            };
        }

        /// <summary>
        /// The Any label maps to null, meaning no lower bound. Any other label is parsed, so "1950"
        /// becomes 1950. The log records the label text, so Any is logged as that label.
        /// </summary>
        async Task ChangeMinYearBuiltValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedMinimumYearBuilt = item.ItemName;
            RaisePropertyChanged(nameof(SelectedFormattedMinimumYearBuilt));
            CurrentFilters.MinimumYearBuilt = SelectedFormattedMinimumYearBuilt == AppResources.StringAnyText
                ? null
                : (int?)int.Parse(SelectedFormattedMinimumYearBuilt);
            _Logger.Log("ChangeMinYearBuilt",
                new Dictionary<string, string>
                {
                    { "MinYearBuilt", SelectedFormattedMinimumYearBuilt }
                });
        }

        /// <summary>
        /// Mirrors ChangeMinYearBuiltValue for the upper bound, setting MaximumYearBuilt.
        /// </summary>
        async Task ChangeMaxYearBuiltValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedMaximumYearBuilt = item.ItemName;
            RaisePropertyChanged(nameof(SelectedFormattedMaximumYearBuilt));
            CurrentFilters.MaximumYearBuilt = SelectedFormattedMaximumYearBuilt == AppResources.StringAnyText
                ? null
                : (int?)int.Parse(SelectedFormattedMaximumYearBuilt);
            _Logger.Log("ChangeMaxYearBuilt",
                new Dictionary<string, string>
                {
                    { "MaxYearBuilt", SelectedFormattedMaximumYearBuilt }
                });
        }

        /// <summary>
        /// Lists every year label; unlike the maximum picker, it is not trimmed by the other bound.
        /// </summary>
        async Task ExecuteMinYearBuiltTappedCommandAsync()
        {
            var items = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var dat in FormattedMinYearBuilt)
            {
                items.Add(new ActionSheetItem
                {
                    ItemName = dat,
                    IconName = "",
                    IsSelected = false
                });
            }

            var viewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = AppResources.StringMinAgeLabel,
                Items = items,
                CallbackCommand = ChangeMinYearBuiltCommand,
            };
            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(viewModel, true);
        }

        async Task ExecuteMaxYearBuiltTappedCommandAsync()
        {
            var items = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var dat in FormattedMaxYearBuilt)
            {
                items.Add(new ActionSheetItem
                {
                    ItemName = dat,
                    IconName = "",
                    IsSelected = false
                });
            }

            // Trims the maximum years to those at or after the chosen minimum, using the same Skip
            // and Take arithmetic as the square-footage picker. For example, "1950" is at index 6
            // of 15, so count = 15 - 6 + 1 = 10; Skip(6) leaves 9 items and all 9 are kept.
            if (SelectedFormattedMinimumYearBuilt != AppResources.StringAnyText)
            {
                var minIndex = FormattedMinYearBuilt.IndexOf(SelectedFormattedMinimumYearBuilt);
                var count = FormattedMinYearBuilt.Count - minIndex + 1;
                items = new ObservableRangeCollection<ActionSheetItem>(items.Skip(minIndex).Take(count));
            }

            var viewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = AppResources.StringMaxAgeLabel,
                Items = items,
                CallbackCommand = ChangeMaxYearBuiltCommand,
            };
            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(viewModel, true);
        }

        /// <summary>
        /// The labels mix square feet and acres, but every value is in square feet. At 43,560 sq ft
        /// per acre, the acre options of 0.25, 0.5, 1, 2 and 5 become 10890, 21780, 43560, 87120
        /// and 217800.
        /// </summary>
        void SetupLotSize()
        {
            // The "#####" format prints whole numbers without group separators, so 2000 shows as
            // 2000 followed by the square-feet text. The "n" format prints the fractions with the
            // culture's decimal separator and default number of decimals.
            FormattedMinLotSize = new ObservableCollection<string>
            {
                AppResources.StringAnyText,
                2000.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                3000.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                5000.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                7500.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                .25.ToString("n", _CultureService.CurrentCulture) + " " + AppResources.StringAcreText,
                .50.ToString("n", _CultureService.CurrentCulture) + " " + AppResources.StringAcreText,
                1.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringAcreText,
                2.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringAcresText,
                5.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringAcresText
            };

            // Index-aligned with FormattedMinLotSize; index 0 is null, meaning no minimum.
            MinLotSize = new ObservableCollection<int?>
            {
                null, 2000, 3000, 5000, 7500, 10890, 21780, 43560, 87120, 217800
            };

            // Built with the same labels as the minimum list, which the maximum picker's index
            // trimming requires.
            FormattedMaxLotSize = new ObservableCollection<string>
            {
                AppResources.StringAnyText,
                2000.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                3000.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                5000.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                7500.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringSqFtText,
                .25.ToString("n", _CultureService.CurrentCulture) + " " + AppResources.StringAcreText,
                .50.ToString("n", _CultureService.CurrentCulture) + " " + AppResources.StringAcreText,
                1.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringAcreText,
                2.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringAcresText,
                5.ToString("#####", _CultureService.CurrentCulture) + " " + AppResources.StringAcresText
            };

            // Index-aligned with FormattedMaxLotSize and identical to MinLotSize.
            MaxLotSize = new ObservableCollection<int?>
            {
                null, 2000, 3000, 5000, 7500, 10890, 21780, 43560, 87120, 217800
            };
        }

        /// <summary>
        /// Uses the same index mapping as the square-footage pickers. For example, the half-acre
        /// label sits at index 6, so MinLotSize[6] = 21780 square feet is stored.
        /// </summary>
        async Task ChangeMinLotSizeValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedMinimumLotSize = item.ItemName;
            var currentIndex = FormattedMinLotSize.IndexOf(item.ItemName);
            RaisePropertyChanged(nameof(SelectedFormattedMinimumLotSize));
            CurrentFilters.MinimumLotSize = MinLotSize[currentIndex];
            _Logger.Log("ChangeMinLotSize",
                new Dictionary<string, string>
                {
                    { "MinLotSize", MinLotSize[currentIndex].ToString() }
                });
        }

        /// <summary>
        /// Mirrors ChangeMinLotSizeValue for MaximumLotSize.
        /// </summary>
        async Task ChangeMaxLotSizeValue(ActionSheetItem item)
        {
            await Task.Delay(0);
            SelectedFormattedMaximumLotSize = item.ItemName;
            var currentIndex = FormattedMaxLotSize.IndexOf(item.ItemName);
            RaisePropertyChanged(nameof(SelectedFormattedMaximumLotSize));
            CurrentFilters.MaximumLotSize = MaxLotSize[currentIndex];
            _Logger.Log("ChangeMaxLotSize",
                new Dictionary<string, string>
                {
                    { "MaxLotSize", MaxLotSize[currentIndex].ToString() }
                });
        }

        /// <summary>
        /// Offers every minimum lot-size label and calls ChangeMinLotSizeCommand with the chosen
        /// one.
        /// </summary>
        async Task ExecuteMinLotSizeTappedCommandAsync()
        {
            var items = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var dat in FormattedMinLotSize)
            {
                items.Add(new ActionSheetItem
                {
                    ItemName = dat,
                    IconName = "",
                    IsSelected = false
                });
            }

            var viewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = AppResources.StringMinLotSizeLabel,
                Items = items,
                CallbackCommand = ChangeMinLotSizeCommand,
            };
            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(viewModel, true);
        }

        async Task ExecuteMaxLotSizeTappedCommandAsync()
        {
            var items = new ObservableRangeCollection<ActionSheetItem>();
            foreach (var dat in FormattedMaxLotSize)
            {
                items.Add(new ActionSheetItem
                {
                    ItemName = dat,
                    IconName = "",
                    IsSelected = false
                });
            }

            // Trims the maximum options to those at or above the chosen minimum. For example, a
            // minimum of 5000 sq ft is at index 3, so count is 8; Skip(3) leaves 7 items and all 7
            // are kept.
            if (SelectedFormattedMinimumLotSize != AppResources.StringAnyText)
            {
                var minIndex = FormattedMinLotSize.IndexOf(SelectedFormattedMinimumLotSize);
                var count = FormattedMinLotSize.Count - minIndex + 1;
                items = new ObservableRangeCollection<ActionSheetItem>(items.Skip(minIndex).Take(count));
            }

            var viewModel = new ActionSheetViewModel
            {
                ActionSheetTitle = AppResources.StringMaxLotSizeLabel,
                Items = items,
                CallbackCommand = ChangeMaxLotSizeCommand,
            };
            await CoreMethods.PushPopupPageModel<ActionSheetViewModel>(viewModel, true);
        }

        /// <summary>
        /// Runs the close callback if Init supplied one; otherwise it does nothing.
        /// </summary>
        private async Task ExecuteCloseCommandAsync()
        {
            CloseAction?.Invoke();
        }

        /// <summary>
        /// The steps run in order. First the filters are stored through the repository, then after
        /// a 250 ms wait the same object is broadcast as "FiltersChanged", and only then is the
        /// screen closed.
        /// </summary>
        private async Task ExecuteDoneCommandAsync()
        {
            UpdateFilters();
            await Task.Delay(250);
            MessagingService.SendMessage("FiltersChanged", CurrentFilters);
            await ExecuteCloseCommandAsync();
        }

        /// <summary>
        /// Meaningful only in editing mode, because the request is built from the saved search
        /// loaded in Init. The busy indicator is cleared before the result is checked, so it is off
        /// for both the error alert and the success path. A false response shows an error and
        /// leaves the modal open.
        /// </summary>
        async Task UpdateSavedSearchAsync()
        {
            SetBusyFlag(true, AppResources.SavingSearchLoadingMessage);
            var request = CreateSavedSearchRequest();
            var response = await _FilterRepository.UpdateSavedSearchAsync(request);
            SetBusyFlag(false, null);

            if (!response)
            {
                await _PopupService.DisplayAlertPopup(AppResources.TitleUhOh, AppResources.ButtonOk, AppResources.SaveSearchSaveError);
                return;
            }

            // On success, broadcasts "Saved Searches Updated", logs the id and name, hides the
            // modal and shows a toast for 5000 ms.
            MessagingService.SendMessage("Saved Searches Updated");
            _Logger.Log(
                "SavedSearch_Updated",
                new Dictionary<string, string>()
                {
                    {"requestId", request.Id.ToString()},
                    {"name", request.Name}
                });
            CloseSaveSearchModal();
            await _PopupService.DisplayToastNotification(
             $"Your search {SavedSearchName} has been saved!",
                "success", 5000);
        }

        /// <summary>
        /// Keeps the id and location of the loaded saved search and takes only the name and filters
        /// from this screen, so an update changes that same search rather than creating a new one.
        /// </summary>
        private SavedSearchRequest CreateSavedSearchRequest()
        {
            return new SavedSearchRequest
            {
                City = _savedSearchResponse.City,
                Filters = CurrentFilters.ToSearchFilters(),
                Id = _savedSearchResponse.Id,
                Name = SavedSearchName,
                State = _savedSearchResponse.State,
                ZipCode = _savedSearchResponse.ZipCode
            };
        }

        /// <summary>
        /// Opens the instant-access information page in the browser through the platform helper.
        /// </summary>
        private async Task ExecuteLearnMoreCommandAsync()
        {
            await _platformHelpers.OpenInBrowserAsync("https://www.homebuyer.example/instant-access/");
        }

        /// <summary>
        /// Setting CurrentFilters to null first makes SetupCurrentFilters, reached through
        /// SetupData, fetch the repository's filters after ResetFilters, so the pickers show the
        /// reset values. Any exception is logged and not rethrown, and in that case the screen
        /// stays open.
        /// </summary>
        private async Task ResetFiltersAsync()
        {
            try
            {
                CurrentFilters = null;
                _FilterRepository.ResetFilters(true);
                SetupData();
                await ExecuteCloseCommandAsync();
            }
            catch (Exception ex)
            {
                _Logger.Error("Reset Filters Failed", ex, "", 0);
            }
        }

        /// <summary>
        /// Users who are not logged in are sent to the login modal instead; a missing preferences
        /// object or token counts as not logged in. Filters equal to the defaults produce an error
        /// alert. Otherwise the name is cleared before the modal opens, so an earlier name is not
        /// shown again.
        /// </summary>
        async Task ShowSaveSearchModalAsync()
        {
            if (_Preferences?.AuthToken?.IsAuthenticated != true)
            {
                await ShowLoginModalPageAsync(null);
                return;
            }

            if (!HaveFiltersBeenModifiedForSaving())
            {
                await _PopupService.DisplayAlertPopup(
                    AppResources.TitleUhOh,
                    AppResources.ButtonOk,
                    AppResources.SaveSearchNoFilterChangesError);
                return;
            }

            SavedSearchName = string.Empty;
            ShouldShowSaveSearchModal = true;
        }

        /// <summary>
        /// True when the filters differ from the defaults in more than the map area.
        /// </summary>
        bool HaveFiltersBeenModifiedForSaving()
        {
            // CompareLogic compares the two objects member by member; AreEqual is true when
            // nothing differs, so the result is negated. ClusterResults is ignored along with
            // Boundary, so changing it alone does not count as a modification either.
            var comparer = new CompareLogic();
            comparer.Config.MembersToIgnore.Add(nameof(ListingsFilters.Boundary));
            comparer.Config.MembersToIgnore.Add(nameof(ListingsFilters.ClusterResults));
            return !comparer.Compare(new ListingsFilters().GetDefaultListingsFilters(), CurrentFilters).AreEqual;
        }

        /// <summary>
        /// Hides the modal only; the typed name remains until ShowSaveSearchModalAsync clears it.
        /// </summary>
        void CloseSaveSearchModal()
        {
            ShouldShowSaveSearchModal = false;
        }

        /// <summary>
        /// Checks the name before any network call. A null or empty name fails, and so does one
        /// longer than 40 characters after trimming, so surrounding spaces are not counted. The
        /// name itself is sent without trimming.
        /// </summary>
        async Task SaveSearchAsync()
        {
            if (SavedSearchName.IsNullOrEmpty())
            {
                await _PopupService.DisplayAlertPopup(
                    AppResources.TitleUhOh,
                    AppResources.ButtonOk,
                    AppResources.SaveSearchNoNameError);
                return;
            }

            if (SavedSearchName.Trim().Length > 40)
            {
                await _PopupService.DisplayAlertPopup(
                    AppResources.TitleUhOh,
                    AppResources.ButtonOk,
                    AppResources.SaveSearchCharLimitError);
                return;
            }

            var didSaveSearch = false;
            SetBusyFlag(true, AppResources.SavingSearchLoadingMessage);

            // Stays null if geocoding throws.
            SaveSearchCityStateZip saveItem = null;

            // A throw from geocoding, from saving or from a null Boundary is logged and leaves
            // didSaveSearch false, which leads to the error alert below. The finally block clears
            // the busy indicator on every path.
            try
            {
                // The geocoded point is the midpoint of the boundary box. For example, a NorthEast
                // latitude of 34.2 and a SouthWest latitude of 33.8 give 34.0; longitudes are
                // averaged the same way.
                var centerLat = (CurrentFilters.Boundary.NorthEast.Latitude + CurrentFilters.Boundary.SouthWest.Latitude) / 2;
                var centerLng = (CurrentFilters.Boundary.NorthEast.Longitude + CurrentFilters.Boundary.SouthWest.Longitude) / 2;
                saveItem = await _places.GetGeocode(centerLat.ToString(), centerLng.ToString(), ApiHelper.GooglePlacesApiKey);
                didSaveSearch = await _FilterRepository.SaveSearchAsync(SavedSearchName, CurrentFilters, saveItem);
            }
            catch (Exception ex)
            {
                _Logger.Error("Failed to save search", ex, "", 0);
            }
            finally
            {
                SetBusyFlag(false, null);
            }

            // Covers both a false result from the repository and an exception caught above.
            if (!didSaveSearch)
            {
                await _PopupService.DisplayAlertPopup(
                    AppResources.TitleUhOh,
                    AppResources.ButtonOk,
                    AppResources.SaveSearchSaveError);
                return;
            }

            // On success the modal closes before the log entry and the five-second toast.
            CloseSaveSearchModal();
            _Logger.Log(
                "SavedSearch_Added",
                new Dictionary<string, string>() { { "name", SavedSearchName } });
            await _PopupService.DisplayToastNotification($"Your search {SavedSearchName} has been saved!", "success", 5000);
        }
        /// <summary>
        /// Called by Done before the broadcast. SetPropertyTypes runs on CurrentFilters and returns
        /// a description, which is logged only when it contains non-whitespace text; the repository
        /// then receives the same filter object.
        /// </summary>
        internal void UpdateFilters()
        {
            var propertyTypesStr = CurrentFilters.SetPropertyTypes();
            if (!string.IsNullOrWhiteSpace(propertyTypesStr))
            {
                _Logger.Log("ChangedPropertyType",
                    new Dictionary<string, string>
                    {
                        { "propertyTypes", propertyTypesStr }
                    });
            }

            _FilterRepository.SetFilters(CurrentFilters, true, false);
        }
        /// <summary>
        /// Maps filter values back onto picker labels and stepper indexes. The option lists must
        /// already exist, and SetupData ensures this by calling this method last.
        /// </summary>
        private void SetupCurrentFilters()
        {
            // CurrentFilters is null after ResetFiltersAsync, so the repository's reset filters
            // are fetched here.
            if (CurrentFilters == null)
            {
                CurrentFilters = _FilterRepository.GetFilters();
            }

            //Bathrooms
            var bathIndex = Bathrooms.IndexOf(CurrentFilters.MinimumBathrooms);
            // IndexOf compares with Equals, so a null minimum matches the null at index 0. A value
            // that is not offered, such as 1.5, gives -1 and falls back to index 0, the Any label.
            if (bathIndex < 0)
            {
                bathIndex = 0;
            }

            SelectedFormattedBathrooms = FormattedBathrooms[bathIndex >= 0 ? bathIndex : 0];
            // The stepper method runs only if this index differs from the stored one, and it then
            // writes Bathrooms[index] back into the filters.
            SelectedSegmentBathrooms = bathIndex;

            //Bedrooms
            var bedIndex = Bedrooms.IndexOf(CurrentFilters.MinimumBedrooms);
            if (bedIndex < 0)
            {
                bedIndex = 0;
            }

            SelectedFormattedBedrooms = FormattedBedrooms[bedIndex >= 0 ? bedIndex : 0];
            // Works the same way for bedrooms: a changed index writes Bedrooms[index] into
            // MinimumBedrooms.
            SelectedSegmentBedrooms = bedIndex;

            //Min / Max Sq Ft
            var minSqIndex = MinSqFeet.IndexOf(CurrentFilters.MinimumSquareFootage);
            // Square footage and lot size use the same lookup, with Any as the fallback when the
            // value is null or not offered.
            SelectedFormattedMinSquareFeet = FormattedMinSqFeet[minSqIndex >= 0 ? minSqIndex : 0];
            var maxSqIndex = MaxSqFeet.IndexOf(CurrentFilters.MaximumSquareFootage);
            SelectedFormattedMaximumSqFeet = FormattedMaxSqFeet[maxSqIndex >= 0 ? maxSqIndex : 0];

            //Min / Max Lot Size
            var minLsIndex = MinLotSize.IndexOf(CurrentFilters.MinimumLotSize);
            SelectedFormattedMinimumLotSize = FormattedMinLotSize[minLsIndex >= 0 ? minLsIndex : 0];
            var maxLsIndex = MaxLotSize.IndexOf(CurrentFilters.MaximumLotSize);
            SelectedFormattedMaximumLotSize = FormattedMaxLotSize[maxLsIndex >= 0 ? maxLsIndex : 0];

            //Min / Max YearBuilt
            SelectedFormattedMinimumYearBuilt = !CurrentFilters.MinimumYearBuilt.HasValue
                ? AppResources.StringAnyText
                : FormattedMinYearBuilt.FirstOrDefault(f => f == CurrentFilters.MinimumYearBuilt.ToString()) ?? AppResources.StringAnyText;
            // Like the minimum above, a year is matched by its string form, so 1950 selects
            // "1950". A year that is not listed, such as 1955, shows as Any while the filter keeps
            // 1955.
            SelectedFormattedMaximumYearBuilt = !CurrentFilters.MaximumYearBuilt.HasValue
                ? AppResources.StringAnyText
                : FormattedMaxYearBuilt.FirstOrDefault(f => f == CurrentFilters.MaximumYearBuilt.ToString()) ?? AppResources.StringAnyText;

            //Single Story Homes Only
            SingleStoryOnly = CurrentFilters.HousePlan.IsNotNullOrEmpty();
        }

        /// <summary>
        /// The order matters: the five groups of option lists are rebuilt first, and
        /// SetupCurrentFilters runs last because it indexes into them. Each rebuild assigns a new
        /// collection, which raises a change notification for that list.
        /// </summary>
        void SetupData()
        {
            SetupSqFeet();
            SetupBedrooms();
            SetupBathrooms();
            SetupLotSize();
            SetupYearBuilt();
            SetupCurrentFilters();
        }

        #region Fields

        /// <summary>
        /// Backing fields. The collections start empty, so bindings read empty lists rather than
        /// null before SetupData runs.
        /// </summary>
        private ObservableCollection<double?> _bathrooms = new ObservableCollection<double?>();
        private ObservableCollection<int?> _bedrooms = new ObservableCollection<int?>();
        private ListingsFilters _currentFilters;
        private IAsyncCommand _doneCommand;
        private ObservableCollection<string> _formattedBathrooms = new ObservableCollection<string>();
        private ObservableCollection<string> _formattedBedrooms = new ObservableCollection<string>();
        private ObservableCollection<string> _formattedMaxSqFeet = new ObservableCollection<string>();
        private ObservableCollection<string> _formattedMinSqFeet = new ObservableCollection<string>();
        private ObservableCollection<string> _formattedMinLotSize = new ObservableCollection<string>();
        private ObservableCollection<string> _formattedMaxLotSize = new ObservableCollection<string>();
        private ObservableCollection<string> _formattedMinYearBuilt = new ObservableCollection<string>();
        private ObservableCollection<string> _formattedMaxYearBuilt = new ObservableCollection<string>();
        /// <summary>
        /// Fields whose names end in 1 back the private wrapper properties that have the same name
        /// without the suffix.
        /// </summary>
        private double? _maximumPrice1;
        private ObservableCollection<int?> _maxSqFeet = new ObservableCollection<int?>();
        private double? _minimumPrice1;
        private ObservableCollection<int?> _minSqFeet = new ObservableCollection<int?>();
        private ObservableCollection<int?> _minLotSize = new ObservableCollection<int?>();
        private ObservableCollection<int?> _maxLotSize = new ObservableCollection<int?>();
        private bool _singleStoryOnly1;
        private IAsyncCommand _resetFilters;

        private string _selectedFormattedBathrooms;
        private string _selectedFormattedBedrooms;
        private string _selectedFormattedMaximumSqFeet;
        private string _selectedFormattedMinSquareFeet;
        private string _selectedFormattedMinimumLotSize;
        private string _selectedFormattedMaximumLotSize;
        private string _selectedFormattedMinimumYearBuilt;
        private string _selectedFormattedMaximumYearBuilt;
        private Action _closeAction;

        private bool _shouldShowSaveSearchModal;
        private IAsyncCommand _showSaveSearchModalCommand;
        private IAsyncCommand _saveSearchCommand;
        private ICommand _closeSaveSearchModalCommand;
        private string _savedSearchName;
        private SavedSearchResponse _savedSearchResponse1;
        private bool _editingSavedSearch;
        private string _modalTitle;
        /// <summary>
        /// Start at 0, the Any position, so a filter whose minimum maps to index 0 does not trigger
        /// a stepper write during setup.
        /// </summary>
        private int _selectedSegmentBedrooms1;
        private int _selectedSegmentBathrooms1;

        #endregion
    }

}

/*
 * Lists the housing market areas for the user to choose from and saves the choice in preferences.
 * Init records whether the page was reached from user settings, then starts LoadMarketList. That
 * method fetches all areas, keeps those sorted by title that have an enabled market, and marks the
 * stored current market as selected. Choosing an area runs ExecuteSetMarketAreaCommand. It moves
 * the selected mark, stores the new market, clears the saved bounds and position, resets filters
 * and broadcasts "MarketHasChanged". It navigates back only when the page came from settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using FormsToolkit;
using MvvmHelpers;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
	public class HousingMarketViewModel : BaseViewModel
	{
		private ICommand _setMarketAreaCommand;
		private bool _cameFromSettingsValue;
		private IList<MarketArea> _marketAreas;
		private MarketArea _selectedMarket;
		private ICommand _loadMarketListCommand;

		public HousingMarketViewModel(ICustomerApiService api, IMessagingService messagingService, IFilterRepository filterRepository)
		{
			_Api = api ?? throw new ArgumentNullException(nameof(api));
			_MessagingService = messagingService ?? throw new ArgumentNullException(nameof(messagingService));
			_filterRepository = filterRepository ?? throw new ArgumentNullException(nameof(filterRepository));

			// Both commands wrap async methods in Command, so Execute returns before the work
			// completes.
			SetMarketAreaCommand = new Command(async () => await ExecuteSetMarketAreaCommand());

			LoadMarketListCommand = new Command(async () => await LoadMarketList());
		}

		public override void Init(object initData)
		{
			base.Init(initData);
			// Only the exact string "usersettings" (a case-sensitive comparison) sets this flag;
			// any other initData leaves it false.
			_cameFromSettings = initData is string navigationFrom && navigationFrom.Equals("usersettings");

			// Not awaited, so Init returns while the list is still loading.
			LoadMarketListCommand.Execute(null);
		}

		public ICommand SetMarketAreaCommand
		{
			get => _setMarketAreaCommand;
			set
			{
				if (Equals(_setMarketAreaCommand, value)) return;
				_setMarketAreaCommand = value;
				RaisePropertyChanged(nameof(SetMarketAreaCommand));
			}
		}

		private bool _cameFromSettings
		{
			get => _cameFromSettingsValue;
			set
			{
				if (_cameFromSettingsValue == value) return;
				_cameFromSettingsValue = value;
				RaisePropertyChanged(nameof(_cameFromSettings));
			}
		}

		public IList<MarketArea> MarketAreas
		{
			get => _marketAreas;
			set
			{
				if (Equals(MarketAreas, value)) return;
				_marketAreas = value;
				RaisePropertyChanged(nameof(MarketAreas));
			}
		}

		public MarketArea SelectedMarket
		{
			get => _selectedMarket;
			set
			{
				if (Equals(_selectedMarket, value)) return;
				_selectedMarket = value;
				RaisePropertyChanged(nameof(SelectedMarket));
			}
		}

		private ICommand LoadMarketListCommand
		{
			get => _loadMarketListCommand;
			set
			{
				if (Equals(_loadMarketListCommand, value)) return;
				_loadMarketListCommand = value;
				RaisePropertyChanged(nameof(LoadMarketListCommand));
			}
		}

		private readonly ICustomerApiService _Api;
		private readonly IMessagingService _MessagingService;
		private readonly IFilterRepository _filterRepository;

		private async Task LoadMarketList()
		{
			SetBusyFlag(true);
			try
			{
				var marketAreas = new List<MarketArea>();
				var lst = await _Api.GetAllMarketsAsync();
				var marketTitles = new List<string>();

				// Ordered by Title, while later lookups match areas by Name.
				var query = (from p in lst orderby p.Title select p).ToList();

				query.ForEach(x =>
				{
					// An area is kept only if at least one of its markets is enabled; an area
					// whose markets are all disabled is dropped.
					if (x.Markets.Any(m => m.Enabled))
					{
						marketAreas.Add(x);
						marketTitles.Add(x.Title);
					}
				});

				MarketAreas = marketAreas;

				if (_Preferences.CurrentMarket != null)
				{
					if (!string.IsNullOrEmpty(_Preferences.CurrentMarket.Name))
					{
						// First throws if the stored market name is not in the filtered list. The
						// catch below logs that, and the list already assigned stays shown with
						// nothing marked.
						MarketAreas.First(x => x.Name == _Preferences.CurrentMarket.Name).IsSelected = true;
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged, not rethrown, and the finally block clears the busy flag
				// whether or not loading succeeded.
				_Logger.Error("Error Retrieving Market List", ex);
			}
			finally
			{
				SetBusyFlag(false);
			}
		}

		private async Task ExecuteSetMarketAreaCommand()
		{
			// Unselect Current Market
			if (_Preferences.CurrentMarket != null && !string.IsNullOrEmpty(_Preferences.CurrentMarket.Name))
			{
				// FirstOrDefault is used here, so a stored market missing from the list is skipped
				// instead of throwing.
				var currentMarket =
					MarketAreas.FirstOrDefault(x => x.Name == _Preferences.CurrentMarket.Name);

				if (currentMarket != null)
				{
					currentMarket.IsSelected = false;
				}
			}

			// Set New Selected Market
			_Preferences.CurrentMarket = SelectedMarket;
			// Cleared so no bounds or map position from the previous market carry over to the new one.
			_Preferences.CurrentBounds = null;
			_Preferences.CurrentPosition = null;

			// Select New Market in List for UI
			MarketAreas.First(x => x.Name == SelectedMarket.Name).IsSelected = true;

			// Clearing the selection means that picking the same area again later still changes
			// SelectedMarket, since its setter ignores equal values.
			SelectedMarket = null;
			RaisePropertyChanged(nameof(SelectedMarket));

			// Reset Filters
			_filterRepository.ResetFilters(true);

			// Send Market Has Changed Message
			_MessagingService.SendMessage("MarketHasChanged");

			// Only a visit opened from user settings returns automatically; otherwise the page
			// stays open after the change.
			if (_cameFromSettings)
			{
				await _NavigationService.GoBack();
			}
		}

	}

}

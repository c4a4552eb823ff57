using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CustomerApp.Common.Api;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.CustomerProfile;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using CustomerApp.ViewModels;
using Concrete.Mobile.Logging.Abstractions;
using FormsToolkit;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CustomerApp.Services
{
	public class FavoritesRepository : IFavorites
	{
		/// <summary>
		/// No type names are read from cached JSON, and date-like strings stay strings.
		/// </summary>
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.None,
			DateParseHandling = DateParseHandling.None,
		};

		internal UserFavorites _cloudFavorites;
		internal List<string> _userSavedHomeTags;
		private const string CloudFavoritesKey = "cloud-user-favorites";
		private const string FavoritesKey = "user-favorites";
		private const string UserSavedHomeTagsKey = "user-tags";
		private readonly IMonkeyCache _Cache;
		private readonly ICustomerApiService _customerApiService;
		private readonly IListingsApiService _listingsApi;
		private readonly ILogger _Logger;
		private readonly IMessagingService _messagingService;
		private readonly IPreferences _Preferences;
		private readonly object _synclock = new object();
		private UserFavorites _UserFavorites;

		public List<SavedHomeResponse> SavedHomeResponses { get; set; } = new List<SavedHomeResponse>();

		public FavoritesRepository(IMonkeyCache monkeyCache, ILogger logger, ICustomerApiService customerApiService,
			IPreferences preferences, IListingsApiService listingsApi, IMessagingService messagingService)
		{
			_Cache = monkeyCache;
			_Logger = logger;
			_Preferences = preferences;
			_customerApiService = customerApiService;
			_listingsApi = listingsApi;
			_messagingService = messagingService;

			// The cache loads run synchronously so both favourite lists and the tag list are
			// non-null before the constructor returns. The cloud fetches start in the background.
			SetupMessaging();
			PopulateAllFavorites();
			PopulateUserSavedTags();
		}

		public event EventHandler<string> ListingFavoriteAdded;

		public event EventHandler<string> ListingFavoriteRemoved;

		public async Task<Result> AddSavedHomeTagAsync(string tagName)
		{
			var addedTagResult = await _customerApiService.SaveTagAsync(new TagRequest { TagName = tagName });

			// The local list changes only after the server accepts the tag, and a name already
			// held is not added twice.
			if (addedTagResult.Successful && !_userSavedHomeTags.Contains(tagName))
			{
				_userSavedHomeTags.Add(tagName);
				SaveUserTagsCache();
			}

			return addedTagResult;
		}

		public async Task<SavedHomeResponse> CheckIfListingIsFavoriteInCloudAsync(ListingSummary listingSummary)
		{
			var result = await _customerApiService.GetSavedHomeAsync(listingSummary.ListingId);

			return result.IsNotNull() ? result : null;
		}

		public async Task<bool> DeleteTagAsync(string tagName)
		{
			var deleteResult = await _customerApiService.DeleteTagAsync(tagName);

			// A non-null result counts as success. Only then is the tag dropped from the local
			// list.
			if (deleteResult.IsNotNull() && _userSavedHomeTags.Contains(tagName))
			{
				_userSavedHomeTags.Remove(tagName);
				SaveUserTagsCache();
			}

			return deleteResult.IsNotNull();
		}

		/// <summary>
		///     Gets a list of listings that are between both the local lists and the cloud lists
		/// </summary>
		/// <returns>The favorite listings.</returns>
		public List<ListingSummary> GetFavoriteListings()
		{
			var list = new List<ListingSummary>();
			
			// Local favourites come first, then cloud ones. Each call builds a new list.
			list.AddRange(_UserFavorites.Favorites);
			list.AddRange(_cloudFavorites.Favorites);

			return list;
		}

		public async Task<List<string>> GetUserSavedTagsAsync()
		{
			// Signed-out users get a new empty list, and the cached tags are left untouched.
			if (_Preferences.AuthToken?.IsAuthenticated ?? false)
			{
				var tagsResult = await _customerApiService.GetTagsAsync();

				if (tagsResult.Item1 == ResponseCode.Success)
				{
					UpdateUserSavedHomeTagsCache(tagsResult.Item2);
				}

				// Returns the live list, not a copy.
				return _userSavedHomeTags;
			}

			return new List<string>();
		}

		public bool IsCloudFavorite(string listingId)
		{
			return _cloudFavorites.Favorites.HasAny(x => x.ListingId == listingId);
		}

		public bool IsFavorite(object listingSummary)
		{
			ListingSummary summary = listingSummary as Listing == null ? listingSummary as ListingSummary : ((Listing)listingSummary).ToListingSummary();

			var isCloudFavorite = IsCloudFavorite(summary?.ListingId);

			// Local favourites match on Id, cloud favourites on the ListingId string.
			var user = _UserFavorites.Favorites.Any(x => x.Id == summary?.Id);

			return isCloudFavorite || user;
		}

		public async Task<bool> SaveFavorite(object favorite, bool saveOrRemove, string viewModelSharedFrom, bool isLanviLioHome = true)
		{
			try
			{
				return await SaveOrRemoveFavorite(favorite, saveOrRemove, viewModelSharedFrom, isLanviLioHome);
			}
			catch (Exception ex)
			{
				_Logger.Error("Error while saving favorite", ex);
				// Any exception is logged and the opposite of the requested state is returned,
				// the same value a failed API call gives.
				return !saveOrRemove;
			}
		}

		public void SetupMessaging()
		{
			//message center
			MessagingCenter.Unsubscribe<BaseViewModel>(this, "UserHasLoggedIn");
			MessagingCenter.Subscribe<BaseViewModel>(this, "UserHasLoggedIn", (sender) =>
			{
				PopulateAllFavorites();
			});

			MessagingCenter.Unsubscribe<BaseViewModel>(this, "UserHasLoggedOut");
			MessagingCenter.Subscribe<BaseViewModel>(this, "UserHasLoggedOut", (sender) =>
			{
				ClearOutFavoritesAndTagsOnLogOut();
			});
		}

		public async Task<bool> UpdateSavedHome(SavedHomeRequest savedHomeRequest)
		{
			var updateResult = await _customerApiService.UpdatedSavedHomeAsync(savedHomeRequest);

			// Reloads from cache and cloud whatever the update result was.
			PopulateAllFavorites();

			return updateResult.IsNotNull();
		}

		/// <summary>
		///     If a user logs out and logs in to a different account we should wipe out all local favorites and favortes that exist
		///     in their cloud accounts
		/// </summary>
		internal void ClearOutFavoritesAndTagsOnLogOut()
		{
			// Ids are captured before the lists are replaced so a removal event can go out for
			// each cloud favourite. Local favourites are cleared without events.
			var ids = _cloudFavorites.Favorites.Select(x => x.ListingId).ToArray();

			_cloudFavorites = new UserFavorites();
			_UserFavorites = new UserFavorites();
			_userSavedHomeTags = new List<string>();
			ids.ForEach(f =>
			{
				ListingFavoriteRemoved?.Invoke(this, f);
			});
			// Writes the empty lists over the cached ones and sends FavoritesUpdated.
			SaveFavoritesCache();
			SaveUserTagsCache();
		}

		/// <summary>
		///     Requests all favorites from cloud and populates them into this object's cloud favorites list
		/// </summary>
		internal async Task PopulateSavedHomesFromCloud()
		{
			if (_Preferences.AuthToken?.IsAuthenticated ?? false)
			{
				var savedHomes = await _customerApiService.GetSavedHomesAsync();

				// When the account returns no saved homes, nothing is pruned or fetched and the
				// cached cloud favourites stay as they are.
				if (savedHomes.HasAny())
				{
					//First prune any cloud favorites that don't exist in the request
					RemoveAnyCachedCloudFavoritesNotInCloud(savedHomes);

					// Replaced before the batch loop because ratings and tags below are looked up
					// in this list.
					SavedHomeResponses = savedHomes.ToList();

					var listingIdsToRequest = new List<DispositionId>();
					listingIdsToRequest.AddRange(savedHomes.Select(r => DispositionId.Parse(r.ListingId)));

					// Listings are fetched at most 20 ids per request.
					foreach (var groupOfIds in listingIdsToRequest.MakeGroupsOf(20))
					{
						var listingSummaries =
							await _listingsApi.GetListingsByIds(new ListingsByIdsRequest { Ids = groupOfIds.ToList() });

						if (listingSummaries.IsNotNull())
						{
							listingSummaries.Dispositions.ForEach(d =>
							{
								// New listings get their rating and tags before they are added and
								// announced. Ids are compared after DispositionId.Parse, not as
								// raw strings.
								if (!IsFavorite(d))
								{
									d.Rating = SavedHomeResponses
										.FirstOrDefault(x => x.ListingId != null && DispositionId.Parse(x.ListingId) == DispositionId.Parse(d.ListingId))?.Rating;

									d.Tags = SavedHomeResponses
										.FirstOrDefault(x => x.ListingId != null && DispositionId.Parse(x.ListingId) == DispositionId.Parse(d.ListingId))?.Tags;
									_cloudFavorites.Favorites.Add(d);
									ListingFavoriteAdded?.Invoke(this, d.ListingId);
								}

								d.Rating = SavedHomeResponses
										.FirstOrDefault(x => x.ListingId != null && DispositionId.Parse(x.ListingId) == DispositionId.Parse(d.ListingId))?.Rating;

								d.Tags = SavedHomeResponses
										.FirstOrDefault(x => x.ListingId != null && DispositionId.Parse(x.ListingId) == DispositionId.Parse(d.ListingId))?.Tags;

								// Swaps the cached cloud entry for the freshly fetched listing.
								// Entries with no returned disposition keep their cached data, and
								// local-only favourites are not found here.
								var index = _cloudFavorites.Favorites.FindIndex(f => f.ListingId == d.ListingId);
								if (index != -1)
									_cloudFavorites.Favorites[index] = d;
							});
						}
					}

					SaveFavoritesCache();
				}
			}
		}

		/// <summary>
		///  Compares the favorites we have in Cache and deletes any we have in cache that the user does not have as a 
		///  saved home in the cloud
		/// </summary>
		/// <param name="savedHomeResponses"></param>
		internal void RemoveAnyCachedCloudFavoritesNotInCloud(IEnumerable<SavedHomeResponse> savedHomeResponses)
		{
			if (_cloudFavorites.IsNull() || !_cloudFavorites.Favorites.HasAny())
				return;

			var indexesNotInCloudResponse = _cloudFavorites.Favorites
				.Select((s, i) => new { s, i })
				.Where(c => savedHomeResponses.All(s => s.ListingId != c.s.ListingId))
				.Select(t => t.i);

			if (indexesNotInCloudResponse.HasAny())
			{
				// Indexes are removed from highest to lowest so each RemoveAt leaves the lower,
				// still pending indexes in place. ToArray runs the lazy query once, before the
				// list changes underneath it.
				indexesNotInCloudResponse.OrderByDescending(i => i).ToArray().ForEach((a) =>
				{
					_cloudFavorites.Favorites.RemoveAt(a);
				});
			}
		}

		/// <summary>
		///     Takes any tags the user has and creates this object's list of those tags in cloud
		/// </summary>
		/// <param name="tagResponses"></param>
		internal void UpdateUserSavedHomeTagsCache(IEnumerable<TagResponse> tagResponses)
		{
			// Default tags are never stored, and only names not already held are appended. Tags
			// deleted on the server stay in the local list.
			if (tagResponses.HasAny(t => !t.IsDefault))
			{
				var tagsNotSaved = tagResponses.Where(t => !t.IsDefault && !_userSavedHomeTags.Contains(t.TagName)).Select(x => x.TagName);
				if (tagsNotSaved.HasAny())
				{
					_userSavedHomeTags.AddRange(tagsNotSaved);
					SaveUserTagsCache();
				}
			}
		}

		/// <summary>
		///     Adds a favorite to cloud favorites list. As of Aug 2020, these actually do resolve to user saved homes
		///     in the cloud api as well
		/// </summary>
		/// <param name="viewModelSharedFrom">For logging the activity with app center</param>
		private void AddFavorite(ListingSummary listingSummary, string viewModelSharedFrom)
		{
			//Dup check
			if (!IsFavorite(listingSummary))
			{
				_cloudFavorites.Favorites.Add(listingSummary);
				OnListingFavoriteAdded(listingSummary.ListingId);

				//Analytics
				_Logger.Log("AddFavorite", new Dictionary<string, string> { { "FavoriteAdded", listingSummary.ListingId }, { "viewModel", viewModelSharedFrom } });
			}
		}

		/// <summary>
		///     Deletes a favorite as a saved home
		/// </summary>
		/// <returns>The delete saved home favorite.</returns>
		/// <param name="listingSummary">Listing summary.</param>
		private async Task<bool> DeleteFavoriteAsSavedHome(ListingSummary listingSummary)
		{
			var deleteResult = await _customerApiService.DeleteSavedHomeAsync(listingSummary.ListingId);
			return deleteResult.IsNotNull();
		}

		/// <summary>
		///     Event to bubble up to observers the prop change and disk save
		/// </summary>
		private void OnListingFavoriteAdded(string listingId)
		{
			SaveFavoritesCache();
			ListingFavoriteAdded?.Invoke(this, listingId);
		}

		private void OnListingFavoriteRemoved(string listingId)
		{
			SaveFavoritesCache();
			ListingFavoriteRemoved?.Invoke(this, listingId);
		}

		/// <summary>
		///     Populates the user's saved home favorites from cache and from cloud
		/// </summary>
		private void PopulateAllFavorites()
		{
			PopulateFavoritesFromCache();
            
			// Not awaited. The cloud load runs in the background, and its exceptions are not
			// observed here.
			Task.Run(async () => await PopulateSavedHomesFromCloud()).ConfigureAwait(false);
		}

		/// <summary>
		///     Populate the user's current favorites
		/// </summary>
		private void PopulateFavoritesFromCache()
		{
			try
			{
				lock (_synclock)
				{
					// avoid breaking production. This is Newtonsoft's standard and will handle all null fields/properties!
					_UserFavorites = _Cache.Get<UserFavorites>(FavoritesKey, Settings) ?? new UserFavorites();

					_cloudFavorites = _Cache.Get<UserFavorites>(CloudFavoritesKey, Settings) ?? new UserFavorites();
				}
			}
			catch (Exception ex)
			{
				_Logger.Error("An error occured while attempting to load the user's favorites from the cache.", ex);
			}

			lock (_synclock)
			{
				// Fallback when the cache read threw before a list was assigned.
				if (_UserFavorites == null)
				{
					_UserFavorites = new UserFavorites();
				}

				if (_cloudFavorites == null)
				{
					_cloudFavorites = new UserFavorites();
				}
			}
		}

		private void PopulateUserSavedTags()
		{
			PopulateUserTagsFromCache();

			//awaiting this can cause a race condition with populating message center with favorite updates
			Task.Run(async () => await GetUserSavedTagsAsync()).ConfigureAwait(false);
		}

		/// <summary>
		///     Populate the user's saved tags
		/// </summary>
		private void PopulateUserTagsFromCache()
		{
			try
			{
				lock (_synclock)
				{
					// avoid breaking production. This is Newtonsoft's standard and will handle all null fields/properties!
					_userSavedHomeTags = _Cache.Get<List<string>>(UserSavedHomeTagsKey, Settings) ?? new List<string>();
				}
			}
			catch (Exception ex)
			{
				_Logger.Error("An error occured while attempting to load the user's tags from the cache.", ex);
			}

			lock (_synclock)
			{
				if (_userSavedHomeTags == null)
				{
					_userSavedHomeTags = new List<string>();
				}
			}
		}

		/// <summary>
		///     Loop through favorites for matching disposition id and remove
		/// </summary>
		/// <param name="dispositionId">Disposition identifier.</param>
		private bool RemoveFavorite(DispositionId dispositionId)
		{
			var anyRemoved = false;

			lock (_synclock)
			{
				var indexInUser = _UserFavorites.Favorites.FindIndex(f => f.Id == dispositionId);
				if (indexInUser >= 0)
				{
					_UserFavorites.Favorites.RemoveAt(indexInUser);
					anyRemoved = true;
				}

				var indexInCloud = _cloudFavorites.Favorites.FindIndex(f => f.Id == dispositionId);
				if (indexInCloud >= 0)
				{
					_cloudFavorites.Favorites.RemoveAt(indexInCloud);
					anyRemoved = true;
				}
			}

			return anyRemoved;
		}

		/// <summary>
		///     Loop through favorites for matching listingsummary disposition id and remove
		/// </summary>
		private void RemoveFavoriteAndSendSyncMessage(ListingSummary listingSummary)
		{
			//Remove from cache
			if (RemoveFavorite(listingSummary.Id))
			{
				OnListingFavoriteRemoved(listingSummary.ListingId);

				//Analytics
				_Logger.Log("RemoveFavorite", new Dictionary<string, string> { { "RemoveFavorite", listingSummary.ListingId } });
			}
		}

		/// <summary>
		///     Saves to favorite theSaves the favorite to the cloud as a saved home
		/// </summary>
		/// <returns>The favorite as saved home.</returns>
		private async Task<bool> SaveFavoriteAsSavedHome(ListingSummary listingSummary)
		{
			var saveResult = await _customerApiService.SaveHomeAsync(new SavedHomeRequest
			{
				ListingId = listingSummary.ListingId,
			});

			return saveResult.IsNotNull();
		}

		/// <summary>
		///     Save current favorites to disk
		/// </summary>
		private void SaveFavoritesCache()
		{
			// Emptying and re-adding both keys under one lock keeps a reader from seeing one key
			// updated and the other not. Entries expire after 365 days.
			lock (_synclock)
			{
				// Clear the cache if it exists.
				if (_Cache.Exists(FavoritesKey))
				{
					_Cache.Empty(FavoritesKey);
				}

				if (_Cache.Exists(CloudFavoritesKey))
				{
					_Cache.Empty(CloudFavoritesKey);
				}

				// Save favorites locally to cache.
				_Cache.Add(FavoritesKey, _UserFavorites, TimeSpan.FromDays(365));
				_Cache.Add(CloudFavoritesKey, _cloudFavorites, TimeSpan.FromDays(365));
			}

			//Tell the world we saved to cache and they should take notice
			MessagingCenter.Send(this, "FavoritesUpdated");
		}

		/// <summary>
		/// The result is the favourite state after the call. The requested state is returned on
		/// success and its opposite when the API call fails.
		/// </summary>
		private async Task<bool> SaveOrRemoveFavorite(object favorite, bool saveOrRemove, string viewModelSharedFrom, bool isLanvilioHome)
		{
			// Accepts a Listing or a ListingSummary. Any other object gives a null summary, and
			// the ListingId access below then throws, which SaveFavorite catches.
			ListingSummary listingSummary = favorite as Listing == null ? favorite as ListingSummary : ((Listing)favorite).ToListingSummary();

			//Handle the Saved Home in cloud state
			if (saveOrRemove)
			{
				//Add locally also now that they've been added as saved home so they show up on first login with 2.3.0 and beyond
				if (await SaveFavoriteAsSavedHome(listingSummary))
				{
					// Runs before AddFavorite. If this listing was already a local favourite, it
					// has been moved to the cloud list by now, so AddFavorite's duplicate check
					// skips it.
					await SyncLocalFavoritesToCloud(); //Stores user favorites as cloud ones
					AddFavorite(listingSummary, viewModelSharedFrom);
				}
				else
				{
					//couldnt reach saved home endpoint
					return !saveOrRemove;
				}
			}
			else
			{
				//Remove the saved home directly as opposed to RemoveFavorite, which literally just removes them from local cache
				if (await DeleteFavoriteAsSavedHome(listingSummary))
				{
					RemoveFavoriteAndSendSyncMessage(listingSummary);
				}
				else
				{
					// couldnt delete the saved home
					return !saveOrRemove;
				}
			}

			return saveOrRemove;
		}

		/// <summary>
		///     Save current tags to disk
		/// </summary>
		private void SaveUserTagsCache()
		{
			// Clear the cache if it exists.
			if (_Cache.Exists(UserSavedHomeTagsKey))
			{
				_Cache.Empty(UserSavedHomeTagsKey);
			}

			_Cache.Add(UserSavedHomeTagsKey, _userSavedHomeTags, TimeSpan.FromDays(365));
		}

		/// <summary>
		///     If we have a local list of favorites and we're rendering a cloud favorites list, we want to make sure that 
		///     we dont continue to think that our saved homes are local. This will loop over our stored favs and save them to cloud
		///	    so the cache has favs from cloud.
		/// </summary>
		private async Task SyncLocalFavoritesToCloud()
		{
			if (_UserFavorites.IsNotNull() && _UserFavorites.Favorites.HasAny())
			{
				// Iterates over a copy because RemoveFavorite removes items from
				// _UserFavorites.Favorites inside this loop, which would break enumeration of the
				// live list.
				var localFavorites = _UserFavorites.Favorites.ToArray();
				
				foreach(var existingLocalFavorite in localFavorites)
				{
					// A local favourite whose save call fails stays local and is tried again on
					// the next successful save.
					if (await SaveFavoriteAsSavedHome(existingLocalFavorite))
					{
						// The listing joins the cloud list only if it was actually removed from
						// the local list, so one listing is never held in both.
						if (RemoveFavorite(existingLocalFavorite.Id))
						{
							//If this brand new cloud favorite is not already stored in this object's cloud favorites, store it
							if (!IsCloudFavorite(existingLocalFavorite.ListingId))
							{
								_cloudFavorites.Favorites.Add(existingLocalFavorite);
							}
						}
							
					}
				}
			
				SaveFavoritesCache();
			}
		}
	}
}

/*
 * Shows a listing's images full screen and tracks which image is current, whether the listing is
 * saved, and whether the details panel is visible. Init takes a FullScreenCarouselInfo and copies
 * its listing, images and starting position into bindable properties, then asks the favorites
 * service whether the listing is saved. While the view is visible, the screen may rotate, and each
 * orientation change shows the details only in portrait. When the view disappears, the handler is
 * detached and the screen is locked to portrait again. The commands close the page, close it on a
 * swipe, toggle the saved state, and share the listing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AsyncAwaitBestPractices.MVVM;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Resx;
using Plugin.DeviceOrientation.Abstractions;

namespace CustomerApp.ViewModels
{
	public class FullScreenImageCarouselViewModel : BaseViewModel
	{
		private readonly IFavorites _favorites;

		private readonly IDeviceOrientation _deviceOrientation;
		private readonly UXDivers.Grial.IDeviceOrientation _grialDeviceOrientation;
		private readonly ISharingService _sharingService;

		private ListingSummary _listingSummary;
		private bool _isFavorite;
		private int _imagesPosition;
		private IEnumerable<string> _images;
		/// <summary>
		/// Starts true, so the details show until an orientation change reports landscape.
		/// </summary>
		private bool _showPropertyDetails = true;
		private bool _isSwipeEnabled;
		private IAsyncCommand _closeTapped;
		private IAsyncCommand _favoriteTapped;
		private IAsyncCommand _handleCloseSwipe;
		private IAsyncCommand _shareTapped;

		public FullScreenImageCarouselViewModel(IFavorites favorites, IDeviceOrientation deviceOrientation, UXDivers.Grial.IDeviceOrientation grialDeviceOrientation, ISharingService sharingService)
		{
			_favorites = favorites ?? throw new ArgumentNullException(nameof(favorites));

			_deviceOrientation = deviceOrientation ?? throw new ArgumentNullException(nameof(deviceOrientation));
			_grialDeviceOrientation = grialDeviceOrientation ?? throw new ArgumentNullException(nameof(grialDeviceOrientation));
			_sharingService = sharingService ?? throw new ArgumentNullException(nameof(sharingService));
		}

		public ListingSummary ListingSummary
		{
			get => _listingSummary;
			set
			{
				if (Equals(_listingSummary, value)) return;
				_listingSummary = value;
				RaisePropertyChanged(nameof(ListingSummary));
			}
		}

		public bool IsFavorite
		{
			get => _isFavorite;
			set
			{
				if (_isFavorite == value) return;
				_isFavorite = value;
				RaisePropertyChanged(nameof(IsFavorite));
			}
		}

		public int ImagesPosition
		{
			get => _imagesPosition;
			set
			{
				if (_imagesPosition == value) return;
				_imagesPosition = value;
				// ImagePositionInfo is derived from this value, so it is refreshed too; for
				// example, position 2 of 5 images shows "3 of 5".
				RaisePropertyChanged(nameof(ImagePositionInfo));
				RaisePropertyChanged(nameof(ImagesPosition));
			}
		}

		public IEnumerable<string> Images
		{
			get => _images;
			set
			{
				if (Equals(Images, value)) return;
				_images = value;
				// The image count feeds ImagePositionInfo, so replacing the sequence refreshes
				// that text.
				RaisePropertyChanged(nameof(ImagePositionInfo));
				RaisePropertyChanged(nameof(Images));
			}
		}

		public bool ShowPropertyDetails
		{
			get => _showPropertyDetails;
			set
			{
				if (_showPropertyDetails == value) return;
				_showPropertyDetails = value;
				RaisePropertyChanged(nameof(ShowPropertyDetails));
			}
		}

		public bool IsSwipeEnabled
		{
			get => _isSwipeEnabled;
			set
			{
				if (_isSwipeEnabled == value) return;
				_isSwipeEnabled = value;
				RaisePropertyChanged(nameof(IsSwipeEnabled));
			}
		}

		/// <summary>
		/// The position is zero-based, so 1 is added: position 0 with 4 images gives "1 of 4".
		/// Count() walks the sequence on every read.
		/// </summary>
		public string ImagePositionInfo => $"{ImagesPosition + 1} of {Images.Count()}";

		public override void Init(object initData)
		{
			base.Init(initData);

			// Any other kind of initData leaves every property at its default.
			if (initData is FullScreenCarouselInfo fullScreenCarouselInfo)
			{
				ListingSummary = fullScreenCarouselInfo.ListingSummary;
				Images = fullScreenCarouselInfo.Images;
				// Images is assigned first, so any ImagePositionInfo refresh raised here counts
				// the new sequence.
				ImagesPosition = fullScreenCarouselInfo.Position;
				// The saved state comes from the favorites service for the listing just assigned,
				// not from the navigation data.
				IsFavorite = _favorites.IsFavorite(ListingSummary);
			}
		}

		protected override void ViewIsAppearing(object sender, EventArgs e)
		{
			base.ViewIsAppearing(sender, e);

			// This subscription is paired with the removal in ViewIsDisappearing, so the handler
			// stays attached only while the view is shown. Unlocking orientation lets the images
			// rotate to landscape.
			_grialDeviceOrientation.OrientationChanged += GrialDeviceOrientationOnOrientationChanged;
			_deviceOrientation.UnlockOrientation();
		}

		protected override void ViewIsDisappearing(object sender, EventArgs e)
		{
			base.ViewIsDisappearing(sender, e);

			_grialDeviceOrientation.OrientationChanged -= GrialDeviceOrientationOnOrientationChanged;
			// Locks the screen back to portrait for the page shown next.
			_deviceOrientation.LockOrientation(DeviceOrientations.Portrait);
		}

		protected void GrialDeviceOrientationOnOrientationChanged(object sender, EventArgs e)
		{
			// Portrait shows the details; landscape hides them to leave room for the image.
			ShowPropertyDetails = _grialDeviceOrientation.IsPortrait;
		}

		/// <summary>
		/// ImagesPosition is passed to the pop, so the index the user ended on goes back with it.
		/// </summary>
		public IAsyncCommand CloseTapped =>
			_closeTapped ?? (_closeTapped = new AsyncCommand(async () => await CoreMethods.PopViewModel(ImagesPosition, true)));

		public IAsyncCommand FavoriteTapped => _favoriteTapped ?? (_favoriteTapped = new AsyncCommand(ExecuteFavoriteTappedAsync));

		private async Task ExecuteFavoriteTappedAsync()
		{
			// With no user info stored, the login modal opens for this listing instead of saving
			// anything.
			if (_Preferences.UserInfo.IsNull())
			{
				await ShowLoginModalPageAsync(ListingSummary);
			}
			else
			{
				if (!IsFavorite)
				{
					SetBusyFlag(true, AppResources.SavingHomeLoadingMessage);
					// The requested state (!IsFavorite, here true) is sent, and the result becomes
					// the new IsFavorite. A failed save therefore leaves it false, and the red
					// failure toast is shown.
					IsFavorite = await _favorites.SaveFavorite(ListingSummary, !IsFavorite, nameof(FullScreenImageCarouselViewModel));
					SetBusyFlag(false);
					if (IsFavorite)
					{
						await ShowAddSavedHomeModalPageAsync(ListingSummary, nameof(FullScreenImageCarouselViewModel));
					}
					else
					{
						MessagingService.SendMessage("ShowToastMessage",
							new ShowToastParams { Message = AppResources.SaveHomeFailureMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Red });
					}
				}
				else
				{
					SetBusyFlag(true, AppResources.RemovingSavedHomeLoadingMessage);
					// Same call with false requested. A result that is still true means the
					// removal failed.
					IsFavorite = await _favorites.SaveFavorite(ListingSummary, !IsFavorite, nameof(FullScreenImageCarouselViewModel));
					SetBusyFlag(false);
					if (!IsFavorite)
					{
						MessagingService.SendMessage("ShowToastMessage",
							new ShowToastParams { Message = AppResources.RemoveSavedHomeSuccessToastMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Black });
					}
					else
					{
						MessagingService.SendMessage("ShowToastMessage",
							new ShowToastParams { Message = AppResources.UnsaveHomeFailureMessage, ToastBackgroundColor = Common.Models.Enums.ToastBackgroundColor.Red });
					}
				}
			}
		}

		public IAsyncCommand HandleCloseSwipe => _handleCloseSwipe ?? (_handleCloseSwipe = new AsyncCommand(async () =>
			   {
				   // A close swipe reuses CloseTapped only when IsSwipeEnabled is true; otherwise
				   // the swipe does nothing.
				   if (IsSwipeEnabled)
				   {
					   await CloseTapped.ExecuteAsync();
				   }
			   }));

		public IAsyncCommand ShareTapped => _shareTapped ?? (_shareTapped = new AsyncCommand(ExecuteShareCommand));

		private async Task ExecuteShareCommand()
		{
			// Share reports failure by returning false, which shows an alert with a single OK
			// button.
			if (!await _sharingService.Share(ListingSummary, nameof(FullScreenImageCarouselViewModel)))
			{
				await _PopupService.DisplayAlertPopup(AppResources.ListingDetailsPageShareErrorTitle, AppResources.ButtonOk, AppResources.ListingDetailsPageShareErrorMessage,
					() => Task.FromResult(false));
			}
		}
	}
}

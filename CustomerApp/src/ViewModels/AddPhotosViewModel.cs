/*
 * Drives the photo-upload category screen for an offer request. Init takes either the request
 * details themselves or an upload request whose key is used to fetch them from
 * ICustomerApiService. Once details are present, SetupImageCategories builds a fixed list of room
 * categories, each holding the already uploaded images whose URL names it, and publishes the
 * visible ones as ImageCategories. Picking a category marks it, opens the PhotoUploadViewModel
 * page with this view model and unmarks it afterwards. An "OfferRequestDetailsHasChanged" message
 * replaces the details and rebuilds the categories.
 */
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Requests;
using FormsToolkit;
using MvvmHelpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using ImageCategoryType = CustomerApp.Common.Models.Enums.ImageCategories;

namespace CustomerApp.ViewModels
{
    public class AddPhotosViewModel : BaseViewModel
    {
        public readonly ICustomerApiService _api;

        ObservableRangeCollection<ImageCategory> _imageCategories = new ObservableRangeCollection<ImageCategory>();

        /// <summary>
        /// Current request; its Request flags decide which categories are kept and its Images
        /// supply each category's photos.
        /// </summary>
        OfferRequestDetails _requestDetails;

        ImageCategory _selectedPhotoCategory;

        /// <summary>
        /// Key of the request to fetch, set from an UploadImagesRequest in Init.
        /// </summary>
        string _requestKeyValue;

        public AddPhotosViewModel(ICustomerApiService api)
        {
            _api = api;

            PhotoCategorySelected = new AsyncCommand(ExecutePhotoCategorySelectedAsync);
            LoadRequestDetailsCommand = new AsyncCommand(ExecuteLoadRequestDetailsCommand);

            // Subscribing in the constructor lets details published elsewhere rebuild the
            // categories even after Init has run.
            SetupMessaging();
        }

        /// <summary>
        /// Derived from RequestDetails, so the RequestDetails setter raises this change too; null
        /// while no details are loaded.
        /// </summary>
        public OfferRequestDetailsImage[] DetailsImages => RequestDetails?.Images;

        public ObservableRangeCollection<ImageCategory> ImageCategories
        {
            get => _imageCategories;
            set
            {
                if (Equals(ImageCategories, value))
                    return;

                _imageCategories = value;
                RaisePropertyChanged();
            }
        }

        public ICommand LoadRequestDetailsCommand { get; }

        public ICommand PhotoCategorySelected { get; }

        public OfferRequestDetails RequestDetails
        {
            get => _requestDetails;
            set
            {
                if (Equals(RequestDetails, value))
                    return;

                _requestDetails = value;
                RaisePropertyChanged(nameof(DetailsImages));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Read by ExecutePhotoCategorySelectedAsync, which resets it to null when it is done.
        /// </summary>
        public ImageCategory SelectedPhotoCategory
        {
            get => _selectedPhotoCategory;
            set
            {
                if (Equals(SelectedPhotoCategory, value))
                    return;

                _selectedPhotoCategory = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Wraps _requestKeyValue with an ordinal comparison, so assigning an equal key raises no
        /// change.
        /// </summary>
        string _requestKey
        {
            get => _requestKeyValue;
            set
            {
                if (string.Equals(_requestKeyValue, value, StringComparison.Ordinal))
                    return;

                _requestKeyValue = value;
                RaisePropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Details passed in directly need no fetch, so the categories are built at once.
            if (initData is OfferRequestDetails details)
            {
                RequestDetails = details;
                SetupImageCategories();
                return;
            }

            if (initData is UploadImagesRequest uploadRequest)
            {
                _requestKey = uploadRequest.Key;
                // Starts the fetch without awaiting it, so Init returns before the details arrive.
                LoadRequestDetailsCommand.Execute(null);

                return;
            }
        }

        async Task ExecuteLoadRequestDetailsCommand()
        {
            // The busy flag is cleared in finally whether the fetch succeeds, returns null or
            // throws.
            SetBusyFlag(true);
            try
            {
                var details = await _api.LoadRequestDetailsAsync(_requestKey);
                RequestDetails = details;

                // A null result shows the no-connection dialog; the categories are still rebuilt
                // afterwards.
                if (RequestDetails is null)
                    await ShowNoConnectionDialog();

                SetupImageCategories();
            }
            catch (Exception ex)
            {
                _Logger.Error("Error loading request details for image upload", ex);
                // On a failed fetch the error is logged and this page is popped off the navigation
                // stack.
                await CoreMethods.PopViewModel();
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        async Task ExecutePhotoCategorySelectedAsync()
        {
            if (SelectedPhotoCategory is null)
                return;

            if (ImageCategories is null)
                return;

            // Categories are matched by Name, so the flag lands on the list entry with the same
            // display name as the selection; with duplicate names only the first one is marked.
            ImageCategories.FirstOrDefault(x => x.Name == SelectedPhotoCategory.Name).Selected = true;

            // Passes this view model to the upload page; the flag is cleared only after the
            // navigation call completes.
            await _NavigationService.GoToPage<PhotoUploadViewModel>(this, false);

            ImageCategories.FirstOrDefault(x => x.Name == SelectedPhotoCategory.Name).Selected = false;

            // Clearing the selection lets the same category be picked again, since the setter
            // ignores a value equal to the current one.
            SelectedPhotoCategory = null;
        }

        List<OfferRequestDetailsImage> GetImagesFromDetails(ImageCategoryType category)
        {
            // Matches images by a case-sensitive substring of the URL: for KitchenFlooring the
            // text searched is "kitchenflooring", so a URL such as .../kitchenflooring/1.jpg
            // counts. Returns null when no details are loaded.
            var images = DetailsImages?.Where(x => x.URL.Contains(category.ToString().ToLower()))?.ToList();

            return images;
        }

        void HandleOfferRequestChangedMessage(IMessagingService service, OfferRequestDetails details)
        {
            // Rebuilds from the published details; the categories are replaced with a new
            // collection rather than updated in place.
            RequestDetails = details;
            SetupImageCategories();
        }

        void SetupImageCategories()
        {
            SetBusyFlag(true);

            try
            {
                // Pool or Spa is kept only when the request has an in-ground pool or spa, and
                // Basement only when the Basement text is non-empty; the Filter objects are
                // attached to categories but are not evaluated in this class.
                var unFilteredCategories = new List<ImageCategory>
                {
                    new ImageCategory
                    {
                        // Each category's Images come from GetImagesFromDetails, so a category can
                        // start out holding photos already uploaded, or null when no details
                        // exist.
                        ImageCategoryEnum = ImageCategoryType.KitchenFlooring,
                        Images = GetImagesFromDetails(ImageCategoryType.KitchenFlooring),
                        Name = "Kitchen Flooring",
                        Order = 1,
                        Description = "Show us what type of flooring is in the kitchen"
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.KitchenCabinets,
                        Images = GetImagesFromDetails(ImageCategoryType.KitchenCabinets),
                        Name = "Kitchen Cabinets",
                        Order = 1,
                        Description = "Snap a shot of the kitchen cabinets"
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.MainLivingAreaFlooring,
                        Images = GetImagesFromDetails(ImageCategoryType.MainLivingAreaFlooring),
                        Name = "Main Living Area Flooring",
                        Order = 2,
                        Description = "Let's see if the main living area has tile, carpet, cement, etc."
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.MasterBedroom,
                        Images = GetImagesFromDetails(ImageCategoryType.MasterBedroom),
                        Name = "Master Bedroom",
                        Order = 3,
                        Description = "Include a view of the master bedroom and closet"
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.MasterBathroom,
                        Images = GetImagesFromDetails(ImageCategoryType.MasterBathroom),
                        Name = "Master Bathroom",
                        Order = 3,
                        Description = "A couple pictures of the master bathroom would be helpful"
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.Frontyard,
                        Images = GetImagesFromDetails(ImageCategoryType.Frontyard),
                        Name = "Frontyard",
                        Order = 4,
                        Description = "Stand across the street and take a pick looking back at your house"
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.Backyard,
                        Images = GetImagesFromDetails(ImageCategoryType.Backyard),
                        Name = "Backyard",
                        Order = 5,
                        Description = "Go to the furthest wall in the backyard and take a pic looking back at your house"
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.PoolOrSpa,
                        Images = GetImagesFromDetails(ImageCategoryType.PoolOrSpa),
                        Name = "Pool or Spa",
                        Order = 6,
                        Description = "Lets get a good look at that pool/spa and the pump/filter",
                        Filter = new ImageCategoryFilter {Keys = new[] {"InGroundPool", "InGroundSpa"}, Comparator = "eq", Operand = true},
                        IsVisible = (RequestDetails.Request.HasInGroundPool || RequestDetails.Request.HasInGroundSpa)
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.Basement,
                        Images = GetImagesFromDetails(ImageCategoryType.Basement),
                        Name = "Basement",
                        Order = 7,
                        Description = "Be sure to include a picture of that underground basement space",
                        Filter = new ImageCategoryFilter {Keys = new[] {"Basement"}, Comparator = "eq", Operand = true},
                        IsVisible = (!string.IsNullOrEmpty(RequestDetails.Request.Basement))
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.RecentUpgrades,
                        Images = GetImagesFromDetails(ImageCategoryType.RecentUpgrades),
                        Name = "Recent Upgrades",
                        Order = 8,
                        Description = "Show off some of your upgrades",
                        Filter = new ImageCategoryFilter {Keys = new[]{"RecentUpgrades.Length"}, Comparator = "gt", Operand = 0}
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.NeedRepairs,
                        Images = GetImagesFromDetails(ImageCategoryType.NeedRepairs),
                        Name = "Need Repairs",
                        Order = 9,
                        Description = "You mentioned some stuff needs repairs, we wanna see",
                        Filter = new ImageCategoryFilter {Keys = new[] {"NeedRepairs.Length"}, Comparator = "gt", Operand = 0}
                    },
                    new ImageCategory
                    {
                        ImageCategoryEnum = ImageCategoryType.Other,
                        Images = GetImagesFromDetails(ImageCategoryType.Other),
                        Name = "Other",
                        Order = 10,
                        Description = "All the pictures that didn't fit the earlier categories"
                    }
                };

                // Where keeps list order and the repeated Order values (1, 1, 3, 3) are not used
                // for sorting here, so ImageCategories follows the order of the list above;
                // assigning a new collection raises the change for bindings.
                ImageCategories = new ObservableRangeCollection<ImageCategory>(unFilteredCategories.Where(x => x.IsVisible));
            }
            catch(Exception ex)
            {
                // Any exception while building, for example from RequestDetails or its Request
                // being null, is logged and leaves ImageCategories as it was.
                _Logger.Error("Error Setting Up Upload Categories", ex);
            }
            finally
            {
                SetBusyFlag(false);
            }
        }

        void SetupMessaging()
        {
            // The message name must match the sender's exactly; the payload is the new
            // OfferRequestDetails.
            MessagingService.Subscribe<OfferRequestDetails>("OfferRequestDetailsHasChanged", HandleOfferRequestChangedMessage);
        }
    }
}

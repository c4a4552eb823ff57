/*
 * Drives a photo screen for one request: it is seeded from an AddPhotosViewModel, lets the user
 * step through image categories, and shows the image URLs of the current one. Adding a photo
 * starts from an action sheet choice and runs through AddPhotosCommandAsync, which picks or
 * captures an image, turns it into JPEG bytes, saves them locally as an UploadImageBlobRequest and
 * then uploads it. The upload fetches a write token from ICustomerApiService, sends the blob
 * through IBlobStorageService, updates the server's upload status and reloads the request details
 * to refresh Images. CreateUploadBlobRequest and UploadImageBlob both read CurrentImageCategory
 * and AddPhotosVM, so Init must run before any upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using Concrete.Mobile.BlobStorage;
using Concrete.Mobile.Media;
using CustomerApp.Common;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Requests;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using MvvmHelpers;
using Polly;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class PhotoUploadViewModel : BaseViewModel
    {
        #region Private Members

        private readonly IBlobStorageService _BlobStorageService;
        private readonly ICrossMedia _CrossMedia;
        private readonly ICustomerApiService _CustomerApiService;
        private readonly IFileSystem _FileSystem;

        /// <summary>
        /// Screen passed to Init; CreateUploadBlobRequest reads its request key as the entity id
        /// for every upload.
        /// </summary>
        private AddPhotosViewModel _AddPhotosVM;
        private string _AcquisitionId;
        private ImageCategory _CurrentImageCategory;
        /// <summary>
        /// Position of _CurrentImageCategory within _ImageCategories; Init and the two stepping
        /// commands keep the pair in step.
        /// </summary>
        private int _CurrentImageCategoryIndex;
        private List<ImageCategory> _ImageCategories;
        /// <summary>
        /// URLs of the current category's images, rebuilt whenever the category changes or an
        /// upload finishes.
        /// </summary>
        private ObservableRangeCollection<string> _Images;
        private ICommand _nextImageCategoryCommand;
        private ICommand _previousImageCategoryCommand;
        private ICommand _ShowMediaActionSheetCommand;

        #endregion Private Members

        #region Public Properties

        public PhotoUploadViewModel(
            ICrossMedia crossMedia,
            IBlobStorageService blobStorageService,
            IFileSystem fileSystem,
            ICustomerApiService customerAppApi
        )
        {
            // Each dependency is required, so a null argument throws here at construction.
            _CrossMedia = crossMedia ?? throw new ArgumentNullException(nameof(crossMedia));
            _BlobStorageService = blobStorageService ?? throw new ArgumentNullException(nameof(blobStorageService));
            _FileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            _CustomerApiService = customerAppApi ?? throw new ArgumentNullException(nameof(customerAppApi));

            // The stepping commands are synchronous; the media sheet uses AsyncCommand because it
            // awaits the sheet and then the add flow.
            PreviousImageCategoryCommand = new Command(ExecutePreviousImageCategoryCommand);
            NextImageCategoryCommand = new Command(ExecuteNextImageCategoryCommand);
            ShowMediaActionSheetCommand = new AsyncCommand(ExecuteShowMediaActionSheetCommandAsync);
        }

        public AddPhotosViewModel AddPhotosVM
        {
            get => _AddPhotosVM;
            set
            {
                if (Equals(_AddPhotosVM, value))
                    return;

                _AddPhotosVM = value;
                RaisePropertyChanged(nameof(AddPhotosVM));
            }
        }
        public string AcquisitionId
        {
            get => _AcquisitionId;
            set
            {
                if (string.Equals(_AcquisitionId, value, StringComparison.Ordinal))
                    return;

                _AcquisitionId = value;
                RaisePropertyChanged(nameof(AcquisitionId));
            }
        }

        public ImageCategory CurrentImageCategory
        {
            get => _CurrentImageCategory;
            set
            {
                if (Equals(_CurrentImageCategory, value))
                    return;

                _CurrentImageCategory = value;
                RaisePropertyChanged(nameof(CurrentImageCategory));
            }
        }

        public int CurrentImageCategoryIndex
        {
            get => _CurrentImageCategoryIndex;
            set
            {
                if (_CurrentImageCategoryIndex == value)
                    return;

                _CurrentImageCategoryIndex = value;
                RaisePropertyChanged(nameof(CurrentImageCategoryIndex));
            }
        }

        /// <summary>
        /// Computed from Images and has no backing field; the Images setter raises its change
        /// notification so bindings re-read it.
        /// </summary>
        public bool HasImages => Images != null && Images.Any();

        public List<ImageCategory> ImageCategories
        {
            get => _ImageCategories;
            set
            {
                // List equality here is by reference, so assigning a new list with identical
                // contents still notifies.
                if (Equals(ImageCategories, value))
                    return;

                _ImageCategories = value;
                RaisePropertyChanged(nameof(ImageCategories));
            }
        }

        public ObservableRangeCollection<string> Images
        {
            get => _Images;
            set
            {
                if (Equals(Images, value))
                    return;

                _Images = value;
                RaisePropertyChanged(nameof(HasImages));
                RaisePropertyChanged(nameof(Images));
            }
        }

        public ICommand NextImageCategoryCommand
        {
            get => _nextImageCategoryCommand;
            set
            {
                if (Equals(_nextImageCategoryCommand, value))
                    return;

                _nextImageCategoryCommand = value;
                RaisePropertyChanged(nameof(NextImageCategoryCommand));
            }
        }

        public ICommand PreviousImageCategoryCommand
        {
            get => _previousImageCategoryCommand;
            set
            {
                if (Equals(_previousImageCategoryCommand, value))
                    return;

                _previousImageCategoryCommand = value;
                RaisePropertyChanged(nameof(PreviousImageCategoryCommand));
            }
        }

        public ICommand ShowMediaActionSheetCommand
        {
            get => _ShowMediaActionSheetCommand;
            set
            {
                if (Equals(_ShowMediaActionSheetCommand, value))
                    return;

                _ShowMediaActionSheetCommand = value;
                RaisePropertyChanged(nameof(ShowMediaActionSheetCommand));
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Only an AddPhotosViewModel argument is handled; any other init data gets the base
        /// initialization and nothing more.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            switch (initData)
            {
                case AddPhotosViewModel addPhotosVM:
                    AddPhotosVM = addPhotosVM;

                    AcquisitionId = addPhotosVM.RequestDetails.AcquisitionID?.ToString();

                    // Copies the categories into a new list owned by this view model, so the
                    // stepping commands index into that copy.
                    ImageCategories = new List<ImageCategory>(addPhotosVM.ImageCategories.EnsureNotNull());
                    // The first category flagged Selected becomes current, e.g. with [A,
                    // B(selected), C] the index becomes 1 and Images holds B's URLs.
                    CurrentImageCategory = ImageCategories.FirstOrDefault(x => x.Selected);
                    if (CurrentImageCategory is not null)
                    {
                        CurrentImageCategoryIndex = ImageCategories.IndexOf(CurrentImageCategory);

                        var images = CurrentImageCategory.Images.EnsureNotNull().Select(x => x.URL).ToList();
                        Images = new ObservableRangeCollection<string>(images);
                    }
                    else
                    {
                        // When no category is flagged Selected, only the id and the list are set
                        // and an error is logged.
                        _Logger.Error($"PhotoUploadViewModel: Image categories were null for acquisitionId '{AcquisitionId}'");
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the local save-and-upload descriptor for one JPEG in the current category. The
        /// prefix is the category name with spaces removed and lowercased, followed by four
        /// underscores, so "Front View" becomes "frontview____". The request gets maxAttempts 3 and
        /// retryWaitMs 10000. It needs Init to have set CurrentImageCategory and AddPhotosVM.
        /// </summary>
        public UploadImageBlobRequest CreateUploadBlobRequest(MediaBlobResult result)
        {
            const string extension = ".jpg";
            const string mimeType = "image/jpeg";

            var imageRequest = new UploadImageBlobRequest(
                prefix: $"{CurrentImageCategory.Name.Replace(" ", "").ToLower()}____",
                extension: extension,
                maxAttempts: 3,
                retryWaitMs: 10000)
            {
                AquisitionId = AcquisitionId,
                EntityId = AddPhotosVM.RequestDetails.Request.Key,
                Logger = _Logger,
                FileSystem = _FileSystem,
                MediaSource = result.MediaSource,
                MediaType = result.MediaType,
                MimeType = mimeType,
                Category = CurrentImageCategory.NameSlug,
            };

            return imageRequest;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Initializes the media plugin first, then runs picking and uploading inside the delegate
        /// handed to _MainThread.BeginInvokeOnMainThread. A failure while picking or saving is
        /// logged as a camera error and leaves blobResult null, so nothing is uploaded. A failure
        /// while uploading is logged, and the busy flag is cleared in finally either way.
        /// </summary>
        private async Task AddPhotosCommandAsync(MediaSource source)
        {
            await _CrossMedia.Initialize();

            _MainThread.BeginInvokeOnMainThread(async () =>
            {
                MediaBlobResult blobResult = null;
                UploadImageBlobRequest imageRequest = null;

                try
                {
                    var response = await GenerateImageBlobForUpload(source);

                    blobResult = response?.BlobResult;
                    imageRequest = response?.BlobRequest;
                }
                catch (Exception ex)
                {
                    _Logger.Error("Camera Error", ex);
                }

                // blobResult is non-null once a media file came back, but imageRequest can still
                // be null if saving to disk failed; UploadImageBlob returns early in that case.
                if (blobResult != null)
                {
                    SetBusyFlag(true);

                    try
                    {
                        await UploadImageBlob(imageRequest);
                    }
                    catch (Exception ex)
                    {
                        _Logger.Error("Saving Blob failed", ex);
                    }
                    finally
                    {
                        SetBusyFlag(false);
                    }
                }
            });
        }

        /// <summary>
        /// Reads from the album for MediaSource.Album and uses the camera for any other source. A
        /// null media file gives a response whose BlobResult and BlobRequest are both null.
        /// Otherwise the rotated image is copied into a byte array, wrapped in a memory stream and
        /// saved through ExecuteSaveMediaAsync.
        /// </summary>
        private async Task<BlobGeneratorResponse> GenerateImageBlobForUpload(MediaSource source)
        {
            var response = new BlobGeneratorResponse();
            const MediaType mediaType = MediaType.Image;
            MediaFile mediaFile;

            // Choose or take image
            if (source == MediaSource.Album)
            {
                mediaFile = await _CrossMedia.GetMediaFileFromStorage(mediaType).ConfigureAwait(false);
                _Logger.Log("ChoosePhotoTapped");
            }
            else
            {
                mediaFile = await _CrossMedia.GetMediaFileFromCamera(mediaType).ConfigureAwait(false);
                _Logger.Log("TakePhotoTapped");
            }

            if (mediaFile != null)
            {
                response.BlobResult = new MediaBlobResult
                {
                    MediaSource = source,
                    MediaType = mediaType,
                };

                // The bytes are kept on BlobResult and are also written to disk from the stream
                // built below.
                response.BlobResult.MediaBlob = mediaFile.GetStreamWithImageRotatedForExternalStorage().ToByteArray();
                response.BlobResult.Path = mediaFile.AlbumPath;

                using var blobStream = new MemoryStream(response.BlobResult.MediaBlob);

                response.BlobRequest = await ExecuteSaveMediaAsync(blobStream, response.BlobResult);
            }
            // The file is disposed after its bytes were copied out; the null-conditional call
            // covers the case where no file came back.
            mediaFile?.Dispose();

            return response;
        }

        /// <summary>
        /// Runs the server side of an upload in a fixed order: get a write token for
        /// request.BlobName, upload the blob, mark the upload status as a request-offer upload,
        /// then reload the request details and broadcast them. If the token call does not succeed
        /// or the token is empty, the method ends silently and nothing is uploaded. Guid.Parse
        /// throws FormatException when EntityId is not a GUID, and the caller logs that exception.
        /// </summary>
        public async Task UploadImageBlob(UploadImageBlobRequest request)
        {
            if (request is null)
                return;

            var blobRequest = new GetUploadTokenRequest
            {
                BlobUri = request.BlobName,
                Method = "WRITE",
                Force = true,
            };

            (ResponseCode status, string token) = await _CustomerApiService.GetUploadTokenAsync(blobRequest).ConfigureAwait(false);
            // The token is stored on the request before the status check, so a failed call still
            // leaves the returned token value on the request.
            request.SasToken = token;

            if (status != ResponseCode.Success || string.IsNullOrEmpty(token)) return;

            await _BlobStorageService.UploadAsync(request).ConfigureAwait(false);

            var imageViewModel = JsonConvert.DeserializeObject<ImageViewModel>(await _CustomerApiService.GetImageUploadStatusAsync(request.EntityId));
            imageViewModel.UploadType = "RequestOffer";
            imageViewModel.RequestKey = Guid.Parse(request.EntityId);
            await _CustomerApiService.SetImageUploadStatusAsync(request.EntityId, imageViewModel);

            var requestDetails = await _CustomerApiService.LoadRequestDetailsAsync(request.EntityId);
            // Listeners receive the freshly loaded details under this message name.
            MessagingService.SendMessage("OfferRequestDetailsHasChanged", requestDetails);

            // Keeps only URLs that contain the current category's enum name in lowercase.
            var images = GetImagesFromDetails(requestDetails.Images, CurrentImageCategory.ImageCategoryEnum).Select(x => x.URL).ToList();
            // After the ConfigureAwait(false) awaits above, this code may not be on the UI thread,
            // so the bound collection is replaced through _MainThread.
            _MainThread.BeginInvokeOnMainThread(() => Images = new ObservableRangeCollection<string>(images));

            _Logger.Log("PhotoUploaded", new Dictionary<string, string>
            {
                { "Category", CurrentImageCategory.Name },
                { "EntityId", request.EntityId },
            });
        }

        /// <summary>
        /// Advances with wrap-around: with 3 categories, index 2 becomes 3, which exceeds Count - 1
        /// = 2, so it resets to 0. ImageCategories must be non-null and non-empty, because the
        /// indexer is read without a check.
        /// </summary>
        private void ExecuteNextImageCategoryCommand()
        {
            CurrentImageCategoryIndex = CurrentImageCategoryIndex + 1;
            if (CurrentImageCategoryIndex > ImageCategories.Count - 1)
            {
                CurrentImageCategoryIndex = 0;
            }
            CurrentImageCategory = ImageCategories[CurrentImageCategoryIndex];
            var images = (CurrentImageCategory?.Images).EnsureNotNull().Select(x => x.URL);
            Images = new ObservableRangeCollection<string>(images);
            RaisePropertyChanged(nameof(Images));
            RaisePropertyChanged(nameof(HasImages));
        }

        /// <summary>
        /// Steps back with wrap-around: index 0 becomes -1 and resets to Count - 1, e.g. 2 for 3
        /// categories.
        /// </summary>
        private void ExecutePreviousImageCategoryCommand()
        {
            CurrentImageCategoryIndex = CurrentImageCategoryIndex - 1;
            if (CurrentImageCategoryIndex < 0)
            {
                CurrentImageCategoryIndex = ImageCategories.Count - 1;
            }
            CurrentImageCategory = ImageCategories[CurrentImageCategoryIndex];
            var images = (CurrentImageCategory?.Images).EnsureNotNull().Select(x => x.URL);
            Images = new ObservableRangeCollection<string>(images);
            RaisePropertyChanged(nameof(Images));
            RaisePropertyChanged(nameof(HasImages));
        }

        /// <summary>
        /// Wraps the save in the busy flag. Any exception is logged and turned into a null request,
        /// which UploadImageBlob treats as nothing to upload.
        /// </summary>
        private async Task<UploadImageBlobRequest> ExecuteSaveMediaAsync(Stream blobStream, MediaBlobResult result)
        {
            try
            {
                IsBusy = true;

                return await SaveMediaFromStream(blobStream, result).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _Logger.Error("An error occured while attempting to save picture from stream", ex);
                return null;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The sheet buttons are the enum names, so the switch compares against those same strings;
        /// Cancel or any other result does nothing.
        /// </summary>
        private async Task ExecuteShowMediaActionSheetCommandAsync()
        {
            var actions = new string[] {
                MediaSource.Camera.ToString(),
                MediaSource.Album.ToString(),
            };

            var action = await CoreMethods.DisplayActionSheet("Choose or Take Photo", "Cancel", null, actions);

            switch (action)
            {
                case "Camera":
                    await AddPhotosCommandAsync(MediaSource.Camera);
                    break;
                case "Album":
                    await AddPhotosCommandAsync(MediaSource.Album);
                    break;
            }
        }

        /// <summary>
        /// Filters by whether each URL contains the lowercased category name. The result is null
        /// when images is null and an empty list when nothing matches.
        /// </summary>
        private List<OfferRequestDetailsImage> GetImagesFromDetails(OfferRequestDetailsImage[] images, ImageCategories category)
        {
            var filteredImages = images?.Where(x => x.URL.Contains(category.ToString().ToLower())).ToList();
            if (filteredImages != null && filteredImages.Any())
            {
                return filteredImages;
            }
            return filteredImages;
        }

        /// <summary>
        /// Creates the request from the current category, writes the stream to disk through it,
        /// then disposes the stream.
        /// </summary>
        private async Task<UploadImageBlobRequest> SaveMediaFromStream(Stream blobStream, MediaBlobResult result)
        {
            var imageRequest = CreateUploadBlobRequest(result);

            await imageRequest.SaveToDisk(blobStream).ConfigureAwait(false);

            blobStream.Dispose();

            return imageRequest;
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Pairs the in-memory image with its saved upload request. BlobResult is null when no media
    /// file was returned, and BlobRequest is null when saving failed.
    /// </summary>
    public class BlobGeneratorResponse
    {
        public MediaBlobResult BlobResult { get; set; }
        public UploadImageBlobRequest BlobRequest { get; set; }
    }
}

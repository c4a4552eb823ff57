/*
 * Wraps the media plugin's IMedia. Most members pass straight through to the injected instance,
 * while GetMediaFileFromCamera and GetMediaFileFromStorage add initialization, capability checks
 * and busy tracking. Each of those flows sets IsActive to true and raises ActiveStateChanged
 * before touching the plugin, then sets it false before returning a file or null. Rear-camera
 * capture options are built once in the constructor from MediaServiceOptions, which can also
 * switch photo and video capture to bundled test files. Unsupported capture or picking is
 * broadcast through static events shared by all instances.
 */
using System;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using System.IO;
using Microsoft.Extensions.Options;

namespace Concrete.Mobile.Media
{
    public class CrossMediaWrapper : ICrossMedia
    {
        readonly Plugin.Media.Abstractions.IMedia _media;
        readonly ILogger _logger;
        /// <summary>
        /// Read once at construction; when true, camera capture returns files opened from test.png
        /// or test.mp4 instead of launching the camera.
        /// </summary>
        readonly bool _shouldUseMocks;

        public CrossMediaWrapper(Plugin.Media.Abstractions.IMedia media, ILogger logger, IOptions<MediaServiceOptions> mediaServiceOptions)
        {
            _media = media ?? throw new ArgumentNullException(nameof(media));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Seconds from options, so the default 10 becomes a DesiredLength of 10 seconds for
            // recorded video.
            var videoTimeLimit = mediaServiceOptions.Value.VideoCameraRecordDurationSeconds;

            // Camera photos are resized so their longer side is at most MaxImageWidthHeight (1600
            // by default), and they are not copied into the device album.
            BackCameraMediaOptions = new StoreCameraMediaOptions()
            {
                SaveMetaData = true,
                ModalPresentationStyle = MediaPickerModalPresentationStyle.OverFullScreen,
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxWidthHeight = mediaServiceOptions.Value.MaxImageWidthHeight,
                DefaultCamera = CameraDevice.Rear,
                SaveToAlbum = false
            };

            BackCameraVideoOptions = new StoreVideoOptions
            {
                DefaultCamera = CameraDevice.Rear,
                ModalPresentationStyle = MediaPickerModalPresentationStyle.OverFullScreen,
                DesiredLength = TimeSpan.FromSeconds(videoTimeLimit),
                Quality = VideoQuality.High,
                SaveToAlbum = false,
                SaveMetaData = true
            };

            _shouldUseMocks = mediaServiceOptions.Value.ShouldUseMocks;
        }

        public StoreCameraMediaOptions BackCameraMediaOptions { get; }

        public StoreVideoOptions BackCameraVideoOptions { get; }

        public Task<bool> Initialize()
        {
            return _media.Initialize();
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return _media.PickPhotoAsync(options);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return _media.TakePhotoAsync(options);
        }

        public Task<MediaFile> PickVideoAsync()
        {
            return _media.PickVideoAsync();
        }

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options)
        {
            return _media.TakeVideoAsync(options);
        }

        public bool IsCameraAvailable => _media.IsCameraAvailable;
        public bool IsTakePhotoSupported => _media.IsTakePhotoSupported;
        public bool IsPickPhotoSupported => _media.IsPickPhotoSupported;
        public bool IsTakeVideoSupported => _media.IsTakeVideoSupported;
        public bool IsPickVideoSupported => _media.IsPickVideoSupported;
        public event EventHandler<bool> ActiveStateChanged;
        /// <summary>
        /// Set only through OnActiveStateChanged, so it always matches the last value sent to
        /// ActiveStateChanged.
        /// </summary>
        public bool IsActive { get; private set; }

        public async Task<MediaFile> GetMediaFileFromCamera(MediaType mediaType)
        {
            // Marked active before Initialize so listeners see the busy state for the whole
            // request, including initialization.
            OnActiveStateChanged(true);

            // ConfigureAwait(false) means the later ActiveStateChanged events in this method may
            // be raised off the calling thread, so UI handlers need to marshal back themselves.
            await _media.Initialize().ConfigureAwait(false);

            // With no camera at all, the result is null and NoCameraFound is not raised; only the
            // unsupported-capture checks below raise it.
            if (!_media.IsCameraAvailable)
            {
                OnActiveStateChanged(false);
                return null;
            }

            MediaFile mediaFile = null;

            switch (mediaType)
            {
                case MediaType.Photo:
                    if (!_media.IsTakePhotoSupported)
                    {
                        OnNoCameraFound();
                        OnActiveStateChanged(false);
                        return null;
                    }

                    if (_shouldUseMocks)
                    {
                        // The stream factory also clears the active state when the file is opened,
                        // so in mock mode ActiveStateChanged(false) can fire twice; test.png is
                        // resolved against the current working directory.
                        mediaFile = await Task.FromResult(new MediaFile("uitest", () => { OnActiveStateChanged(false); return File.OpenRead("test.png"); }, albumPath: null));
                    }
                    else
                    {
                        // Capture exceptions are logged and swallowed, leaving mediaFile null so
                        // the caller receives null instead of an exception.
                        try
                        {
                            mediaFile = await TakePhotoAsync(BackCameraMediaOptions).ConfigureAwait(false);
                        }
                        catch (Exception e)
                        {
                            _logger.Error("Error opening camera for photo", e);
                        }
                    }

                    OnActiveStateChanged(false);
                    return mediaFile;
                case MediaType.Video:
                    if (!_media.IsTakeVideoSupported)
                    {
                        OnActiveStateChanged(false);
                        OnNoCameraFound();
                        return null;
                    }

                    if (_shouldUseMocks)
                    {
                        // Same mock path as for photos, but reading test.mp4.
                        mediaFile = await Task.FromResult(new MediaFile("uitest", () => { OnActiveStateChanged(false); return File.OpenRead("test.mp4"); }, albumPath: null));
                    }
                    else
                    {
                        try
                        {
                            mediaFile = await TakeVideoAsync(BackCameraVideoOptions).ConfigureAwait(false);
                        }
                        catch (Exception e)
                        {
                            _logger.Error("Unable to start video camera", e);
                        }
                    }

                    OnActiveStateChanged(false);
                    return mediaFile;
                default:
                    // MediaType has only Photo and Video (Image shares Photo's value), so this is
                    // reached only for an integer cast outside the enum.
                    throw new NotImplementedException($"Not able to handle media type {mediaType}");
            }
        }

        /// <summary>
        /// Dispatches to the picker helpers; unlike the camera path, active-state tracking happens
        /// inside each helper.
        /// </summary>
        public async Task<MediaFile> GetMediaFileFromStorage(MediaType mediaType)
        {
            switch (mediaType)
            {
                case MediaType.Photo:
                    return await GetPictureFileFromStorageAsync();
                case MediaType.Video:
                    return await GetVideoFileFromStorageAsync();
                default:
                    throw new Exception("Unknown media type");
            }
        }

        /// <summary>
        /// Static, so subscribers hear from every wrapper instance and stay referenced until they
        /// unsubscribe; the sender is always null.
        /// </summary>
        public static event EventHandler NoCameraFound;
        public static event EventHandler NoStorageFound;

        public static void OnNoCameraFound()
        {
            NoCameraFound?.Invoke(null, EventArgs.Empty);
        }

        public static void OnNoStorageFound()
        {
            NoStorageFound?.Invoke(null, EventArgs.Empty);
        }

        async Task<MediaFile> GetPictureFileFromStorageAsync()
        {
            OnActiveStateChanged(true);

            await Initialize().ConfigureAwait(false);

            // NoStorageFound is only a notification here; execution still continues to the picker
            // call.
            if (!IsPickPhotoSupported)
            {
                OnNoStorageFound();
            }

            // Picked photos are scaled so their longer side is at most 1600 pixels, a fixed value
            // independent of MediaServiceOptions.
            var mediaFile = await PickPhotoAsync(new PickMediaOptions()
            {
                SaveMetaData = true,
                ModalPresentationStyle = MediaPickerModalPresentationStyle.OverFullScreen,
                PhotoSize = PhotoSize.MaxWidthHeight,
                MaxWidthHeight = 1600
            }).ConfigureAwait(false);

            OnActiveStateChanged(false);

            return mediaFile;
        }

        async Task<MediaFile> GetVideoFileFromStorageAsync()
        {
            OnActiveStateChanged(true);

            await Initialize().ConfigureAwait(false);

            if (!IsPickVideoSupported)
            {
                OnNoStorageFound();
            }

            var mediaFile = await PickVideoAsync().ConfigureAwait(false);

            OnActiveStateChanged(false);

            return mediaFile;
        }

        /// <summary>
        /// Updates IsActive before raising the event, so handlers that read IsActive see the new
        /// value.
        /// </summary>
        void OnActiveStateChanged(bool isActive)
        {
            IsActive = isActive;
            ActiveStateChanged?.Invoke(this, isActive);
        }
    }
}

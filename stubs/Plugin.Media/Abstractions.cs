// Stand-in for the media plugin's abstractions: the media interface the media wrapper implements,
// the picked or taken file, and the capture and pick options.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// The phone's camera and photo album.
    /// </summary>
    public interface IMedia
    {
        Task<bool> Initialize();

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickVideoAsync();

        Task<MediaFile> TakeVideoAsync(StoreVideoOptions options);

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        bool IsTakeVideoSupported { get; }

        bool IsPickVideoSupported { get; }
    }

    /// <summary>
    /// A photo or video handed back by the camera or the album; each stream call opens it anew.
    /// </summary>
    public sealed class MediaFile : IDisposable
    {
        Func<Stream> _streamGetter;

        /// <summary>
        /// <paramref name="streamGetterForExternalStorage"/> opens the upright image; without it,
        /// <paramref name="streamGetter"/> is used.
        /// </summary>
        public MediaFile(string path, Func<Stream> streamGetter, Func<Stream> streamGetterForExternalStorage = null, string albumPath = null)
        {
            if (streamGetter == null)
            {
                throw new ArgumentNullException(nameof(streamGetter));
            }

            Path = path;
            AlbumPath = albumPath;
            _streamGetter = streamGetterForExternalStorage ?? streamGetter;
        }

        /// <summary>Path of the file in the app's storage.</summary>
        public string Path { get; }

        /// <summary>Path of the copy in the phone's album, if one was saved.</summary>
        public string AlbumPath { get; }

        /// <summary>The stream of the image turned upright, as stored outside the app.</summary>
        public Stream GetStreamWithImageRotatedForExternalStorage()
        {
            if (_streamGetter == null)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }

            return _streamGetter();
        }

        public void Dispose()
        {
            _streamGetter = null;
        }
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public enum PhotoSize
    {
        Full,
        MaxWidthHeight
    }

    public enum VideoQuality
    {
        Low,
        Medium,
        High
    }

    public enum MediaPickerModalPresentationStyle
    {
        FullScreen,
        OverFullScreen
    }

    /// <summary>
    /// How a picked photo is handed back.
    /// </summary>
    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; } = true;

        public MediaPickerModalPresentationStyle ModalPresentationStyle { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int MaxWidthHeight { get; set; }
    }

    /// <summary>
    /// How a taken photo is stored.
    /// </summary>
    public class StoreCameraMediaOptions
    {
        public bool SaveMetaData { get; set; } = true;

        public MediaPickerModalPresentationStyle ModalPresentationStyle { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int MaxWidthHeight { get; set; }

        public CameraDevice DefaultCamera { get; set; }

        public bool SaveToAlbum { get; set; }
    }

    /// <summary>
    /// How a recorded video is stored.
    /// </summary>
    public class StoreVideoOptions
    {
        public bool SaveMetaData { get; set; } = true;

        public MediaPickerModalPresentationStyle ModalPresentationStyle { get; set; }

        public CameraDevice DefaultCamera { get; set; }

        public TimeSpan DesiredLength { get; set; } = TimeSpan.FromMinutes(10);

        public VideoQuality Quality { get; set; } = VideoQuality.High;

        public bool SaveToAlbum { get; set; }
    }
}

// Stand-in for the media plugin: CrossMedia.Current, the phone's camera and photo album. Taking
// or picking a photo copies the phone's image (CONSOLEDEVICE_IMAGE, else a small JPEG) into the
// app data folder and hands that copy back; the phone has no video.
using System;
using System.IO;
using System.Threading.Tasks;
using ConsoleDevice;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// The phone's camera and photo album.
    /// </summary>
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> Implementation = new Lazy<IMedia>(() => new ImageFileMedia());

        public static IMedia Current => Implementation.Value;
    }

    /// <summary>
    /// Camera and album that both give the configured image file.
    /// </summary>
    class ImageFileMedia : IMedia
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public bool IsTakeVideoSupported => false;

        public bool IsPickVideoSupported => false;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            var file = CopyImage("camera");
            var albumPath = options.SaveToAlbum ? CopyImage("album") : null;
            return Task.FromResult(new MediaFile(file, () => File.OpenRead(file), albumPath: albumPath));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var file = CopyImage("picked");
            return Task.FromResult(new MediaFile(file, () => File.OpenRead(file), albumPath: PhoneSettings.ImageFile));
        }

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options)
        {
            throw new NotSupportedException("The stand-in phone has no video camera.");
        }

        public Task<MediaFile> PickVideoAsync()
        {
            throw new NotSupportedException("The stand-in phone's album has no videos.");
        }

        static string CopyImage(string kind)
        {
            var source = PhoneSettings.ImageFile;
            var folder = Path.Combine(PhoneSettings.AppDataFolder, "Pictures");
            Directory.CreateDirectory(folder);
            var target = Path.Combine(folder, kind + "-" + Guid.NewGuid().ToString("N") + Path.GetExtension(source));
            File.Copy(source, target);
            PhoneSettings.Opens(kind == "picked" ? "photo album" : "camera", target);
            return target;
        }
    }
}

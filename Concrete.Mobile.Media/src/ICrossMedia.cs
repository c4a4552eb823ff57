/*
 * Extends the plugin's IMedia with one-call camera and storage retrieval by MediaType,
 * preconfigured rear-camera capture options, and a busy flag with its change event.
 */
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;

namespace Concrete.Mobile.Media
{
    public interface ICrossMedia : IMedia
    {
        Task<MediaFile> GetMediaFileFromCamera(MediaType mediaType);
        Task<MediaFile> GetMediaFileFromStorage(MediaType mediaType);
        event EventHandler<bool> ActiveStateChanged;
        StoreCameraMediaOptions BackCameraMediaOptions { get; }
        StoreVideoOptions BackCameraVideoOptions { get; }
        bool IsActive { get; }
    }
}

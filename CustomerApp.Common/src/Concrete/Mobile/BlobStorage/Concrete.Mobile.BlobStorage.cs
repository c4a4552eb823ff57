using System.Threading.Tasks;

namespace Concrete.Mobile.BlobStorage
{
    /// <summary>
    /// Contract for uploading files to cloud storage. Implementations return the URI of the
    /// uploaded blob.
    /// </summary>
    public interface IBlobStorageService
    {
        /// <summary>
        /// Uploads a file as a blob
        /// </summary>
        /// <returns>The URI of the blob that was uploaded</returns>
        Task<string> UploadAsync(UploadBlobRequest uploadRequest);
    }
}

/*
 * Uploads a local file to the block blob addressed by the SAS URI in an UploadBlobRequest.
 * UploadAsync builds the blob object with metadata and content type taken from the request,
 * uploads the file at the request's LocalPath, and then returns the request's BlobName. Upload
 * failures are logged and rethrown wrapped in a new exception.
 */
using System;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Concrete.Mobile.BlobStorage
{
    public class AzureBlobStorageService : IBlobStorageService
    {
        /// <summary>
        /// These are the metadata keys that CreateCloudBlockBlob writes; they are public, so other
        /// code can read the same keys.
        /// </summary>
        public const string MetadataNameUuid = "qquuid";
        public const string MetadataNameFileName = "qqfilename";
        public const string MetadataNameAnnotation = "qqannotation";
        public const string MetadataNameCategory = "Category";

        private readonly ILogger _logger;

        public AzureBlobStorageService(ILogger logger)
        {
            // A null logger fails here, so the catch block in UploadCloudBlobAsync can log without
            // a null check.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
        public async Task<string> UploadAsync(UploadBlobRequest uploadRequest)
        {
            var cloudBlobContainer = CreateCloudBlockBlob(uploadRequest);
            // The returned name is computed from the request's own fields, not from the SAS URI
            // that the blob is actually written to.
            await UploadCloudBlobAsync(cloudBlobContainer, uploadRequest.LocalPath);
            return uploadRequest.BlobName;
        }

        protected async Task UploadCloudBlobAsync(ICloudBlob cloudBlob, string filePath)
        {
            try
            {
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                await cloudBlob.UploadFromFileAsync(filePath).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.Error("UploadCloudBlobAsync", ex);
                // The original exception stays available as InnerException after the log entry is
                // written.
                throw new Exception("Error uploading file from path", ex);
            }
        }

        private CloudBlockBlob CreateCloudBlockBlob(UploadBlobRequest uploadBlobRequest)
        {
            // SasToken must be an absolute blob URI with its SAS query; a relative or null string
            // makes the Uri constructor throw before anything is uploaded.
            var cloudBlockBlob = new CloudBlockBlob(new Uri(uploadBlobRequest.SasToken));
            cloudBlockBlob.Metadata.Add(MetadataNameUuid, uploadBlobRequest.UUid);
            cloudBlockBlob.Metadata.Add(MetadataNameFileName, uploadBlobRequest.FileName);
            // Annotation and Category become metadata only when they are non-empty, while UUid and
            // FileName are always added.
            if (!string.IsNullOrEmpty(uploadBlobRequest.Annotation))
            {
                cloudBlockBlob.Metadata.Add(MetadataNameAnnotation, uploadBlobRequest.Annotation);
            }
            if (!string.IsNullOrEmpty(uploadBlobRequest.Category))
            {
                cloudBlockBlob.Metadata.Add(MetadataNameCategory, uploadBlobRequest.Category);
            }

            // The metadata and content type are set on the object before the upload, so they go
            // with the upload call.
            cloudBlockBlob.Properties.ContentType = uploadBlobRequest.MimeType;
            return cloudBlockBlob;
        }
    }
}

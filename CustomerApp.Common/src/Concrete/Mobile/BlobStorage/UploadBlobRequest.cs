/*
 * Describes one file to upload. The constructor assigns a fresh GUID and a time-stamped file name,
 * and the derived properties build the blob name and the local path from them. For example, prefix
 * "photo" at Unix second 1000 gives "photo_1000.jpg".
 */
using System;
using System.IO;

namespace Concrete.Mobile.BlobStorage
{
    public class UploadBlobRequest
    {
        public string MimeType { get; set; } = "image/jpeg";

        public UploadBlobRequest(string prefix, string extension = ".jpg")
        {
            if (string.IsNullOrWhiteSpace(prefix))
            {
                // A whitespace-only prefix is rejected as well as a null one.
                throw new ArgumentNullException(nameof(prefix));
            }
            
            UUid = Guid.NewGuid().ToString();
            // Names only have one-second resolution, so two requests with the same prefix in the
            // same second share a FileName, but their UUids keep BlobName and LocalPath apart.
            FileName = $"{prefix}_{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}{extension}";
        }

        public string Annotation { get; set; }
        public string AquisitionId { get; set; }

        /// <summary>
        /// EntityId "42" gives "42/{UUid}/{FileName}"; a null EntityId leaves a leading "/".
        /// </summary>
        public string BlobName => $"{EntityId}/{UUid}/{FileName}";

        public string Category { get; set; }

        public string EntityId { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// The UUid appears twice, giving uploads/{UUid}/{UUid}. The path is recomputed on every
        /// read, so changing UUid moves it.
        /// </summary>
        public string LocalDirectoryPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "uploads", UUid, UUid);
        public string LocalPath => Path.Combine(LocalDirectoryPath, FileName);
        public string SasToken { get; set; }
        public string UUid { get; set; }
    }
}

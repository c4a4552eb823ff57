/*
 * Describes an image upload that can be staged as a local file. SaveToDisk copies a stream to
 * LocalPath and creates the folder first if needed. DeleteFromDisk removes that file and then its
 * folder once the folder is empty. Both methods need FileSystem assigned beforehand and throw
 * otherwise. FileSystem and Logger are excluded from JSON, while the media fields and retry wait
 * travel with the serialized request.
 */
using Concrete.Mobile.BlobStorage;
using Concrete.Mobile.Logging.Abstractions;
using Concrete.Mobile.Media;
using CustomerApp.Common.Extensions;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace CustomerApp.Common.Models.Requests
{
    public class UploadImageBlobRequest : UploadBlobRequest
    {
        public UploadImageBlobRequest()
            : this("FieldApp", ".jpg")
        {
        }

        /// <summary>
        /// The retry wait defaults to 10000 ms. The parameterless constructor passes prefix
        /// FieldApp and extension .jpg to the base.
        /// </summary>
        public UploadImageBlobRequest(string prefix, string extension, int maxAttempts = 3, int retryWaitMs = 10000)
            : base(prefix, extension)
        {
            RetryWaitInMs = retryWaitMs;
        }
        [JsonIgnore]
        public IFileSystem FileSystem { get; set; }

        [JsonIgnore]
        public ILogger Logger { get; set; }

        public MediaSource MediaSource { get; set; }

        public MediaType MediaType { get; set; }

        public int RetryWaitInMs { get; private set; }

        public void DeleteFromDisk()
        {
            if (FileSystem == null) throw new Exception("FileSystem null in UploadImageBlobRequest");

            // The parent folder is computed before the delete, so the cleanup step still knows
            // which folder to check even when the file delete fails.
            var parentDirectory = Path.GetDirectoryName(LocalPath);

            // A failed file delete is logged at debug level rather than thrown, so the method
            // still goes on to the folder cleanup.
            try
            {
                if (FileSystem.File.Exists(LocalPath))
                    FileSystem.File.Delete(LocalPath);
            }
            catch (Exception e)
            {
                Logger.Debug($"Error occured while attempting to delete upload cache item: Path: {LocalPath}, Error: {e.Message}");
            }

            try
            {
                if (FileSystem.Directory.Exists(parentDirectory))
                {
                    var directories = FileSystem.Directory.GetDirectories(parentDirectory);
                    var files = FileSystem.Directory.GetFiles(parentDirectory);

                    // The folder is removed only when it holds no subfolders and no files, and the
                    // delete is non-recursive, so a folder that still has other entries is left in
                    // place.
                    if (directories.IsNullOrEmpty() && files.IsNullOrEmpty())
                        FileSystem.Directory.Delete(parentDirectory, false);
                }
            }
            catch (Exception e)
            {
                Logger.Debug($"Error occured while attempting to clean up upload cache item directory: Path: {parentDirectory}, Error: {e.Message}");
            }
        }

        public async Task SaveToDisk(Stream blobStream)
        {
            if (FileSystem == null) throw new Exception("FileSystem null in UploadImageBlobRequest");

            if (!FileSystem.Directory.Exists(LocalDirectoryPath))
            {
                Directory.CreateDirectory(LocalDirectoryPath);
            }

            using (var fileStream = FileSystem.File.OpenWrite(LocalPath))
            {
                // A seekable stream is rewound first, so content already read elsewhere is still
                // copied in full. A non-seekable stream is copied from its current position.
                if (blobStream.CanSeek) blobStream.Position = 0;
                await blobStream.CopyToAsync(fileStream).ConfigureAwait(false);
            }
        }

    }
}

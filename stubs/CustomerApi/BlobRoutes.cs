// Stand-in backend: the blob storage the photo upload writes to (path-style
// /devstoreaccount1/offer-images/<blob name>, Put Blob with a SAS query from C5), the reading of
// stored blobs, and the generated pictures under /images/.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal static class BlobRoutes
    {
        internal const string Account = "devstoreaccount1";
        internal const string Container = "offer-images";
        const string StorageVersion = "2018-03-28";
        const string MetaPrefix = "x-ms-meta-";

        public static void Map(WebApplication app)
        {
            app.MapPut($"/{Account}/{Container}/{{**blobName}}", Put);
            app.MapGet($"/{Account}/{Container}/{{**blobName}}", Get);
            app.MapGet("/images/{**name}", Picture);
        }

        /// <summary>
        /// The signature covers only the blob name, permissions and expiry joined by newlines.
        /// Azure Storage's service SAS string-to-sign also includes the canonical resource, start
        /// time, identifier, IP range, protocol, version and other fields.
        /// </summary>
        static string SignedText(string blobName, string permissions, string expiry) => $"{blobName}\n{permissions}\n{expiry}";

        /// <summary>
        /// The absolute blob URL with a SAS query signed for this blob, its permissions and an
        /// expiry an hour from now.
        /// </summary>
        internal static string SasUrl(ApiState state, string baseUrl, string blobName, string permissions)
        {
            var expiry = DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ssZ");
            var signature = state.Sign(SignedText(blobName, permissions, expiry));
            return $"{CustomerRoutes.BlobUrl(baseUrl, blobName)}?sv={StorageVersion}&sr=b&sp={permissions}&se={Uri.EscapeDataString(expiry)}&sig={signature}";
        }

        static IResult StorageError(int statusCode, string code, string message)
        {
            var xml = $"<?xml version=\"1.0\" encoding=\"utf-8\"?><Error><Code>{code}</Code><Message>{message}</Message></Error>";
            return Results.Text(xml, "application/xml", statusCode: statusCode);
        }

        /// <summary>
        /// Put Blob: needs a valid, unexpired SAS with write permission and x-ms-blob-type
        /// BlockBlob; keeps the body, content type and metadata; a blob under an offer request's
        /// key becomes one of its pictures. 201 with ETag, Last-Modified and Content-MD5.
        /// </summary>
        static async Task<IResult> Put(HttpContext context, string blobName)
        {
            var request = context.Request;
            var query = request.Query;
            // Any comp query is refused here, so staged uploads (Put Block, then Put Block List)
            // fail with 400. Azure Storage accepts these on the same blob path.
            if (query.ContainsKey("comp"))
            {
                return StorageError(400, "UnsupportedQueryParameter", "Only single Put Blob uploads are supported.");
            }

            var state = CustomerApiServer.State;
            var permissions = query["sp"].ToString();
            var expiry = query["se"].ToString();
            var signatureValid = permissions.Contains('w') && DateTime.TryParse(expiry, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var expires)
                && expires > DateTime.UtcNow && query["sig"].ToString() == state.Sign(SignedText(blobName, permissions, expiry));
            if (!signatureValid)
            {
                return StorageError(403, "AuthenticationFailed", "The SAS token is missing, expired or does not match this blob.");
            }

            if (!string.Equals(request.Headers["x-ms-blob-type"].ToString(), "BlockBlob", StringComparison.OrdinalIgnoreCase))
            {
                return StorageError(400, "MissingRequiredHeader", "x-ms-blob-type must be BlockBlob.");
            }

            using var buffer = new MemoryStream();
            await request.Body.CopyToAsync(buffer).ConfigureAwait(false);
            var bytes = buffer.ToArray();
            var metadata = request.Headers.Where(h => h.Key.StartsWith(MetaPrefix, StringComparison.OrdinalIgnoreCase))
                .ToDictionary(h => h.Key.Substring(MetaPrefix.Length), h => h.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            var contentType = request.Headers["x-ms-blob-content-type"].ToString();
            if (string.IsNullOrEmpty(contentType))
            {
                contentType = request.ContentType ?? "application/octet-stream";
            }

            var now = DateTime.UtcNow;
            var blob = new BlobRecord { Bytes = bytes, ContentType = contentType, Metadata = metadata, ETag = ApiState.ETagFor(bytes), Modified = now };
            lock (state.Gate)
            {
                var isNew = !state.Blobs.ContainsKey(blobName);
                state.Blobs[blobName] = blob;
                var key = blobName.Split('/')[0];
                var offer = state.OfferRequests.FirstOrDefault(r => string.Equals(r.Key, key, StringComparison.OrdinalIgnoreCase));
                if (offer != null && isNew)
                {
                    offer.Images.Add(new OfferImageRecord { Id = state.NewId(), BlobName = blobName });
                    offer.ImageUploadStatus = "InProgress";
                }
            }

            var headers = context.Response.Headers;
            headers.ETag = blob.ETag;
            headers.LastModified = now.ToString("R");
            headers["x-ms-request-id"] = Guid.NewGuid().ToString();
            headers["x-ms-version"] = request.Headers["x-ms-version"].ToString() is { Length: > 0 } version ? version : StorageVersion;
            headers["x-ms-request-server-encrypted"] = "false";
            headers["Content-MD5"] = Convert.ToBase64String(MD5.HashData(bytes));
            return Results.StatusCode(201);
        }

        /// <summary>
        /// A stored blob, as FFImageLoading fetches it (no SAS needed).
        /// </summary>
        static IResult Get(HttpContext context, string blobName)
        {
            // No SAS or other authorisation is checked before this read. Azure Storage refuses
            // anonymous reads from a container that has no public access level.
            var state = CustomerApiServer.State;
            BlobRecord blob;
            lock (state.Gate)
            {
                state.Blobs.TryGetValue(blobName ?? string.Empty, out blob);
            }

            if (blob == null)
            {
                return StorageError(404, "BlobNotFound", "The specified blob does not exist.");
            }

            context.Response.Headers.ETag = blob.ETag;
            context.Response.Headers.LastModified = blob.Modified.ToString("R");
            foreach (var pair in blob.Metadata)
            {
                context.Response.Headers[MetaPrefix + pair.Key] = pair.Value;
            }

            return Results.Bytes(blob.Bytes, blob.ContentType);
        }

        /// <summary>
        /// A generated picture for any .png name under /images/ (listing photos, people, streets).
        /// </summary>
        static IResult Picture(string name) =>
            name != null && name.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
                ? Results.Bytes(PngPicture.Create(name), "image/png")
                : Results.NotFound();
    }
}

// Stand-in backend: the JSON wire rules the app's serializer settings read and write (camelCase
// names, enums as numbers, ISO dates), and small request/response helpers shared by the routes.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal static class Json
    {
        /// <summary>
        /// camelCase out, case-insensitive in, numbers as numbers (enums too), nulls written,
        /// comments allowed in the seed files.
        /// </summary>
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>
        /// Reads the request body as T whatever its Content-Type; an empty body gives default(T), a
        /// malformed one a 400.
        /// </summary>
        public static async Task<T> ReadAsync<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            var text = await reader.ReadToEndAsync().ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(text))
            {
                return default;
            }

            try
            {
                return JsonSerializer.Deserialize<T>(text, Options);
            }
            catch (JsonException ex)
            {
                throw new BadHttpRequestException("The body is not valid JSON: " + ex.Message, StatusCodes.Status400BadRequest);
            }
        }

        public static IResult Ok(object value) => Results.Json(value, Options);

        public static IResult Status(int statusCode, object value) => Results.Json(value, Options, statusCode: statusCode);

        /// <summary>
        /// A JSON string literal, e.g. "Email is already confirmed" with its quotes.
        /// </summary>
        public static IResult QuotedText(int statusCode, string text) =>
            Results.Text(JsonSerializer.Serialize(text), "application/json", statusCode: statusCode);

        /// <summary>
        /// A deep copy of a node, or null.
        /// </summary>
        public static JsonNode Clone(JsonNode node) => node?.DeepClone();

        /// <summary>
        /// ISO-8601 UTC text, as the app's date format writes and reads it.
        /// </summary>
        public static string Iso(DateTime utc) => utc.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
    }
}

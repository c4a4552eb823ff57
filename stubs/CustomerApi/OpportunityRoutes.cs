// Stand-in backend: the opportunities API (/api/v1): door unlock and confirmation of an
// instant-access showing, and the identity photos (licence front, back, selfie).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal static class OpportunityRoutes
    {
        const string Base = "/api/v1";
        static readonly string[] ShowingStatuses = { "OpeningDoor", "Confirmed", "NeedHelpOpeningDoor" };

        sealed class PhotoBody
        {
            public int? PhotoType { get; set; }
            public int? FileType { get; set; }
            public string Content { get; set; }
        }

        sealed class PhotoVerificationBody
        {
            public List<PhotoBody> Photos { get; set; }
        }

        sealed class PatchOperation
        {
            public string Op { get; set; }
            public string Path { get; set; }
            public string Value { get; set; }
        }

        public static void Map(WebApplication app)
        {
            app.MapPost(Base + "/showings/instant-access/{showingKey}/unlock-door", Unlock);
            app.MapPost(Base + "/customer-verification/photo-id", PhotoId);
            app.MapPatch(Base + "/showings/instant-access/{showingKey}", Confirm);
        }

        static ShowingRecord FindShowing(ApiState state, UserRecord user, string key) =>
            state.Showings.TryGetValue(key ?? string.Empty, out var showing) && showing.UserId == user.Id ? showing : null;

        /// <summary>
        /// O1: unlocks the door of the user's showing.
        /// </summary>
        static IResult Unlock(HttpRequest request, string showingKey)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var showing = FindShowing(state, user, showingKey);
                if (showing == null)
                {
                    return Results.NotFound();
                }

                showing.DoorLocked = false;
                showing.Status = "DoorUnlocked";
                return Json.Ok(new { doorIsLocked = showing.DoorLocked });
            }
        }

        /// <summary>
        /// O3: JSON-Patch "replace /showingStatus" with OpeningDoor, Confirmed or
        /// NeedHelpOpeningDoor.
        /// </summary>
        static async Task<IResult> Confirm(HttpRequest request, string showingKey)
        {
            var operations = await Json.ReadAsync<List<PatchOperation>>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var showing = FindShowing(state, user, showingKey);
                if (showing == null)
                {
                    return Results.NotFound();
                }

                if (operations == null || operations.Count == 0)
                {
                    return Results.BadRequest("A JSON-Patch document is required.");
                }

                // Operations run in order, so a rejected one returns 400 after earlier ones in the
                // same document have already changed the status. JSON Patch applies a document
                // whole or not at all.
                foreach (var operation in operations)
                {
                    if (!string.Equals(operation.Op, "replace", StringComparison.OrdinalIgnoreCase)
                        || !string.Equals(operation.Path?.Trim('/'), "showingStatus", StringComparison.OrdinalIgnoreCase)
                        || !ShowingStatuses.Contains(operation.Value, StringComparer.OrdinalIgnoreCase))
                    {
                        return Results.BadRequest($"Unsupported operation {operation.Op} {operation.Path} {operation.Value}.");
                    }

                    showing.Status = ShowingStatuses.First(s => s.Equals(operation.Value, StringComparison.OrdinalIgnoreCase));
                }

                return Results.NoContent();
            }
        }

        /// <summary>
        /// O2: each photo whose content is base64 data is "Received" (else "Rejected" with the
        /// reason code InvalidImage); the photos come back without their content.
        /// </summary>
        static async Task<IResult> PhotoId(HttpRequest request)
        {
            var body = await Json.ReadAsync<PhotoVerificationBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                if (body?.Photos == null || body.Photos.Count == 0)
                {
                    return Results.BadRequest("At least one photo is required.");
                }

                var results = new JsonArray();
                foreach (var photo in body.Photos)
                {
                    var valid = photo.PhotoType is >= 0 and <= 2 && IsBase64Data(photo.Content);
                    if (valid)
                    {
                        user.PhotoTypesReceived.Add(photo.PhotoType.Value);
                    }

                    results.Add(new JsonObject
                    {
                        ["photoType"] = photo.PhotoType,
                        ["fileType"] = photo.FileType,
                        ["content"] = null,
                        ["photoStatus"] = valid ? "Received" : "Rejected",
                        ["photoFailureReason"] = valid ? null : "InvalidImage",
                    });
                }

                return Json.Ok(new JsonObject
                {
                    ["photos"] = results,
                    ["verificationStatus"] = user.IdentityConfirmed ? 1 : 0,
                });
            }
        }

        static bool IsBase64Data(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return false;
            }

            var buffer = new byte[content.Length];
            return Convert.TryFromBase64String(content.Trim(), buffer, out var written) && written > 0;
        }
    }
}

// Stand-in backend: the customer API (/api/customer/v2): offer requests and their pictures,
// market areas, settings, saved homes, tags, saved searches, instant access, visitor feedback and
// contact requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    /// <summary>
    /// Maps the routes under /api/customer/v2 onto handlers that read and change one in-memory
    /// ApiState, shared through CustomerApiServer.State. Handlers that take a body read it first,
    /// then hold state.Gate for the lookups and changes, and most of them return 401 when
    /// UserFromRequest finds no user. The offer-request handlers for details, image-upload status,
    /// image token and renewal skip that user check and find the offer by key, ignoring case, while
    /// market areas and settings return seed data without taking the lock. UnavailableReasons
    /// serves both instant-access routes: one reports the reasons as numbers, and the other either
    /// turns them into an error or stores a new showing under a fresh GUID key, which
    /// VisitorFeedback later uses to attach feedback. Saved homes, tags and saved searches are
    /// lists kept on each user record.
    /// </summary>
    internal static class CustomerRoutes
    {
        const string Base = "/api/customer/v2";
        const int MaxImageUploads = 50;
        const int MaxSearchNameLength = 40;
        const int MaxRating = 5;
        const int MaxInterest = 2;

        sealed class ImageStatusBody
        {
            public string Comments { get; set; }
            public string UploadType { get; set; }
        }

        sealed class SavedHomeBody
        {
            public string ListingId { get; set; }
            public int? Rating { get; set; }
            public List<string> Tags { get; set; }
        }

        sealed class TagBody
        {
            public string TagName { get; set; }
        }

        sealed class SavedSearchBody
        {
            public int? Id { get; set; }
            public string Name { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string ZipCode { get; set; }
            public JsonObject Filters { get; set; }
        }

        sealed class InstantAccessBody
        {
            public string DispositionId { get; set; }
        }

        sealed class FeedbackBody
        {
            public string InstantAccessKey { get; set; }
            public int? Experience { get; set; }
            public int? Cleanliness { get; set; }
            public int? Interest { get; set; }
            public string Comments { get; set; }
        }

        public static void Map(WebApplication app)
        {
            app.MapGet(Base + "/requests", Requests);
            app.MapGet(Base + "/requests/{key}", RequestDetails);
            app.MapGet(Base + "/request/{key}/image-upload-status", GetImageUploadStatus);
            app.MapPost(Base + "/request/{key}/image-upload-status", SetImageUploadStatus);
            app.MapGet(Base + "/request/image-token", ImageToken);
            app.MapPost(Base + "/offers/{key}/renew", Renew);
            app.MapGet(Base + "/market-areas", MarketAreas);
            app.MapPost(Base + "/dispositions/contact-request", ContactRequest);
            app.MapGet(Base + "/settings", Settings);
            app.MapPost(Base + "/showings/instant-access-availability", InstantAccessAvailability);
            app.MapPost(Base + "/showings/instant-access", InstantAccessKey);
            app.MapPost(Base + "/visitor-feedback", VisitorFeedback);
            app.MapGet(Base + "/saved-homes", SavedHomes);
            app.MapGet(Base + "/saved-homes/{listingId}", SavedHome);
            app.MapPut(Base + "/saved-homes", UpdateSavedHome);
            app.MapDelete(Base + "/saved-homes/{listingId}", DeleteSavedHome);
            app.MapPost(Base + "/saved-homes", SaveHome);
            app.MapPost(Base + "/tags", SaveTag);
            app.MapGet(Base + "/tags", Tags);
            app.MapDelete(Base + "/tags/{tagName}", DeleteTag);
            app.MapPost(Base + "/searches", SaveSearch);
            app.MapGet(Base + "/searches", Searches);
            app.MapDelete(Base + "/searches/{searchId}", DeleteSearch);
            app.MapPut(Base + "/searches", UpdateSearch);
        }

        // ---- Offer requests -------------------------------------------------------------------

        static OfferRequestRecord FindRequest(ApiState state, string key) =>
            state.OfferRequests.FirstOrDefault(r => string.Equals(r.Key, key, StringComparison.OrdinalIgnoreCase));

        internal static string BlobUrl(string baseUrl, string blobName) =>
            $"{baseUrl}/{BlobRoutes.Account}/{BlobRoutes.Container}/{string.Join("/", blobName.Split('/').Select(Uri.EscapeDataString))}";

        static object Consultant(JsonObject seed, string baseUrl)
        {
            if (seed == null)
            {
                return null;
            }

            var copy = (JsonObject)seed.DeepClone();
            copy["fullName"] = $"{seed["firstName"]} {seed["lastName"]}";
            copy["imageUrl"] = $"{baseUrl}/images/people/{seed["id"]}.png";
            return copy;
        }

        /// <summary>
        /// The OfferRequestDetails wire form.
        /// </summary>
        static object Details(ApiState state, OfferRequestRecord r, string baseUrl)
        {
            var owner = state.FindUserById(r.UserId);
            var spec = r.PropertySpec ?? new JsonObject();
            var property = (JsonObject)(r.Property?.DeepClone() ?? new JsonObject());
            property["normalizedAddress"] = $"{property["streetAddress"]}, {property["city"]}, {property["state"]} {property["zipCode"]}";
            var expiration = Json.Iso(r.Expiration);
            return new
            {
                key = r.Key,
                status = r.Status,
                currentStep = r.CurrentStep,
                friendlyStatus = r.FriendlyStatus,
                expired = r.Expired,
                isLost = r.IsLost,
                accepted = r.Accepted,
                inProgress = r.InProgress,
                isFinalOffer = false,
                viewOnly = false,
                isSample = false,
                firstName = owner?.FirstName,
                lastName = owner?.LastName,
                price = r.Price,
                offerId = r.Price == null ? (int?)null : BitConverter.ToInt32(Guid.Parse(r.Key).ToByteArray(), 0) & 0x7fffffff,
                market = r.Market,
                expirationDateTime = expiration,
                localExpirationDateTime = expiration,
                property,
                propertySpec = spec,
                request = new
                {
                    key = r.Key,
                    imageUploadStatus = r.ImageUploadStatus,
                    imageComments = r.UploadComments,
                    squareFootage = (int?)spec["squareFootage"] ?? 0,
                    bedrooms = spec["bedrooms"]?.ToString(),
                    bathrooms = spec["bathrooms"]?.ToString(),
                    year = spec["year"]?.ToString(),
                    housePlan = spec["housePlan"]?.ToString(),
                    inGroundPool = (bool?)spec["inGroundPool"] ?? false,
                    inGroundSpa = (bool?)spec["inGroundSpa"] ?? false,
                    contactMethod = "Email",
                },
                sellers = owner == null ? Array.Empty<object>() : new object[] { new { firstName = owner.FirstName, middleName = (string)null, lastName = owner.LastName } },
                images = r.Images.Select(i => new { id = i.Id, url = BlobUrl(baseUrl, i.BlobName) }).ToArray(),
                propertyImages = new[] { $"{baseUrl}/images/requests/{r.Key}/street.png" },
                events = r.Events.OrderBy(e => e.Date).Select(e => new { name = e.Name, date = Json.Iso(e.Date) }).ToArray(),
                homeOwnerConsultant = Consultant(r.HomeOwnerConsultant, baseUrl),
                homeMarketingConsultant = Consultant(r.HomeMarketingConsultant, baseUrl),
            };
        }

        /// <summary>
        /// C1: the signed-in user's offer requests.
        /// </summary>
        static IResult Requests(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var baseUrl = ApiState.BaseUrl(request);
                return Json.Ok(state.OfferRequests.Where(r => r.UserId == user.Id).OrderByDescending(r => r.Created)
                    .Select(r => Details(state, r, baseUrl)).ToArray());
            }
        }

        /// <summary>
        /// C2 (no Authorization sent).
        /// </summary>
        static IResult RequestDetails(HttpRequest request, string key)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var offer = FindRequest(state, key);
                return offer == null ? Results.NotFound() : Json.Ok(Details(state, offer, ApiState.BaseUrl(request)));
            }
        }

        static object ImageStatus(OfferRequestRecord r) => new
        {
            id = r.UploadStatusId,
            imageCount = r.Images.Count,
            comments = r.UploadComments,
            uploadType = r.UploadType,
            maxImageUploads = MaxImageUploads,
            requestKey = r.Key,
        };

        /// <summary>
        /// C3 (no Authorization sent).
        /// </summary>
        static IResult GetImageUploadStatus(string key)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var offer = FindRequest(state, key);
                return offer == null ? Results.NotFound() : Json.Ok(ImageStatus(offer));
            }
        }

        /// <summary>
        /// C4: keeps the upload type and comments; the count is the pictures received.
        /// </summary>
        static async Task<IResult> SetImageUploadStatus(HttpRequest request, string key)
        {
            var body = await Json.ReadAsync<ImageStatusBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var offer = FindRequest(state, key);
                if (offer == null)
                {
                    return Results.NotFound();
                }

                if (body == null)
                {
                    return Results.BadRequest();
                }

                offer.UploadType = body.UploadType;
                offer.UploadComments = body.Comments;
                offer.ImageUploadStatus = offer.Images.Count > 0 ? "InProgress" : "Pending";
                return Json.Ok(ImageStatus(offer));
            }
        }

        /// <summary>
        /// C5 (no Authorization sent): plain-text absolute blob URL with a SAS query, for a blob
        /// under an existing request's key.
        /// </summary>
        static IResult ImageToken(HttpRequest request, string bloburi, string method)
        {
            var blobName = bloburi?.Trim('/');
            if (string.IsNullOrEmpty(blobName) || blobName.Split('/').Any(s => s.Length == 0 || s == "." || s == ".."))
            {
                return Results.Text("A blob name is required.", statusCode: 400);
            }

            var permissions = string.Equals(method, "WRITE", StringComparison.OrdinalIgnoreCase) ? "cw"
                : string.Equals(method, "READ", StringComparison.OrdinalIgnoreCase) ? "r" : null;
            if (permissions == null)
            {
                return Results.Text("The method must be READ or WRITE.", statusCode: 400);
            }

            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                if (FindRequest(state, blobName.Split('/')[0]) == null)
                {
                    return Results.Text("No offer request has that key.", statusCode: 404);
                }

                return Results.Text(BlobRoutes.SasUrl(state, ApiState.BaseUrl(request), blobName, permissions), "text/plain");
            }
        }

        /// <summary>
        /// C6 (no Authorization sent): an expired offer at OfferSent gets a new week.
        /// </summary>
        static IResult Renew(string key)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var offer = FindRequest(state, key);
                if (offer == null)
                {
                    return Results.NotFound();
                }

                if (!offer.Expired || offer.CurrentStep != "OfferSent" || offer.IsLost || offer.Status == "Closed")
                {
                    return Results.Text("This offer cannot be renewed.", statusCode: 400);
                }

                var now = DateTime.UtcNow;
                offer.Expired = false;
                offer.Expiration = now.AddDays(7);
                offer.FriendlyStatus = "Your Offer is Ready";
                offer.Events.Add(("Offer renewed", now));
                return Results.Ok();
            }
        }

        // ---- Markets, settings, contact -------------------------------------------------------

        /// <summary>
        /// C7.
        /// </summary>
        static IResult MarketAreas()
        {
            var state = CustomerApiServer.State;
            return Json.Ok(state.Seeds.Markets.Select(m => new
            {
                name = m.Name,
                title = m.Title,
                slug = m.Slug,
                coordinates = new { latitude = m.Latitude, longitude = m.Longitude, lat = m.Latitude, lng = m.Longitude },
                markets = m.Markets.Select(x => new { name = x.Name, title = x.Title, enabled = x.Enabled }).ToArray(),
            }).ToArray());
        }

        /// <summary>
        /// C9.
        /// </summary>
        static IResult Settings() => Json.Ok(CustomerApiServer.State.Seeds.Settings.Settings);

        /// <summary>
        /// C8: kept; an e-mail address is required.
        /// </summary>
        static async Task<IResult> ContactRequest(HttpRequest request)
        {
            var body = await Json.ReadAsync<JsonObject>(request).ConfigureAwait(false);
            var email = body?.FirstOrDefault(p => string.Equals(p.Key, "email", StringComparison.OrdinalIgnoreCase)).Value?.ToString();
            if (string.IsNullOrWhiteSpace(email))
            {
                return Results.Text("An e-mail address is required.", statusCode: 400);
            }

            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                state.ContactRequests.Add(body);
                return Results.Ok();
            }
        }

        // ---- Instant access -------------------------------------------------------------------

        [Flags]
        enum Availability
        {
            None = 0,
            Available = 1 << 0,
            UnavailableInMarket = 1 << 2,
            NoActiveDoorLock = 1 << 3,
            NotInValidDispositionStatus = 1 << 4,
            NotWithinInstantAccessHours = 1 << 6,
            CustomerWithoutDriversLicenseVerification = 1 << 8,
            CustomerWithoutEmailVerification = 1 << 11,
        }

        /// <summary>
        /// Why the user cannot tour the listing (by its raw id) now; empty when they can.
        /// </summary>
        static List<Availability> UnavailableReasons(ApiState state, UserRecord user, string rawId, out ListingRecord listing)
        {
            listing = state.Listings.Where(l => string.Equals(l.Id.Split('-', 2)[1], rawId?.Trim(), StringComparison.OrdinalIgnoreCase))
                .OrderBy(l => l.Seed.Source).FirstOrDefault();
            var reasons = new List<Availability>();
            var settings = state.Seeds.Settings.Settings;
            if (listing == null || listing.Seed.Status != "Active")
            {
                reasons.Add(Availability.NotInValidDispositionStatus);
                return reasons;
            }

            if (!((bool?)settings["instantAccessEnabled"] ?? false))
            {
                reasons.Add(Availability.UnavailableInMarket);
            }

            if (!listing.Seed.InstantAccess)
            {
                reasons.Add(Availability.NoActiveDoorLock);
            }

            var market = listing.Market;
            var offset = state.Seeds.Markets.FirstOrDefault(m => m.Name == market)?.UtcOffsetHours ?? 0;
            var localTime = DateTime.UtcNow.AddHours(offset).TimeOfDay;
            var hours = settings["instantAccessHours"];
            if (TimeSpan.TryParse(hours?["instantAccessStart"]?.ToString(), out var start)
                && TimeSpan.TryParse(hours?["instantAccessEnd"]?.ToString(), out var end)
                && (localTime < start || localTime > end))
            {
                reasons.Add(Availability.NotWithinInstantAccessHours);
            }

            if (!user.EmailConfirmed)
            {
                reasons.Add(Availability.CustomerWithoutEmailVerification);
            }

            if (((bool?)settings["instantAccessDriversLicenseConfirmationEnabled"] ?? false) && !user.IdentityConfirmed)
            {
                reasons.Add(Availability.CustomerWithoutDriversLicenseVerification);
            }

            return reasons;
        }

        /// <summary>
        /// C10: {available, reasons} with the reasons as numbers.
        /// </summary>
        static async Task<IResult> InstantAccessAvailability(HttpRequest request)
        {
            var body = await Json.ReadAsync<InstantAccessBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var reasons = UnavailableReasons(state, user, body?.DispositionId, out _);
                return Json.Ok(new
                {
                    available = reasons.Count == 0,
                    reasons = (reasons.Count == 0 ? new List<Availability> { Availability.Available } : reasons).Select(r => (int)r).ToArray(),
                });
            }
        }

        /// <summary>
        /// C11: a showing key, or an OData error whose first detail code names the reason.
        /// </summary>
        static async Task<IResult> InstantAccessKey(HttpRequest request)
        {
            var body = await Json.ReadAsync<InstantAccessBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var reasons = UnavailableReasons(state, user, body?.DispositionId, out var listing);
                if (reasons.Count > 0)
                {
                    return Json.Status(400, new
                    {
                        error = new
                        {
                            code = "BadRequest",
                            message = "Instant access is not available for this home.",
                            details = reasons.Select(r => new { code = r.ToString(), message = $"Instant access unavailable: {r}." }).ToArray(),
                        },
                    });
                }

                var showing = new ShowingRecord
                {
                    Key = Guid.NewGuid().ToString(),
                    UserId = user.Id,
                    ListingId = listing.Id,
                    Status = "ShowingKeyRequested",
                    Created = DateTime.UtcNow,
                };
                state.Showings[showing.Key] = showing;
                return Json.Ok(new { instantAccessKey = showing.Key });
            }
        }

        /// <summary>
        /// C12: ratings 0-5 (5 = did not find time), interest 0-2; kept with the showing of that key.
        /// </summary>
        static async Task<IResult> VisitorFeedback(HttpRequest request)
        {
            var body = await Json.ReadAsync<FeedbackBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                if (body == null || string.IsNullOrWhiteSpace(body.InstantAccessKey))
                {
                    return Results.Text("An instant access key is required.", statusCode: 400);
                }

                if (!InRange(body.Experience, MaxRating) || !InRange(body.Cleanliness, MaxRating) || !InRange(body.Interest, MaxInterest))
                {
                    return Results.Text("A rating is out of range.", statusCode: 400);
                }

                var feedback = new JsonObject
                {
                    ["instantAccessKey"] = body.InstantAccessKey,
                    ["experience"] = body.Experience,
                    ["cleanliness"] = body.Cleanliness,
                    ["interest"] = body.Interest,
                    ["comments"] = body.Comments,
                };
                state.FeedbackByKey[body.InstantAccessKey] = feedback;
                if (state.Showings.TryGetValue(body.InstantAccessKey, out var showing))
                {
                    showing.Feedback = feedback;
                }

                return Json.Ok(feedback);
            }
        }

        static bool InRange(int? value, int max) => value == null || (value >= 0 && value <= max);

        // ---- Saved homes ----------------------------------------------------------------------

        static object SavedHomeJson(SavedHomeRecord h) => new
        {
            id = h.Id,
            listingId = h.ListingId,
            rating = h.Rating,
            tags = h.Tags.ToArray(),
            createdDateTime = Json.Iso(h.Created),
            modifiedDateTime = Json.Iso(h.Modified),
        };

        static SavedHomeRecord FindSavedHome(UserRecord user, string listingId) =>
            user.SavedHomes.FirstOrDefault(h => string.Equals(h.ListingId, listingId?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// C13.
        /// </summary>
        static IResult SavedHomes(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                return user == null ? Results.Unauthorized() : Json.Ok(user.SavedHomes.Select(SavedHomeJson).ToArray());
            }
        }

        /// <summary>
        /// C14: 404 when the home is not saved.
        /// </summary>
        static IResult SavedHome(HttpRequest request, string listingId)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var home = FindSavedHome(user, listingId);
                return home == null ? Results.NotFound() : Json.Ok(SavedHomeJson(home));
            }
        }

        /// <summary>
        /// C17: saves a listing (an existing save is returned as it is).
        /// </summary>
        static Task<IResult> SaveHome(HttpRequest request) => WriteSavedHome(request, update: false);

        /// <summary>
        /// C15: saves or updates a listing with its rating (1-5 or none) and tags.
        /// </summary>
        static Task<IResult> UpdateSavedHome(HttpRequest request) => WriteSavedHome(request, update: true);

        static async Task<IResult> WriteSavedHome(HttpRequest request, bool update)
        {
            var body = await Json.ReadAsync<SavedHomeBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                if (body == null || !state.ListingsById.TryGetValue(body.ListingId?.Trim() ?? string.Empty, out var listing))
                {
                    return Results.NotFound("No listing has that id.");
                }

                if (body.Rating != null && (body.Rating < 1 || body.Rating > 5))
                {
                    return Results.BadRequest("The rating must be 1 to 5.");
                }

                var now = DateTime.UtcNow;
                var home = FindSavedHome(user, listing.Id);
                if (home == null)
                {
                    home = new SavedHomeRecord { Id = state.NewId(), ListingId = listing.Id, Created = now, Modified = now };
                    user.SavedHomes.Add(home);
                }
                else if (!update)
                {
                    return Json.Ok(SavedHomeJson(home));
                }

                if (update)
                {
                    home.Rating = body.Rating;
                    home.Tags = (body.Tags ?? new List<string>()).Where(t => !string.IsNullOrWhiteSpace(t))
                        .Select(t => t.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                    home.Modified = now;
                }

                return Json.Ok(SavedHomeJson(home));
            }
        }

        /// <summary>
        /// C16: empty 200, also when the home was not saved.
        /// </summary>
        static IResult DeleteSavedHome(HttpRequest request, string listingId)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var home = FindSavedHome(user, listingId);
                if (home != null)
                {
                    user.SavedHomes.Remove(home);
                }

                return Results.Ok();
            }
        }

        // ---- Tags -----------------------------------------------------------------------------

        static object TagJson(TagRecord t) => new
        {
            id = t.Id,
            isDefault = t.IsDefault,
            tagName = t.Name,
            createdDateTime = Json.Iso(t.Created),
            modifiedDateTime = Json.Iso(t.Modified),
        };

        /// <summary>
        /// The error shape the app reads case-sensitively: Error.Details[0].Message.
        /// </summary>
        static IResult TagError(string code, string message) => Json.Status(400, new JsonObject
        {
            ["Error"] = new JsonObject
            {
                ["Code"] = "BadRequest",
                ["Message"] = message,
                ["Details"] = new JsonArray(new JsonObject { ["Code"] = code, ["Message"] = message }),
            },
        });

        /// <summary>
        /// C18.
        /// </summary>
        static async Task<IResult> SaveTag(HttpRequest request)
        {
            var body = await Json.ReadAsync<TagBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var name = body?.TagName?.Trim();
                if (string.IsNullOrEmpty(name))
                {
                    return TagError("TagNameRequired", "A tag name is required.");
                }

                if (user.Tags.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    return TagError("DuplicateTag", "A tag with this name already exists.");
                }

                var now = DateTime.UtcNow;
                var tag = new TagRecord { Id = state.NewId(), Name = name, Created = now, Modified = now };
                user.Tags.Add(tag);
                return Json.Ok(TagJson(tag));
            }
        }

        /// <summary>
        /// C19: default and own tags.
        /// </summary>
        static IResult Tags(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                return user == null ? Results.Unauthorized() : Json.Ok(user.Tags.Select(TagJson).ToArray());
            }
        }

        /// <summary>
        /// C20: removes an own tag (also from the saved homes); default tags stay.
        /// </summary>
        static IResult DeleteTag(HttpRequest request, string tagName)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var tag = user.Tags.FirstOrDefault(t => string.Equals(t.Name, tagName?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (tag == null)
                {
                    return Results.NotFound();
                }

                if (tag.IsDefault)
                {
                    return Results.Text("A default tag cannot be deleted.", statusCode: 400);
                }

                user.Tags.Remove(tag);
                foreach (var home in user.SavedHomes)
                {
                    home.Tags.RemoveAll(t => string.Equals(t, tag.Name, StringComparison.OrdinalIgnoreCase));
                }

                return Results.Ok();
            }
        }

        // ---- Saved searches -------------------------------------------------------------------

        static object SearchJson(SavedSearchRecord s) => new
        {
            id = s.Id,
            name = s.Name,
            city = s.City,
            state = s.State,
            zipCode = s.ZipCode,
            filters = Json.Clone(s.Filters),
            createdDateTime = Json.Iso(s.Created),
            modifiedDateTime = Json.Iso(s.Modified),
        };

        /// <summary>
        /// The filters as sent, less the members whose names start with '_' (a lookup table the
        /// app's serializer writes by accident).
        /// </summary>
        static JsonNode CleanFilters(JsonObject filters)
        {
            if (filters == null)
            {
                return null;
            }

            var copy = (JsonObject)filters.DeepClone();
            foreach (var name in copy.Select(p => p.Key).Where(k => k.StartsWith("_", StringComparison.Ordinal)).ToList())
            {
                copy.Remove(name);
            }

            return copy;
        }

        static string ValidateSearch(SavedSearchBody body)
        {
            if (body == null || string.IsNullOrWhiteSpace(body.Name))
            {
                return "A name is required.";
            }

            return body.Name.Trim().Length > MaxSearchNameLength ? $"The name must be at most {MaxSearchNameLength} characters." : null;
        }

        /// <summary>
        /// C21.
        /// </summary>
        static async Task<IResult> SaveSearch(HttpRequest request)
        {
            var body = await Json.ReadAsync<SavedSearchBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var error = ValidateSearch(body);
                if (error != null)
                {
                    return Results.BadRequest(error);
                }

                var now = DateTime.UtcNow;
                var search = new SavedSearchRecord
                {
                    Id = state.NewId(),
                    Name = body.Name.Trim(),
                    City = body.City,
                    State = body.State,
                    ZipCode = body.ZipCode,
                    Filters = CleanFilters(body.Filters),
                    Created = now,
                    Modified = now,
                };
                user.Searches.Add(search);
                return Json.Ok(SearchJson(search));
            }
        }

        /// <summary>
        /// C22.
        /// </summary>
        static IResult Searches(HttpRequest request)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                return user == null ? Results.Unauthorized() : Json.Ok(user.Searches.Select(SearchJson).ToArray());
            }
        }

        /// <summary>
        /// C24: replaces the search with the body's id.
        /// </summary>
        static async Task<IResult> UpdateSearch(HttpRequest request)
        {
            var body = await Json.ReadAsync<SavedSearchBody>(request).ConfigureAwait(false);
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                var error = ValidateSearch(body);
                if (error != null)
                {
                    return Results.BadRequest(error);
                }

                var search = user.Searches.FirstOrDefault(s => s.Id == body.Id);
                if (search == null)
                {
                    return Results.NotFound();
                }

                search.Name = body.Name.Trim();
                search.City = body.City;
                search.State = body.State;
                search.ZipCode = body.ZipCode;
                search.Filters = CleanFilters(body.Filters);
                search.Modified = DateTime.UtcNow;
                return Json.Ok(SearchJson(search));
            }
        }

        /// <summary>
        /// C23: empty 200 = deleted.
        /// </summary>
        static IResult DeleteSearch(HttpRequest request, int searchId)
        {
            var state = CustomerApiServer.State;
            lock (state.Gate)
            {
                var user = state.UserFromRequest(request);
                if (user == null)
                {
                    return Results.Unauthorized();
                }

                return user.Searches.RemoveAll(s => s.Id == searchId) > 0 ? Results.Ok() : Results.NotFound();
            }
        }
    }
}

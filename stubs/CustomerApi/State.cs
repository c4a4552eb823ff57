// Stand-in backend: the in-memory state (users, tokens, codes, saved homes, tags, searches, offer
// requests, blobs, showings, forms) and its reset to the seed data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace CustomerApi
{
    internal sealed class UserRecord
    {
        public string Id;
        public string Email;
        public string Password;
        public string FirstName;
        public string LastName;
        public string PhoneNumber;
        public bool EmailConfirmed;
        public bool PhoneNumberConfirmed;
        public bool Agent;
        public string AgentId;
        public bool DriversLicenseConfirmed;
        public bool DeletionRequested;
        public string ResetCode;
        public string EmailCode;
        public string PhoneCode;
        public readonly HashSet<int> PhotoTypesReceived = new HashSet<int>();
        public readonly List<SavedHomeRecord> SavedHomes = new List<SavedHomeRecord>();
        public readonly List<TagRecord> Tags = new List<TagRecord>();
        public readonly List<SavedSearchRecord> Searches = new List<SavedSearchRecord>();

        /// <summary>
        /// Licence confirmed by the seed, or by the three identity photos (front, back, selfie).
        /// </summary>
        public bool IdentityConfirmed => DriversLicenseConfirmed || PhotoTypesReceived.Count == 3;
    }

    internal sealed class SavedHomeRecord
    {
        public int Id;
        public string ListingId;
        public int? Rating;
        public List<string> Tags = new List<string>();
        public DateTime Created;
        public DateTime Modified;
    }

    internal sealed class TagRecord
    {
        public int Id;
        public bool IsDefault;
        public string Name;
        public DateTime Created;
        public DateTime Modified;
    }

    internal sealed class SavedSearchRecord
    {
        public int Id;
        public string Name;
        public string City;
        public string State;
        public string ZipCode;
        public JsonNode Filters;
        public DateTime Created;
        public DateTime Modified;
    }

    internal sealed class OfferImageRecord
    {
        public int Id;
        public string BlobName;
    }

    internal sealed class OfferRequestRecord
    {
        public string Key;
        public string UserId;
        public string Status;
        public string CurrentStep;
        public string FriendlyStatus;
        public bool Expired;
        public bool IsLost;
        public bool Accepted;
        public bool InProgress;
        public string Price;
        public string Market;
        public DateTime Created;
        public DateTime Expiration;
        public JsonObject Property;
        public JsonObject PropertySpec;
        public JsonObject HomeOwnerConsultant;
        public JsonObject HomeMarketingConsultant;
        public string ImageUploadStatus;
        public int UploadStatusId;
        public string UploadComments;
        public string UploadType;
        public readonly List<OfferImageRecord> Images = new List<OfferImageRecord>();
        public readonly List<(string Name, DateTime Date)> Events = new List<(string, DateTime)>();
    }

    internal sealed class BlobRecord
    {
        public byte[] Bytes;
        public string ContentType;
        public Dictionary<string, string> Metadata;
        public string ETag;
        public DateTime Modified;
    }

    internal sealed class ShowingRecord
    {
        public string Key;
        public string UserId;
        public string ListingId;
        public string Status;
        public bool DoorLocked = true;
        public DateTime Created;
        public JsonNode Feedback;
    }

    /// <summary>
    /// A listing with the values derived from the seed at reset time (dates relative to now,
    /// slug, market, tour id).
    /// </summary>
    internal sealed class ListingRecord
    {
        public ListingSeed Seed;
        public string Id;
        public string Slug;
        public string Market;
        public string County;
        public DateTime ListingDate;
        public DateTime? OpenHouseStart;
        public DateTime? OpenHouseEnd;
        public Guid? TourGuid;

        public bool OnMarket => ListingRoutes.IsOnMarketStatus(Seed.Status);
    }

    internal sealed class TokenRecord
    {
        public string UserId;
        public DateTime ExpiresUtc;
    }

    internal sealed class ApiState
    {
        public readonly object Gate = new object();
        public readonly SeedData Seeds;
        public readonly DateTime StartedUtc = DateTime.UtcNow;
        public readonly List<UserRecord> Users = new List<UserRecord>();
        public readonly List<ListingRecord> Listings = new List<ListingRecord>();
        public readonly Dictionary<string, ListingRecord> ListingsById = new Dictionary<string, ListingRecord>(StringComparer.OrdinalIgnoreCase);
        public readonly List<OfferRequestRecord> OfferRequests = new List<OfferRequestRecord>();
        public readonly Dictionary<string, BlobRecord> Blobs = new Dictionary<string, BlobRecord>(StringComparer.Ordinal);
        public readonly Dictionary<string, TokenRecord> AccessTokens = new Dictionary<string, TokenRecord>(StringComparer.Ordinal);
        public readonly Dictionary<string, string> RefreshTokens = new Dictionary<string, string>(StringComparer.Ordinal);
        public readonly Dictionary<string, ShowingRecord> Showings = new Dictionary<string, ShowingRecord>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, JsonNode> FeedbackByKey = new Dictionary<string, JsonNode>(StringComparer.OrdinalIgnoreCase);
        public readonly List<JsonObject> Forms = new List<JsonObject>();
        public readonly List<JsonNode> ContactRequests = new List<JsonNode>();
        public readonly List<string> Outbox = new List<string>();
        public readonly byte[] SigningKey = RandomNumberGenerator.GetBytes(32);
        public int NextId = 1;

        public ApiState(SeedData seeds)
        {
            Seeds = seeds;
            foreach (var seed in seeds.Listings)
            {
                var city = seeds.Cities.FirstOrDefault(c => c.Name == seed.City && c.State == seed.State);
                var record = new ListingRecord
                {
                    Seed = seed,
                    Id = seed.Id.ToLowerInvariant(),
                    Slug = Slugify($"{seed.StreetAddress} {seed.City} {seed.State} {seed.ZipCode}"),
                    Market = city?.Market,
                    County = city?.County,
                    ListingDate = StartedUtc.Date.AddDays(-seed.DaysOnMarket).AddHours(15),
                    TourGuid = seed.InstantAccess ? StableGuid("tour:" + seed.Id) : (Guid?)null,
                };
                if (seed.OpenHouseInDays != null)
                {
                    // Open houses start at 19:00 UTC (noon in Phoenix) for two hours.
                    record.OpenHouseStart = StartedUtc.Date.AddDays(seed.OpenHouseInDays.Value).AddHours(19);
                    record.OpenHouseEnd = record.OpenHouseStart.Value.AddHours(2);
                }

                Listings.Add(record);
                ListingsById[record.Id] = record;
            }

            foreach (var seed in seeds.Users)
            {
                var user = new UserRecord
                {
                    Id = seed.Id,
                    Email = seed.Email,
                    Password = seed.Password,
                    FirstName = seed.FirstName,
                    LastName = seed.LastName,
                    PhoneNumber = seed.PhoneNumber,
                    EmailConfirmed = seed.EmailConfirmed,
                    PhoneNumberConfirmed = seed.PhoneNumberConfirmed,
                    Agent = seed.Agent,
                    AgentId = seed.AgentId,
                    DriversLicenseConfirmed = seed.DriversLicenseConfirmed,
                };
                AddDefaultTags(user);
                Users.Add(user);
                foreach (var request in seed.OfferRequests ?? new List<OfferRequestSeed>())
                {
                    AddSeedRequest(user, request);
                }
            }
        }

        public int NewId() => NextId++;

        public void AddDefaultTags(UserRecord user)
        {
            foreach (var name in Seeds.Settings.DefaultTags)
            {
                user.Tags.Add(new TagRecord { Id = NewId(), IsDefault = true, Name = name, Created = StartedUtc, Modified = StartedUtc });
            }
        }

        void AddSeedRequest(UserRecord user, OfferRequestSeed seed)
        {
            var created = StartedUtc.AddDays(-seed.CreatedDaysAgo);
            var request = new OfferRequestRecord
            {
                Key = seed.Key,
                UserId = user.Id,
                Status = seed.Status,
                CurrentStep = seed.CurrentStep,
                FriendlyStatus = seed.FriendlyStatus,
                Expired = seed.Expired,
                IsLost = seed.IsLost,
                Accepted = seed.Accepted,
                InProgress = seed.InProgress,
                Price = seed.Price,
                Market = seed.Market,
                Created = created,
                Expiration = StartedUtc.AddDays(seed.ExpiresInDays),
                Property = seed.Property,
                PropertySpec = seed.PropertySpec,
                HomeOwnerConsultant = seed.HomeOwnerConsultant,
                HomeMarketingConsultant = seed.HomeMarketingConsultant,
                ImageUploadStatus = seed.Images?.Count > 0 ? "InProgress" : "Pending",
                UploadStatusId = NewId(),
            };
            request.Events.Add(("Request submitted", created));
            if (seed.CurrentStep == "OfferSent")
            {
                request.Events.Add(("Offer sent", created.AddDays(2)));
            }

            if (seed.Expired)
            {
                request.Events.Add(("Offer expired", request.Expiration));
            }

            // Each seeded picture is a generated image stored as a blob, named like the app's
            // uploads: <key>/<uuid>/<category>____<unix seconds>.png
            var unix = new DateTimeOffset(created).ToUnixTimeSeconds();
            foreach (var category in seed.Images ?? new List<string>())
            {
                var blobName = $"{seed.Key}/{StableGuid(seed.Key + category)}/{category}_____{unix}.png";
                var bytes = PngPicture.Create(blobName);
                Blobs[blobName] = new BlobRecord
                {
                    Bytes = bytes,
                    ContentType = "image/png",
                    Metadata = new Dictionary<string, string>(),
                    ETag = ETagFor(bytes),
                    Modified = created,
                };
                request.Images.Add(new OfferImageRecord { Id = NewId(), BlobName = blobName });
            }

            OfferRequests.Add(request);
        }

        public UserRecord FindUserByEmail(string email) =>
            string.IsNullOrWhiteSpace(email) ? null : Users.FirstOrDefault(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

        public UserRecord FindUserById(string id) => Users.FirstOrDefault(u => u.Id == id);

        /// <summary>
        /// The user of a valid, unexpired "Authorization: Bearer &lt;token&gt;", else null.
        /// </summary>
        public UserRecord UserFromRequest(HttpRequest request)
        {
            var header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var token = header.Substring(7).Trim();
            if (!AccessTokens.TryGetValue(token, out var record) || record.ExpiresUtc <= DateTime.UtcNow)
            {
                return null;
            }

            var user = FindUserById(record.UserId);
            return user == null || user.DeletionRequested ? null : user;
        }

        /// <summary>
        /// A new access token (lifetime from CUSTOMERAPI_TOKEN_LIFETIME_SECONDS, default 3600) and
        /// a new refresh token for the user.
        /// </summary>
        public (string Access, string Refresh, int ExpiresIn) IssueTokens(UserRecord user)
        {
            var lifetime = 3600;
            var configured = Environment.GetEnvironmentVariable("CUSTOMERAPI_TOKEN_LIFETIME_SECONDS");
            if (int.TryParse(configured, NumberStyles.Integer, CultureInfo.InvariantCulture, out var seconds) && seconds > 0)
            {
                lifetime = seconds;
            }

            var access = RandomCode(32);
            var refresh = RandomCode(32);
            AccessTokens[access] = new TokenRecord { UserId = user.Id, ExpiresUtc = DateTime.UtcNow.AddSeconds(lifetime) };
            RefreshTokens[refresh] = user.Id;
            return (access, refresh, lifetime);
        }

        public void RevokeTokens(UserRecord user)
        {
            foreach (var key in AccessTokens.Where(t => t.Value.UserId == user.Id).Select(t => t.Key).ToList())
            {
                AccessTokens.Remove(key);
            }

            foreach (var key in RefreshTokens.Where(t => t.Value == user.Id).Select(t => t.Key).ToList())
            {
                RefreshTokens.Remove(key);
            }
        }

        /// <summary>
        /// "Sends" a mail or text: kept in the outbox and printed, e.g. "[mail] to a@b.c: ...".
        /// </summary>
        public void Send(string kind, string to, string text)
        {
            var line = $"[{kind}] to {to}: {text}";
            Outbox.Add(line);
            CustomerApiServer.Print(line);
        }

        public string Sign(string text)
        {
            using var hmac = new HMACSHA256(SigningKey);
            return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        public static string RandomCode(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

        public static string RandomDigits(int count)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < count; i++)
            {
                builder.Append((char)('0' + RandomNumberGenerator.GetInt32(10)));
            }

            return builder.ToString();
        }

        public static Guid StableGuid(string text) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        public static string ETagFor(byte[] bytes) => "\"0x" + Convert.ToHexString(SHA256.HashData(bytes), 0, 8) + "\"";

        public static string Slugify(string text)
        {
            var builder = new StringBuilder();
            foreach (var c in text.ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(c))
                {
                    builder.Append(c);
                }
                else if (builder.Length > 0 && builder[builder.Length - 1] != '-')
                {
                    builder.Append('-');
                }
            }

            return builder.ToString().Trim('-');
        }

        /// <summary>
        /// Scheme, host and port of the request, e.g. http://127.0.0.1:5080, for absolute URLs.
        /// </summary>
        public static string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}{request.PathBase}";
    }
}

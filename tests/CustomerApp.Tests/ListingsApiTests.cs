/*
 * Tests the Refit listings client against a recording HttpMessageHandler that keeps the last
 * request and its body and replies with canned JSON, so no network is used. CreateApi builds the
 * client with the app's serializer settings: camel-case names and the DispositionIdConverter,
 * which writes and reads ids such as op-1 as text. Tests then check the captured method, path and
 * JSON body, or read the canned reply back into models. The last test checks
 * Listing.ToListingSummary on its own.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CustomerApp.Common.Api;
using CustomerApp.Common.Converters;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Enums;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Refit;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// What the listings client sends and reads, with the app's JSON settings (camel case, ids as
    /// text), and how a listing becomes the summary the cards show.
    /// </summary>
    public class ListingsApiTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own handler and
        /// captured request.
        /// </summary>
        private readonly RecordingHandler _handler = new RecordingHandler();

        private IListingsApi CreateApi()
        {
            var settings = new RefitSettings
            {
                ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Converters = { new DispositionIdConverter() }
                })
            };
            // The base address has no trailing slash, yet the asserted paths show that requests
            // land under /api/listings/v1/.
            var client = new HttpClient(_handler) { BaseAddress = new Uri("http://localhost/api/listings/v1") };
            return RestService.For<IListingsApi>(client, settings);
        }

        [Fact]
        public async Task GetListings_PostsTheFiltersAndSortToTheBaseAddress()
        {
            var request = new ListingsSearchRequest
            {
                Filters = new ListingsFilters
                {
                    Boundary = new Boundary { NorthEast = new Coordinate(33.5, -111.9), SouthWest = new Coordinate(33.3, -112.1) },
                    MinimumBedrooms = 3
                },
                Top = 500,
                Skip = 0,
                SortByCriteria = new ListingsSearchSortByCriteria { SortBy = SortBy.Distance, Coordinate = new Coordinate(33.4, -112.0) }
            };

            await CreateApi().GetListings(request);

            var body = JObject.Parse(_handler.Body);
            Assert.Equal(HttpMethod.Post, _handler.Request.Method);
            // The trailing slash shows the search is posted to the base address itself, with no
            // extra segment.
            Assert.Equal("/api/listings/v1/", _handler.Request.RequestUri.AbsolutePath);
            Assert.Equal(33.5, (double)body["filters"]["boundary"]["northEast"]["latitude"]);
            Assert.Equal(3, (int)body["filters"]["minimumBedrooms"]);
            // This flag is not set in the request but is sent as true, so the filters include this
            // type by default.
            Assert.True((bool)body["filters"]["includeMulitFamilyHomes"]);
            // The int cast only works because the sort criterion is serialized as a number, not as
            // a name.
            Assert.Equal((int)SortBy.Nearby, (int)body["sortByCriteria"]["sortBy"]);
            Assert.Equal(-112.0, (double)body["sortByCriteria"]["coordinate"]["longitude"]);
        }

        [Fact]
        public async Task GetListings_ReadsTheSummariesAndTheTotal()
        {
            // The converter reads op-123 into an id with the Lanvilio source and 123 as its Id
            // part, while totalDispositions gives the count of all matches.
            _handler.Reply = "{\"dispositions\":[{\"id\":\"op-123\",\"source\":1,\"price\":350000,\"coordinate\":{\"latitude\":33.4,\"longitude\":-112.0}}],\"totalDispositions\":900}";

            var response = await CreateApi().GetListings(new ListingsSearchRequest());

            var summary = response.Dispositions.Single();
            Assert.Equal(900, response.TotalDispositions);
            Assert.Equal(new DispositionId(DispositionSource.Lanvilio, "123"), summary.Id);
            Assert.Equal(-112.0, summary.Coordinate.Longitude);
        }

        [Fact]
        public async Task GetListingsByIds_SendsTheIdsAsText()
        {
            await CreateApi().GetListingsByIds(new ListingsByIdsRequest { Ids = new[] { DispositionId.Parse("op-1") } });

            Assert.Equal("/api/listings/v1/getListingsByIds", _handler.Request.RequestUri.AbsolutePath);
            // An exact body: pageSize 20 and pageNumber 1 come from the request's defaults, and
            // the id is written as the string op-1.
            Assert.Equal("{\"pageSize\":20,\"pageNumber\":1,\"ids\":[\"op-1\"]}", _handler.Body);
        }

        [Fact]
        public void ToListingSummary_TakesTheSourceFromTheIdAndZeroForMissingNumbers()
        {
            var listing = new Listing { Id = "op-42", StreetAddress = "1 Main St", Status = "active", CurrentListPrice = 350000m };

            // The source comes from the op- prefix of the id, the decimal list price becomes the
            // summary price, and Beds is 0 because it was never set.
            var summary = listing.ToListingSummary();

            Assert.Equal(DispositionSource.Lanvilio, summary.Source);
            Assert.Equal("42", summary.Id.Id);
            Assert.Equal("1 Main St", summary.Address);
            Assert.Equal(350000, summary.Price);
            Assert.Equal(0, summary.Beds);
        }

        /// <summary>
        /// Stands in for the network: it records what the client sent and answers with Reply.
        /// </summary>
        private class RecordingHandler : HttpMessageHandler
        {
            public string Reply { get; set; } = "{\"dispositions\":[],\"totalDispositions\":0}";

            public HttpRequestMessage Request { get; private set; }

            public string Body { get; private set; }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Request = request;
                // The body is read as text during the send so tests can parse what was serialized;
                // a request without content leaves Body null.
                Body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
                // Every call gets status 200 with the current Reply as UTF-8 JSON.
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Reply, Encoding.UTF8, "application/json") };
            }
        }
    }
}

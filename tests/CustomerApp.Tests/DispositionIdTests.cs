/*
 * Fixes how a DispositionId is parsed from text and written back. Also checks that
 * DispositionIdConverter carries ids inside a request as plain JSON strings and reads them back
 * unchanged.
 */
using CustomerApp.Common.Converters;
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;
using CustomerApp.Common.Models.Requests;
using Newtonsoft.Json;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// Listing ids travel as "op-123": routes, saved homes and search results all rest on it.
    /// </summary>
    public class DispositionIdTests
    {
        [Fact]
        public void Parse_ReadsThePrefixInAnyCaseAndSplitsAtTheFirstDash()
        {
            // The upper-case prefix still maps to Lanvilio. Only the first dash splits, so
            // "OP-12-3" keeps "12-3" as its id, dash included.
            var id = DispositionId.Parse("OP-12-3");

            Assert.Equal(DispositionSource.Lanvilio, id.Source);
            Assert.Equal("12-3", id.Id);
        }

        [Fact]
        public void Parse_UnknownPrefix_GivesEmpty()
        {
            // An unknown prefix does not throw: Parse returns the Empty value, which compares
            // equal to DispositionId.Empty.
            Assert.Equal(DispositionId.Empty, DispositionId.Parse("xx-5"));
        }

        [Fact]
        public void ToString_WritesTheLowerCasePrefix()
        {
            // Writing uses the lower-case prefix whatever the source enum's name, so Syberix with
            // id "7" becomes "oc-7".
            Assert.Equal("oc-7", new DispositionId(DispositionSource.Syberix, "7").ToString());
        }

        [Fact]
        public void Converter_WritesAndReadsIdsAsText()
        {
            var settings = new JsonSerializerSettings { Converters = { new DispositionIdConverter() } };
            var request = new ListingsByIdsRequest { Ids = new[] { DispositionId.Parse("op-1"), DispositionId.Parse("oc-2") } };

            // The settings carry the converter, so ids are written through it rather than as
            // objects with Source and Id fields.
            var json = JsonConvert.SerializeObject(request, settings);
            var back = JsonConvert.DeserializeObject<ListingsByIdsRequest>(json, settings);

            // The array must hold bare strings in order. Reading them back gives ids equal to the
            // originals, element by element.
            Assert.Contains("\"Ids\":[\"op-1\",\"oc-2\"]", json);
            Assert.Equal(request.Ids, back.Ids);
        }
    }
}

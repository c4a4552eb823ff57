/*
 * Wraps Google Places and Geocoding lookups. It fetches place details, autocomplete predictions, a
 * reverse geocode to a city, state and zip, and a boundary for a city and state. Every call takes
 * the API key as a parameter. The Create methods return the request URI as a string, and
 * PlaceTypeValue maps a PlaceType to its string.
 */
using System.Threading.Tasks;
using CustomerApp.Common.Models;
using CustomerApp.Common.Places;

namespace CustomerApp.Common.Interfaces
{
    public interface IPlaces
    {
        Task<Place> GetPlace(string placeID, string apiKey, PlacesFieldList fields = null);

        string CreateDetailsRequestUri(string place_id, string apiKey, PlacesFieldList fields);

        Task<SaveSearchCityStateZip> GetGeocode(string latitude, string longitude, string apiKey);

        Task<AutoCompleteResult> GetPlaces(string newTextValue, string apiKey, LocationBias bias, Components components, PlaceType type, GoogleAPILanguage language);

        string CreatePredictionsUri(string newTextValue, string apiKey, LocationBias bias, Components components,
            PlaceType type, GoogleAPILanguage language);

        string PlaceTypeValue(PlaceType type);

        Task<Boundary> GetBoundaryFromCityStateAsync(string city, string state, string apiKey);
    }
}

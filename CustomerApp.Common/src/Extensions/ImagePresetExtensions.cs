/*
 * Converts an image preset into the query string of an image request; Map yields "?preset=map" and
 * None yields an empty query string.
 */
using System.Collections.Generic;
using CustomerApp.Common.Models;
using Microsoft.AspNetCore.Http;

namespace CustomerApp.Common.Extensions
{
    public static class ImagePresetExtensions
    {
        public static string ToPresetValue(this ImagePreset preset)
        {
            if (preset == ImagePreset.Map)
                return "map";

            return null;
        }

        public static QueryString ToQueryString(this ImagePreset preset)
        {
            var queryStringParams = new Dictionary<string, string>();

            // None adds no parameter, so QueryString.Create returns an empty query string.
            if (preset != ImagePreset.None)
                queryStringParams.Add("preset", preset.ToPresetValue());

            return QueryString.Create(queryStringParams);
        }
    }
}

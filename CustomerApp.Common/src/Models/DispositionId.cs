/*
 * Identifies a disposition by a source and an id string, and converts it to and from text shaped
 * like "op-12". Parsing maps a two-letter prefix to a source through SourcesDictionary and falls
 * back to Empty for anything it does not recognize. ToString looks the prefix up in the same
 * dictionary in reverse. Equality compares both Source and Id, and the object overload also
 * accepts a string by parsing it first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Models
{
    public struct DispositionId : IEquatable<DispositionId>
    {
        /// <summary>
        /// Empty has source Unknown, which ToString renders as an empty string.
        /// </summary>
        public static readonly DispositionId Empty = new DispositionId(DispositionSource.Unknown, string.Empty);

        public static readonly IReadOnlyDictionary<string, DispositionSource> SourcesDictionary = new Dictionary<string, DispositionSource>
        {
            { "OP", DispositionSource.Lanvilio },
            { "OC", DispositionSource.Syberix },
        }.ToReadonlyDictionary();

        public DispositionId(DispositionSource source, string id)
        {
            Source = source;
            // Null ids become empty strings, but default(DispositionId) still holds a null Id,
            // which GetHashCode allows for.
            Id = id ?? string.Empty;
        }

        public DispositionSource Source { get; }

        public string Id { get; }

        public static bool operator ==(DispositionId left, DispositionId right) => left.Equals(right);

        public static bool operator !=(DispositionId left, DispositionId right) => !(left == right);

        public static DispositionId Parse(string source, string id)
        {
            // The prefix is upper-cased with the invariant culture, so "op" and "Op" both match
            // "OP"; a null source becomes empty and falls through to Empty.
            var sourceKey = source?.ToUpper(CultureInfo.InvariantCulture) ?? string.Empty;
            if (SourcesDictionary.TryGetValue(sourceKey, out var sourceValue))
            {
                return new DispositionId(sourceValue, id);
            }

            return Empty;
        }

        public static DispositionId Parse(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Splitting stops at the first hyphen, so "OC-7-B" gives source "OC" and id "7-B";
                // text with no hyphen returns Empty.
                var splits = value.Split(new[] { '-' }, 2);
                if (splits.Length == 2)
                {
                    return Parse(splits[0], splits[1]);
                }
            }

            return Empty;
        }

        public bool Equals(DispositionId other)
        {
            return string.Equals(other.Id, Id, StringComparison.CurrentCulture) && Source == other.Source;
        }

        public override bool Equals(object obj)
        {
            if (obj is DispositionId)
            {
                return Equals((DispositionId)obj);
            }

            // A string argument is parsed first, so comparing with "op-12" can return true; any
            // other type gives false.
            return obj is string && Equals(Parse(obj as string));
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (13 * Id hash) ^ Source hash.
            return 13 * (Id?.GetHashCode() ?? 0) ^ Source.GetHashCode();
        }

        public override string ToString()
        {
            var source = Source;
            if (source == DispositionSource.Unknown)
            {
                return string.Empty;
            }

            // Writes the prefix in lower case, e.g. source Lanvilio with id "12" gives "op-12", and
            // Parse reads it back.
            var sourceLabel = SourcesDictionary.First(kv => kv.Value == source).Key.ToLower(CultureInfo.InvariantCulture);
            return sourceLabel + "-" + Id;
        }
    }
}

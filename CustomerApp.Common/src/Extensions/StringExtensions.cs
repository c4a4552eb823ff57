/*
 * String helpers for log chunking, null-tolerant casing and title-case humanizing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Humanizer;

namespace CustomerApp.Common.Extensions
{
    public static class StringExtensions
    {
        public static string[] GetValuesFromLongStringForLogging(this string value, int keyLength = 0)
        {
            const int maxMessageLength = 125;

            var stringCollection = new List<string>();

            // Example: with no key the chunk is 124 characters. A key of 124 or more characters
            // would make the chunk zero or negative, so it is clamped to 1.
            var chunkLength = Math.Max(1, maxMessageLength - (keyLength + 1)); // The +1 is for the colon that is automatically created.

            // A null value skips the loop, and the result is one null element. An empty value
            // gives one empty string, and the last element holds the remainder.
            while (value?.Length > chunkLength)
            {
                var temp = value.Substring(0, chunkLength);
                stringCollection.Add(temp);
                value = value.Substring(chunkLength);
            }

            stringCollection.Add(value);

            return stringCollection.ToArray();
        }

        public static string NullSafeToLower(this string s)
        {
            // ToLower uses the current culture; null and empty both give an empty string.
            return s.IsNullOrEmpty() ? string.Empty : s.ToLower();
        }

        public static string ToUpperFirstLetter(this string source)
        {
            if (source.IsNullOrEmpty()) return string.Empty;
            // Convert to CharArray
            var letters = source.ToCharArray();
            // upper case the first char
            letters[0] = char.ToUpper(letters[0]);
            // return the array made of the new char array
            return new string(letters);
        }

        public static string HumanizeString(this string source)
        {
            // Humanizer splits casing and underscores into words, then applies title case, e.g.
            // "PascalCaseInput" becomes "Pascal Case Input".
            return source.Humanize(LetterCasing.Title);
        }
    }
}

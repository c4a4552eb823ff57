/*
 * Wraps dictionaries as read-only views and rewrites string property sets for logging, splitting
 * any value longer than the chunk size from GetValuesFromLongStringForLogging into several
 * numbered entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CustomerApp.Common.Extensions
{
    public static class DictionaryExtensions
    {
        public static IReadOnlyDictionary<TKey, TValue> ToReadonlyDictionary<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary)
        {
            // A null input gives null rather than an empty view; otherwise ReadOnlyDictionary
            // wraps the source, so later changes to it show through.
            return dictionary == null ? null : new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }

        public static IDictionary<string, string> CheckForTruncatedMessages(this IDictionary<string, string> properties)
        {
            if (properties == null)
            {
                return new Dictionary<string, string>();
            }

            var returnValue = new Dictionary<string, string>();

            foreach (var item in properties)
            {
                var key = item.Key;
                var value = item.Value;

                // Passing the key length shrinks each chunk so key, colon and chunk fit together.
                // Example: key "Error" (5) gives 119-character chunks, so a 300-character value
                // becomes Error0, Error1 and Error2 (119, 119, 62). A null value comes back as a
                // single null element and is kept under the plain key.
                var valueArray = value.GetValuesFromLongStringForLogging(key.Length);
                if (valueArray.Length == 1)
                {
                    returnValue.Add(key, value);
                }
                else
                {
                    for (var i = 0; i < valueArray.Length; i++)
                    {
                        // Dictionary.Add throws if a numbered key such as "Error0" already exists
                        // in the output.
                        returnValue.Add(key + i, valueArray[i]);
                    }
                }
            }

            return returnValue;
        }
    }
}

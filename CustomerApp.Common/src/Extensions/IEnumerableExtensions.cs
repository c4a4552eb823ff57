/*
 * Extension helpers for sequences. They treat a null sequence like an empty one, fall back to a
 * backup when a sequence is empty, split a sequence into batches of a fixed size, and change http
 * image URLs to https. Some of them copy the input into an array first, so that the checks and the
 * returned result use the same single enumeration.
 */
using System.Collections.Generic;
using System.Linq;

namespace CustomerApp.Common.Extensions
{
    public static class IEnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            return collection == null || !collection.Any();
        }

        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            return !collection.IsNullOrEmpty();
        }

        public static IEnumerable<T> EnsureNotNull<T>(this IEnumerable<T> collection)
        {
            return collection ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Enumerates the source only once. The backup is returned when the source has no elements.
        /// </summary>
        public static IEnumerable<T> IfNullOrEmptyUseBackup<T>(this IEnumerable<T> nullable, IEnumerable<T> backup)
        {
            // An array is reused as it is, and any other sequence is copied once. A null source
            // stays null, and IsNullOrEmpty treats it as empty.
            var enumerable = nullable as T[] ?? nullable?.ToArray();
            return enumerable.IsNullOrEmpty() ? backup : enumerable;
        }

        public static bool HasAny<TSource>(this IEnumerable<TSource> source)
        {
            return source != null && source.Any();
        }

        public static bool HasAny<TSource>(this IEnumerable<TSource> source, System.Func<TSource, bool> predicate)
        {
            return source != null && source.Any(predicate);
        }

        public static TSource SafeFirstOrDefault<TSource>(this IEnumerable<TSource> source)
        {
            return source.IsNull() ? default : source.FirstOrDefault();
        }

        public static TSource SafeFirstOrDefault<TSource>(this IEnumerable<TSource> source, System.Func<TSource, bool> predicate)
        {
            return source.IsNull() ? default : source.FirstOrDefault(predicate);
        }

        /// <summary>
        /// Lazy. Every group has count items except possibly the last, which holds the rest, so 5
        /// items in groups of 2 give 2, 2 and 1.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> MakeGroupsOf<T>(this IEnumerable<T> source, int count)
        {
            // A new list replaces cur after each yield instead of clearing it, because the caller
            // keeps each yielded list, and clearing it would empty groups already handed out.
            var cur = new List<T>();
            foreach (var item in source)
            {
                cur.Add(item);
                // The check is for equality, so a count of zero or less never fills a group, and
                // every item ends up in the one trailing group.
                if (cur.Count == count)
                {
                    yield return cur;
                    cur = new List<T>();
                }
            }
            if (cur.Count > 0)
                yield return cur;
        }

        public static IEnumerable<string> ToSecureUrl(this IEnumerable<string> images)
        {
            const string insecure = "http://";
            const string secure = "https://";
            // The images argument must not be null here. One copy lets the scan and the rewrite
            // read the same items.
            var enume = images as string[] ?? images.ToArray();
            return enume.HasAny(i => i.IsNotNullOrEmpty() && i.Contains(insecure))
                ? enume.AsEnumerable().Select(i => i.IsNotNullOrEmpty() ? i.Replace(insecure, secure) : i)
                : enume;
        }
    }
}

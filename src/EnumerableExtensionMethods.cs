/*
 * General sequence helpers used as extension methods: emptiness tests, element cloning, distinct
 * by key, adding to a collection, and splitting a list into batches. Clone and DistinctBy are
 * lazy, so their work happens when the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataONTAP.SystemSetup
{
    public static class EnumerableExtensionMethods
    {
        public static bool None<TSource>(this IEnumerable<TSource> source)
        {
            return !source.Any();
        }

        public static bool None<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return !source.Any(predicate);
        }

        public static IEnumerable<T> Clone<T>(this IEnumerable<T> collection) where T : ICloneable
        {
            // Each element's Clone result is cast back to T when enumerated, so an element whose
            // Clone returns another type throws InvalidCastException at that point.
            return collection.Select(item => (T) item.Clone());
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var knownKeys = new HashSet<TKey>();
            // HashSet.Add returns false for a key already seen, so only the first element with
            // each key passes, in source order. For example, keying "ab", "ac" and "b" by their
            // first letter gives "ab" and "b".
            return source.Where(element => knownKeys.Add(keySelector(element)));
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // Items are added one at a time in enumeration order, through the collection's own
            // Add.
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Splits the list in order into lists of batchSize items; the last may be shorter, e.g.
        /// 5 items in batches of 2 give 2, 2 and 1.
        /// </summary>
        public static IList<IList<T>> GetBatches<T>(this IList<T> source, int batchSize)
        {
            var batches = new List<IList<T>>();
            for (int start = 0; start < source.Count; start += batchSize)
            {
                // Each batch is copied into its own list, so later changes to source don't affect
                // the batches already built.
                batches.Add(source.Skip(start).Take(batchSize).ToList());
            }
            return batches;
        }
    }
}

/*
 * Splits a sequence into runs of consecutive elements that share a key, yielding each run lazily
 * as a GroupOfAdjacent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseLibrary.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Unlike GroupBy, equal keys that are not next to each other form separate groups: the
        /// keys A, A, B, A yield the groups A(2), B(1), A(1). Keys are compared with
        /// EqualityComparer&lt;TKey&gt;.Default, and an empty source yields nothing.
        /// </summary>
        public static IEnumerable<IGrouping<TKey, TSource>> GroupAdjacent<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var first = true;
            var lastKey = default(TKey);
            var group = new List<TSource>();
            foreach (var s in source)
            {
                var curKey = keySelector(s);
                if (!first)
                {
                    if (!EqualityComparer<TKey>.Default.Equals(curKey, lastKey))
                    {
                        yield return new GroupOfAdjacent<TKey, TSource>(lastKey, group);
                        // A fresh list is started after each yield, so groups already handed out
                        // do not change.
                        group = new List<TSource> {s};
                        lastKey = curKey;
                    }
                    else
                    {
                        group.Add(s);
                        lastKey = curKey;
                    }
                }
                else
                {
                    group.Add(s);
                    lastKey = curKey;
                    first = false;
                }
            }
            if (!first)
                yield return new GroupOfAdjacent<TKey, TSource>(lastKey, group);
        }
    }
}

/*
 * Implements IGrouping over a key and a caller-supplied list; GroupAdjacent hands out each run
 * this way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BaseLibrary.Extensions
{
    public class GroupOfAdjacent<TKey, TSource> : IGrouping<TKey, TSource>
    {
        #region Properties

        public TKey Key { get; set; }

        private List<TSource> GroupList { get; set; }

        #endregion

        #region Private

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<TSource>)this).GetEnumerator();
        }

        IEnumerator<TSource> IEnumerable<TSource>.GetEnumerator()
        {
            foreach (var o in GroupList)
                yield return o;
        }

        #endregion

        #region Public

        /// <summary>
        /// The list is kept by reference, not copied, so later changes to it show up when the group
        /// is enumerated.
        /// </summary>
        public GroupOfAdjacent(TKey key, List<TSource> source)
        {
            Key = key;
            GroupList = source;
        }

        #endregion
    }
}

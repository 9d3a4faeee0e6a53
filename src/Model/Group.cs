/*
 * Wraps an existing LINQ grouping so that wrappers compare equal, and hash alike, whenever their
 * keys are equal, whatever their elements. Key and both enumerators pass straight through to the
 * wrapped grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FetalDevelopment.Model
{
    public class WeeksGrouping<TKey, TElement> : IGrouping<TKey, TElement>
    {
        readonly IGrouping<TKey, TElement> _internalGrouping;

        public WeeksGrouping(IGrouping<TKey, TElement> internalGrouping)
        {
            this._internalGrouping = internalGrouping;
        }

        public override bool Equals(object obj)
        {
            // The "as" cast yields null for any other type, including a plain IGrouping with the
            // same key, so such comparisons return false.
            WeeksGrouping<TKey, TElement> other = obj as WeeksGrouping<TKey, TElement>;
            if (other != null)
                return this.Key.Equals(other.Key);
            else
                return false;
        }

        public override int GetHashCode()
        {
            // Hashes only the key to match Equals, so a HashSet keeps one of two wrappers keyed 5.
            return this.Key.GetHashCode();
        }

        #region IGrouping<TKey,TElement> Members

        public TKey Key
        {
            get { return _internalGrouping.Key; }
        }

        #endregion

        #region IEnumerable<TElement> Members

        public IEnumerator<TElement> GetEnumerator()
        {
            return _internalGrouping.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internalGrouping.GetEnumerator();
        }

        #endregion
    }
}

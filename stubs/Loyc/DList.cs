// Stand-in for Loyc.Collections IListSource<T> and DList<T> (Loyc.Collections library): a double-ended list on a circular buffer.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Loyc.Collections
{
    /// <summary>A read-only list source.</summary>
    public interface IListSource<T> : IReadOnlyList<T> { }

    /// <summary>List with O(1) adding and removing at both ends.</summary>
    public class DList<T> : IListSource<T>
    {
        private T[] items = new T[4];
        private int start;

        public int Count { get; private set; }

        public T this[int index]
        {
            get { Check(index); return items[(start + index) % items.Length]; }
            set { Check(index); items[(start + index) % items.Length] = value; }
        }

        public T First => this[0];
        public T Last => this[Count - 1];

        /// <summary>
        /// Only the pushes and RemoveAt change this list. Loyc's DList is also a full
        /// IList&lt;T&gt;, with Add, Insert, Clear, PopFirst and PopLast.
        /// </summary>
        public void PushLast(T item)
        {
            Grow();
            items[(start + Count) % items.Length] = item;
            Count++;
        }

        public void PushFirst(T item)
        {
            Grow();
            start = (start + items.Length - 1) % items.Length;
            items[start] = item;
            Count++;
        }

        /// <summary>Removes the item at index, shifting the shorter side of the list.</summary>
        public void RemoveAt(int index)
        {
            Check(index);
            if (index < Count / 2)
            {
                for (int i = index; i > 0; i--) this[i] = this[i - 1];
                items[start] = default(T);
                start = (start + 1) % items.Length;
            }
            else
            {
                for (int i = index; i < Count - 1; i++) this[i] = this[i + 1];
                items[(start + Count - 1) % items.Length] = default(T);
            }
            Count--;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void Check(int index)
        {
            if ((uint)index >= (uint)Count) throw new ArgumentOutOfRangeException(nameof(index));
        }

        private void Grow()
        {
            if (Count < items.Length) return;
            var bigger = new T[items.Length * 2];
            for (int i = 0; i < Count; i++) bigger[i] = this[i];
            items = bigger;
            start = 0;
        }
    }
}

using System.Collections.Generic;

namespace MelraZo.DataArcadeSDK.Internal
{
    /// <summary>
    /// Keeps up to a fixed number of items for reuse.
    /// </summary>
    internal class Pool<T> where T : class
    {
        private readonly int m_capacity;
        private readonly Stack<T> m_items = new Stack<T>();

        public Pool(int capacity)
        {
            m_capacity = capacity;
        }

        /// <summary>
        /// Take a pooled item, or null when there is none.
        /// </summary>
        public T Take()
        {
            return m_items.Count > 0 ? m_items.Pop() : null;
        }

        /// <summary>
        /// Keep an item for reuse; null, and items past the capacity, are dropped.
        /// </summary>
        public void Return(T item)
        {
            if (item != null && m_items.Count < m_capacity)
                m_items.Push(item);
        }
    }
}

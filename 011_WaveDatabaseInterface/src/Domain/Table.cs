using System.Collections.Generic;

namespace WaveDatabase.Domain
{
    /// <summary>
    /// Items looked up by key and enumerated in the order they were added; an unknown key throws
    /// KeyNotFoundException.
    /// </summary>
    public class Table<T>
    {
        private readonly Dictionary<string, T> items = new Dictionary<string, T>();
        private readonly List<T> order = new List<T>();

        public void Add(string key, T item)
        {
            items.Add(key, item);
            order.Add(item);
        }

        public T Get(string key)
        {
            return items[key];
        }

        public IEnumerable<T> Enumerate()
        {
            return order;
        }
    }
}

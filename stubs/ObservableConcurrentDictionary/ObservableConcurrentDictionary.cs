// Stand-in for the outside System.Collections.Concurrent.ObservableConcurrentDictionary that the
// app uses and no registry serves, written from the app's calls: a concurrent dictionary that
// tells bindings when it changes (CollectionChanged, and PropertyChanged for Count, Keys and
// Values, so a binding to Values reads the new contents).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace System.Collections.Concurrent
{
    public class ObservableConcurrentDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        readonly ConcurrentDictionary<TKey, TValue> dictionary;

        public ObservableConcurrentDictionary()
        {
            dictionary = new ConcurrentDictionary<TKey, TValue>();
        }

        public ObservableConcurrentDictionary(IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            dictionary = new ConcurrentDictionary<TKey, TValue>(collection);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue this[TKey key]
        {
            get => dictionary[key];
            set
            {
                dictionary[key] = value;
                Changed();
            }
        }

        public int Count => dictionary.Count;

        public ICollection<TKey> Keys => dictionary.Keys;

        public ICollection<TValue> Values => dictionary.Values;

        public bool ContainsKey(TKey key) => dictionary.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => dictionary.TryGetValue(key, out value);

        public void Add(TKey key, TValue value)
        {
            if (!dictionary.TryAdd(key, value))
                throw new ArgumentException("An item with the same key has already been added.", nameof(key));
            Changed();
        }

        public bool Remove(TKey key)
        {
            if (!dictionary.TryRemove(key, out _)) return false;
            Changed();
            return true;
        }

        public void Clear()
        {
            dictionary.Clear();
            Changed();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        void Changed()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Keys)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Values)));
        }
    }
}

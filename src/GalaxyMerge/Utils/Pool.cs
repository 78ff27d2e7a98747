using System;
using System.Collections.Generic;

namespace GalaxyMerge.Utils
{
    public interface IPoolable
    {
        bool IsBeingUsed();
        void PickFromPool();
        void Init();
        void Reset();
    }

    public class Pool<T> where T : IPoolable
    {
        private readonly Func<T> _factory;
        private readonly List<T> _items;

        public Pool(Func<T> factory, int capacity)
        {
            _factory = factory;
            _items = new List<T>(capacity);
        }

        // Hands out the first unused item; a new one is created (and initialised once) only when
        // every item is in use.
        public T Pick()
        {
            foreach (var item in _items)
            {
                if (!item.IsBeingUsed())
                {
                    item.PickFromPool();
                    return item;
                }
            }

            // Handed out before Init, so Init sees an active object and its children.
            var created = _factory();
            _items.Add(created);
            created.PickFromPool();
            created.Init();
            return created;
        }

        public void Reset()
        {
            foreach (var item in _items)
            {
                item.Reset();
            }
        }
    }
}

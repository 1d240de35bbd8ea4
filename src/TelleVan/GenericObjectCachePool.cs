/*
 * Groups GenericObjectCache instances by key. The first Add for a key creates a cache for it, and
 * Fetch and Clear are routed to the matching cache. Each key's objects are reused independently,
 * so fetching under one key never returns an object that was added under another. Clearing calls
 * each cache's Clear, which applies the shared static destroyFunc of GenericObjectCache<T>, and
 * then forgets the caches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TelleVan
{
    /// <summary>
    /// A wrapper around GenericObjectCache that provides access to multiple caches.
    /// </summary>
    public class GenericObjectCachePool<K, T> where T : ICachable
    {
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region GenericObjectCachePool
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        public GenericObjectCachePool(string poolName = null)
        {
            _poolName = poolName;

            if (string.IsNullOrEmpty(_poolName))
            {
                // Concatenation turns typeof(T) into its full type name, so for a type Foo in
                // namespace TelleVan the default name becomes "_TelleVan.FooCache".
                _poolName = ("_" + typeof(T) + "Cache");
            }
        }

        /// <summary>
        /// Fetch an object from the pool.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <remarks>If the requested key is not found, a "null" object is returned.</remarks>
        public T Fetch(K key)
        {
            GenericObjectCache<T> cache;
            if (_cachePool.TryGetValue(key, out cache))
            {
                return cache.Fetch();
            }

            // An unknown key yields the same default(T) that an empty cache yields, so callers
            // can't tell the two cases apart.
            return GenericObjectCache<T>.empty;
        }

        /// <summary>
        /// Add an object to the pool.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="o">The object </param>
        /// <remarks>If the requested key is not found, a new cache is created in the pool.</remarks>
        public void Add(K key, T o)
        {
            GenericObjectCache<T> cache;
            if (!_cachePool.TryGetValue(key, out cache))
            {
                // The key is converted to text by concatenation, so key 3 names its cache
                // "3_Cache".
                cache = new GenericObjectCache<T>(key + "_Cache", false);
                _cachePool.Add(key, cache);
            }

            cache.Add(o);
        }

        public void Clear()
        {
            foreach (var p in _cachePool)
            {
                // Each cache is cleared before the dictionary is emptied, so its destroyFunc pass
                // still reaches the objects it stores.
                p.Value.Clear();
            }

            _cachePool.Clear();
        }

        public void Clear(K key)
        {
            GenericObjectCache<T> cache;
            if (_cachePool.TryGetValue(key, out cache))
            {
                cache.Clear();
                // Removing the key means a later Add under it starts a fresh, empty cache.
                _cachePool.Remove(key);
            }
        }

        #endregion GenericObjectCachePool

        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region Backend
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        private string _poolName;

        private Dictionary<K, GenericObjectCache<T>> _cachePool = new Dictionary<K, GenericObjectCache<T>>();

        #endregion Backend

    }
}

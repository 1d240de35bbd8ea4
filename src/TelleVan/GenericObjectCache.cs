/*
 * Keeps plain ICachable objects for reuse. Add tells an object it is being released and stores it
 * under its hash code, and Fetch hands back the most recently stored object after telling it that
 * it is restored. Clear passes each stored object to destroyFunc, when one is set, and then
 * empties the cache. A dictionary maps each hash code to its object while a parallel key list
 * keeps the insertion order, and both must change together so that every listed key has exactly
 * one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TelleVan
{
    /// <summary>
    /// Simple cache for my.Cachable instances.
    /// </summary>
    public class GenericObjectCache<T> where T : ICachable
    {
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region GenericObjectCache
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Construct a new cache with the specified name.
        /// </summary>
        public GenericObjectCache( string name, bool dontDestroyOnLoad = true )
        {
            _name = name;
        }

        /// <summary>
        /// Get an instance of T from the cache.
        /// </summary>
        /// <returns>The fetched instance, or the default value if the cache is empty.</returns>
        public T Fetch()
        {
            // If the cache is empty, just return a null object.
            if( _cache.Count == 0 )
            {
                // For a reference type T this is null, so callers must check the result before
                // using it.
                return empty;
            }

            // Find a live instance, remove it, then notify it that it is no longer cached.
            int keyIndex = _cacheKeys[ _cacheKeys.Count - 1 ];
            // The last key in the list belongs to the newest stored object, so fetching is last-in
            // first-out: after adding A, then B, then C, three fetches return C, B, A.
            T lValue = _cache[ keyIndex ];
            _cache.Remove( keyIndex );
            _cacheKeys.RemoveAt( _cacheKeys.Count - 1 );
            lValue.OnRestoreFromCache();
            return lValue;
        }

        /// <summary>
        /// Add an instance of T to the cache.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void Add( T obj )
        {
            if( obj == null )
            {
                return;
            }

            // The release callback runs before the duplicate check, so adding an object that is
            // already stored calls the callback again while the cache still holds only one entry
            // for it.
            obj.OnReleaseToCache();

            // Check to see that this entity is not already cached.
            int id = obj.GetHashCode();
            T lCached;
            // When an entry already exists under the same hash code it is left in place, and the
            // new object is not stored.
            if( !_cache.TryGetValue( id, out lCached ) )
            {
                // If it is not in the cache, add it to the cache.
                _cache.Add( id, obj );
                _cacheKeys.Add( id);
            }
        }

        /// <summary>
        /// Pass every cached instance to destroyFunc, if one is set, and empty the cache.
        /// </summary>
        public void Clear()
        {
            // destroyFunc is static, so one callback set for GenericObjectCache<T> applies to
            // every cache of that same T, including the caches inside GenericObjectCachePool.
            if( destroyFunc != null )
            {
                foreach( KeyValuePair<int, T> pair in _cache )
                {
                    destroyFunc( pair.Value );
                }
            }

            // Without destroyFunc, clearing only drops the references and leaves the objects
            // themselves untouched.
            _cache.Clear();
            _cacheKeys.Clear();
        }

        /// <summary>
        /// The name of the cache.
        /// </summary>
        /// <value>The name.</value>
        /// <remarks>Useful for debugging.</remarks>
        public string name { get { return _name; } }

        #endregion // GenericObjectCache

        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region Backend
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        private string _name;
        internal static readonly T empty = default(T);

        public static Action<T> destroyFunc;

        private Dictionary<int, T> _cache = new Dictionary<int, T>();
        private List<int> _cacheKeys = new List<int>();

        #endregion Backend

    }
}

/*
 * Groups ObjectCache instances by key under one shared root. The first Add for a key creates a
 * cache whose own root is nested beneath the pool's root, and later Fetch and Clear calls go to
 * that key's cache. Because the nested caches are built without scene persistence of their own,
 * only the pool root decides whether cached objects survive a scene load. Clearing destroys the
 * cached objects and each cache's root but keeps the pool root itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TelleVan
{
    /// <summary>
    /// A wrapper around ObjectCache that provides access to multiple caches.
    /// </summary>
    public class ObjectCachePool<K, T> where T : MonoBehaviour, ICachable
    {
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region ObjectCachePool
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        public ObjectCachePool(bool dontDestroyRootOnLoad = true, string poolName = null )
        {
            _poolName = poolName;

            if( string.IsNullOrEmpty( _poolName ) )
            {
                // As in the generic pool, a type Enemy in TelleVan gives the default name
                // "_TelleVan.EnemyCache".
                _poolName = ( "_" + typeof( T ) + "Cache" );
            }

            _dontDestroyRootOnLoad = dontDestroyRootOnLoad;
        }

        /// <summary>
        /// Fetch an object from the pool.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <remarks>If the requested key is not found, a null object is returned.</remarks>
        public T Fetch( K key )
        {
            ObjectCache<T> cache;
            if( _cachePool.TryGetValue( key, out cache ) )
            {
                return cache.Fetch();
            }

            // An unknown key returns null exactly as an empty cache does.
            return null;
        }

        /// <summary>
        /// Add an object to the pool.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="o">The object </param>
        /// <remarks>If the requested key is not found, a new cache is created in the pool.</remarks>
        public void Add( K key, T o )
        {
            ObjectCache<T> cache;
            if( !_cachePool.TryGetValue( key, out cache ) )
            {
                // Passing false keeps the cache from persisting its root on its own. Key 3 gives
                // the cache name "3_Cache" and a cache root named "_3_CacheCache".
                cache = new ObjectCache<T>( key + "_Cache", false );
                // Reading both root properties builds either root if it doesn't exist yet; false
                // keeps the nested root's local transform values.
                cache.root.transform.SetParent(root.transform, false);
                _cachePool.Add( key, cache );
            }

            cache.Add( o );
        }

        public void Clear()
        {
            foreach( var p in _cachePool.Values )
            {
                // Passing true also destroys each cache's root, which is a child of the pool root,
                // so the pool root ends up empty but still alive.
                p.Clear( true );
            }

            _cachePool.Clear();
        }

        public void Clear( K key )
        {
            ObjectCache<T> cache;
            if( _cachePool.TryGetValue( key, out cache ) )
            {
                cache.Clear( true );
                // A later Add with this key builds a new cache along with a new nested root.
                _cachePool.Remove( key );
            }
        }

        public GameObject root
        {
            get {
                if( !_cacheRoot )
                {
                    // The root takes the pool name, so by default each pool shows up in the
                    // hierarchy as one object named after its cached type.
                    _cacheRoot = new GameObject( _poolName );
                    _cacheRoot.SetActive( false );

                    if( _dontDestroyRootOnLoad )
                    {
                        // Only the pool root is made persistent; the nested cache roots and their
                        // objects follow it because they are its children.
                        UnityEngine.Object.DontDestroyOnLoad( _cacheRoot );
                    }
                }

                return _cacheRoot;
            }
        }

        #endregion ObjectCachePool

        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region Backend
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        /// <summary>The root object.</summary>
        private GameObject _cacheRoot;

        /// <summary>
        /// Whether to keep the root object alive across scene loads
        /// </summary>
        private bool _dontDestroyRootOnLoad;

        private string _poolName;

        private Dictionary<K, ObjectCache<T>> _cachePool = new Dictionary<K, ObjectCache<T>>();

        #endregion Backend

    }
}

/*
 * Parks MonoBehaviour components that implement ICachable so that their game objects can be
 * reused. Add calls the release callback, deactivates the object, moves it under a hidden root and
 * records it by hash code. Fetch takes the newest live entry, reactivates it, detaches it to the top
 * level of the scene and calls the restore callback. The root is built lazily on first access and
 * can be kept across scene loads. Clear destroys the stored game objects and, optionally, the
 * root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TelleVan
{
    /// <summary>
    /// A simple cache for UnityEngine.MonoBehaviours that implement my.Cachable.
    /// </summary>
    public class ObjectCache<T> where T : MonoBehaviour, ICachable
    {
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region ObjectCache
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Construct a new cache.
        /// </summary>
        public ObjectCache( string name, bool dontDestroyOnLoad = true )
        {
            _name = name;
            // Read only when the root is first built; it decides whether the root, and with it
            // every cached object, survives scene loads.
            _dontDestroyOnLoad = dontDestroyOnLoad;
        }

        /// <summary>
        /// Fetch this instance.
        /// </summary>
        /// <remarks>
        /// Fetching an object from the cache is a simple matter of pop'ing it off the lists and calling some functions.
        /// </remarks>
        /// <returns>The fetched instance, or null if the cache is empty.</returns>
        public T Fetch()
        {
            if( _cache.Count == 0 )
            {
                // An empty cache returns null rather than creating an instance, so creating new
                // objects is left to the caller.
                return null;
            }

            int keyIndex = _cacheKeys[ _cacheKeys.Count - 1 ];
            T lValue = _cache[ keyIndex ];
            _cache.Remove( keyIndex );
            _cacheKeys.RemoveAt( _cacheKeys.Count - 1 );

            // An entry whose object was destroyed while cached (a scene load) is dropped and the
            // next one is tried.
            if( !lValue )
            {
                return Fetch();
            }

            // Activation happens while the object is still a child of the inactive root, so it
            // stays inactive in the hierarchy until the next line moves it out.
            lValue.gameObject.SetActive( true );
            // Passing true keeps the world position, rotation and scale the object had under the
            // root.
            lValue.transform.SetParent( null, true );
            // The restore callback runs last, so its code sees the object already active and
            // detached from the root.
            lValue.OnRestoreFromCache();
            return lValue;
        }

        /// <summary>
        /// Adds a cachable to the cache.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void Add( T obj )
        {
            // Unity's boolean conversion is false both for null and for a destroyed object, so
            // both are ignored.
            if( !obj )
            {
                return;
            }

            // Notify the object that we're about to release it from its duties.
            obj.OnReleaseToCache();

            // Keep the cached object as being a child of the cache root, so that we can track it, 
            // and then disable it so that it sits around (invisible) waiting to be fetched.
            obj.gameObject.SetActive( false );
            // Reading root here builds the root on the first Add. Passing false keeps the local
            // position, rotation and scale values, which from then on are taken relative to the
            // root.
            obj.transform.SetParent(root.transform, false);

            // Check to see that this entity is not already cached.
            int id = obj.GetHashCode();
            T lCached;
            if( !_cache.TryGetValue( id, out lCached ) )
            {
                // If it is not in the cache, add it to the cache.
                _cache.Add( id, obj );
                _cacheKeys.Add( id);
            }
            else if( lCached != obj )
            {
                // An entry whose hash code matches but holds a different object is overwritten;
                // the key list already contains that id, so the number of stored objects stays the
                // same.
                _cache[ id ] = obj;
            }
        }

        /// <summary>
        /// Destroy the cached instances and, if requested, the cache root.
        /// </summary>
        /// <param name="destroyRoot">If set to <c>true</c> destroy root.</param>
        public void Clear( bool destroyRoot = false )
        {
            // Destroy every object that we can find in the instance list.
            foreach( T instance in _cache.Values )
            {
                // Entries whose objects were destroyed elsewhere while cached test false here and
                // are skipped.
                if( instance )
                {
                    // Destroying the game object removes the component along with it, and Unity
                    // carries out the destruction at the end of the current frame rather than
                    // immediately.
                    UnityEngine.Object.Destroy( instance.gameObject );
                }
            }

            _cache.Clear();
            _cacheKeys.Clear();

            // Cached objects are disabled children of the cache root; destroying the root
            // takes everything below it along.
            if( destroyRoot && _cacheRoot )
            {
                UnityEngine.Object.Destroy( _cacheRoot );
                // Clearing the field makes the next access to root build a new root.
                _cacheRoot = null;
            }
        }

        public GameObject root
        {
            get {
                if( !_cacheRoot )
                {
                    // For the name "Bullet" the root is called "_BulletCache".
                    _cacheRoot = new GameObject( "_" + _name + "Cache" );
                    // An inactive root keeps every child inactive in the hierarchy, whatever each
                    // child's own active flag is.
                    _cacheRoot.SetActive( false );

                    if( _dontDestroyOnLoad )
                    {
                        // Children move together with their root, so persisting the root carries
                        // every cached object across scene loads as well.
                        UnityEngine.Object.DontDestroyOnLoad( _cacheRoot );
                    }
                }

                return _cacheRoot;
            }
        }

        /// <summary>
        /// The name of the cache.
        /// </summary>
        /// <value>The name.</value>
        /// <remarks>Useful for debugging.</remarks>
        public string name { get { return _name; } }

        #endregion ObjectCache

        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region Backend
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        /// <summary>The root object.</summary>
        private GameObject _cacheRoot;

        /// <summary>The dont destroy on load.</summary>
        private readonly bool _dontDestroyOnLoad;

        private string _name;

        private Dictionary<int, T> _cache = new Dictionary<int, T>();
        private List<int> _cacheKeys = new List<int>();

        #endregion Backend

    }
}

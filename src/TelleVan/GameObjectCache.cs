/*
 * Parks whole game objects for reuse without requiring any particular component on them. Add
 * broadcasts OnReleaseToCache to the object's components, deactivates the object, moves it under a
 * hidden root that is built lazily, and records it by hash code. Fetch takes the newest live entry,
 * reactivates and detaches it, and then broadcasts OnRestoreFromCache. Being a child of the root
 * also serves as Add's test for whether an object is already cached. Clear destroys the stored
 * objects and, when asked, the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TelleVan
{
    /// <summary>
    /// A simple cache for GameObjects that implement ICachable.
    /// </summary>
    /// <remarks> 
    /// The cache manages game objects by reparenting them to its cache root when it
    /// gets a notification that the object is to be cached; keeping the object in this hierarchy
    /// for easy lookup later.
    /// </remarks>
    public class GameObjectCache
    {
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------
        #region GameObjectCache
        //-------------------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------------------------------------------------------------------------------------

        public GameObjectCache(string name, bool dontDestroyOnLoad = true)
        {
            _name = name;
            _dontDestroyOnLoad = dontDestroyOnLoad;
        }
        
        /// <summary>
        /// Gets the cache root object.
        /// </summary>
        /// <value>The root.</value>
        public GameObject root
        {
            get
            {
                // Unity's overloaded equality also treats a destroyed root as null, so a root that
                // was lost with a scene is rebuilt here.
                if (_cacheRoot == null)
                {
                    // The name "Tree" gives a root called "_cache_Tree".
                    _cacheRoot = new GameObject("_cache_" + _name);
                    _cacheRoot.SetActive(false);

                    if (_dontDestroyOnLoad)
                    {
                        GameObject.DontDestroyOnLoad(_cacheRoot);
                    }
                }

                return _cacheRoot;
            }
        }

        /// <summary>
        /// Fetch an object from the cache.
        /// </summary>
        /// <returns>The fetched object, or null if the cache is empty.</returns>
        /// <remarks>Gets the last object in the cacheKeys list and returns it, removing it from the key list.</remarks>
        public GameObject Fetch()
        {
            if (_cache.Count == 0)
            {
                return null;
            }

            // Objects come back newest first: after adding A and then B, Fetch returns B.
            int keyIndex = _cacheKeys[_cacheKeys.Count - 1];
            var item = _cache[keyIndex];

            _cache.Remove(keyIndex);
            _cacheKeys.RemoveAt(_cacheKeys.Count - 1);

            // An entry destroyed while cached (with its root, or by a scene load) is dropped and the
            // next one is tried.
            if (!item)
            {
                return Fetch();
            }

            // Activating while still under the inactive root, then detaching with world values
            // kept, makes the object visible only once it is back at the top level.
            item.SetActive(true);
            item.transform.SetParent(null, true);
            // SendMessage calls the method on every MonoBehaviour of this game object that defines
            // it, but not on its children; DontRequireReceiver lets objects without such a method
            // pass without an error.
            item.SendMessage("OnRestoreFromCache", SendMessageOptions.DontRequireReceiver);

            return item;
        }

        /// <summary>
        /// Adds a game object to the cache.
        /// </summary>
        /// <param name="obj">Cachable.</param>
        public void Add( GameObject obj )
        {
            // A null or already destroyed object converts to false here and is ignored.
            if( !obj )
            {
                return;
            }

            // This access to root builds the root if it doesn't exist yet. An object already under
            // the root counts as cached and is left alone, so a second Add neither notifies it
            // again nor stores it twice.
            if (obj.transform.parent == root.transform)
            {
                return;
            }

            // Notify the object that we're about to release it from its duties.
            obj.SendMessage( "OnReleaseToCache", SendMessageOptions.DontRequireReceiver );

            // Keep the cached object as being a child of the cache root, so that we can track it, 
            // and then disable it so that it sits around (invisible) waiting to be fetched.
            obj.SetActive( false );
            // Deactivating first and then reparenting with local values kept leaves the object
            // hidden both by its own flag and by the inactive root.
            obj.transform.SetParent(root.transform, false);

            // Check to see that this entity is not already cached.
            int id = obj.GetHashCode();
            GameObject lCached;
            if( !_cache.TryGetValue( id, out lCached ) )
            {
                // If it is not in the cache, add it to the cache.
                _cache.Add( id, obj );
                _cacheKeys.Add( id );
            }
            else if( lCached != obj )
            {
                // A different object that shares the hash code replaces the stored one; its id is
                // already in the key list, so the count stays the same.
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
            foreach( GameObject instance in _cache.Values )
            {
                if( instance )
                {
                    // Entries destroyed elsewhere test false above; the remaining ones are
                    // destroyed by Unity at the end of the frame.
                    UnityEngine.Object.Destroy( instance);
                }
            }

            _cache.Clear();
            _cacheKeys.Clear();

            // Cached objects are disabled children of the cache root; destroying the root
            // takes everything below it along.
            if( destroyRoot && _cacheRoot )
            {
                // Destroying the root would also take along any children still attached under it.
                UnityEngine.Object.Destroy( _cacheRoot );
                _cacheRoot = null;
            }
        }

        private readonly bool _dontDestroyOnLoad;
        /// <summary>
        /// Keyed by each object's hash code, with each key appearing exactly once in the key list
        /// below.
        /// </summary>
        private readonly Dictionary<int, GameObject> _cache = new Dictionary<int, GameObject>();
        private GameObject _cacheRoot;
        /// <summary>
        /// Keeps insertion order so that Fetch can pop the newest key from the end in constant
        /// time.
        /// </summary>
        private List<int> _cacheKeys = new List<int>();
        private string _name;


        #endregion GameObjectCache
    }
}

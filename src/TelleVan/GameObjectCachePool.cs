/*
 * Keeps inactive scene objects for reuse, grouped by key under one hidden root object. Each key
 * gets its own GameObjectCache, made on the first Add for that key and parented under the shared
 * root. Fetch hands back what that cache returns, or null for a key that has no cache.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TelleVan
{
public class GameObjectCachePool<KeyType>
{
	private GameObject _cacheRoot;
	private   string   _name;
	private bool _dontDestroyRootOnLoad;
	private Dictionary<KeyType, GameObjectCache> _cachePool = new Dictionary<KeyType, GameObjectCache>();
	
	public GameObjectCachePool(string name, bool dontDestroyRootOnLoad = true)
	{
		_name = name;
		_dontDestroyRootOnLoad = dontDestroyRootOnLoad;
	}
	
	public GameObject root
	{
		get
		{
			// The root is made lazily, and the Unity bool test also treats a destroyed root as
			// missing. The root starts inactive, so every child under it is inactive in the
			// hierarchy.
			if (!_cacheRoot)
			{
				_cacheRoot = new GameObject("_" + _name + "Cache");
				_cacheRoot.SetActive(false);
				
				if (_dontDestroyRootOnLoad)
				{
					MonoBehaviour.DontDestroyOnLoad(_cacheRoot);
				}
			}
			
			return _cacheRoot;
		}
	}
	
	public void SafeDestroy()
	{
		MonoBehaviour.Destroy(root);
		// The per-key caches went with the root, so a later Add builds new ones under a new root.
		_cachePool.Clear();
	}
	
	public GameObject Fetch(KeyType key)
	{
		GameObjectCache cache;
		
		if (_cachePool.TryGetValue(key, out cache))
		{
			return cache.Fetch();
		}
		
		return null;
	}
	
	public void Add(KeyType key, GameObject o)
	{
		GameObjectCache cache;
		
		if (!_cachePool.TryGetValue(key, out cache))
		{
			// Per-key caches pass false so that only the shared root survives scene loads, and
			// their roots live under it.
			cache = new GameObjectCache(key + "_Cache", false);
			cache.root.transform.SetParent(root.transform, false);
			_cachePool.Add(key, cache);
		}
		
		cache.Add(o);
	}
	
	public void Clear()
	{
		foreach (var cache in _cachePool.Values)
		{
			cache.Clear(true);
		}
		
		_cachePool.Clear();
	}
	
	public void Clear(KeyType key)
	{
		GameObjectCache cache;
		
		if (_cachePool.TryGetValue(key, out cache))
		{
			cache.Clear(true);
			// Removing the entry means a later Add for this key builds a new cache.
			_cachePool.Remove(key);
		}
	}
}
}

/*
 * Singleton registry of pool managers keyed by type, kept alive across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolCenter : BaseSinglton<PoolCenter>
{
    public Dictionary<PoolManagerType, IPoolManager> DicPoolManager = new Dictionary<PoolManagerType, IPoolManager>();
    public override void Init()
    {
        PoolCenter.DontDestroyOnLoad(this.gameObject);
        // Init must run only once, because Dictionary.Add throws on a duplicate key.
        DicPoolManager.Add(PoolManagerType.Test, TestPoolManager.Instance);
    }

    public override void Build()
    {

    }
}

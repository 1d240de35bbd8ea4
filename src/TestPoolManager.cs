/*
 * Test manager with one pool; its GetObj and RecyleObj overrides only defer to the base versions,
 * which forward to ObjPool.
 */
using UnityEngine;


public class TestPoolManager : BasePoolManager<TestPoolManager> {

    public ObjPool<TestObj> TestObjPool;

    public override void Init()
    {
        base.Init();
        CurPoolManagerType = PoolManagerType.Test;
        // The manager type is passed to BuildPool directly here rather than read through the
        // PoolManagerType property.
        TestObjPool = ObjPool<TestObj>.BuildPool(PoolManagerType.Test,"Test/TestObj");
    }

    public override void Build()
    {
        base.Build();
    }

    public override U GetObj<U>(ObjPool<U> pool)
    {
        return base.GetObj(pool);
    }

    public override void RecyleObj<U>(U obj, ObjPool<U> pool)
    {
        base.RecyleObj(obj, pool);
    }

}

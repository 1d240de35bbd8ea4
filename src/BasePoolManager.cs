/*
 * Generic singleton base for pool managers: GetObj and RecyleObj only forward to the ObjPool
 * passed in, and the managers shown here set CurPoolManagerType inside their Init.
 */
using UnityEngine;

public class BasePoolManager<T> : BaseSinglton<T>, IPoolManager where T : BasePoolManager<T>
{

    protected PoolManagerType CurPoolManagerType;

    public PoolManagerType PoolManagerType => CurPoolManagerType;

    

    public virtual U GetObj<U>(ObjPool<U> pool) where U : BasePoolObj, new()
    {
        return pool.GetPoolObj();
    }

    public virtual void RecyleObj<U>( U obj , ObjPool<U> pool ) where U : BasePoolObj, new()
    {
        pool.RecylePoolObj(obj);
    }

}

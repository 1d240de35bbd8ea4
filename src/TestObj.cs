/*
 * Minimal pooled object with no components to switch, drawn and returned through TestPoolManager's
 * virtual GetObj and RecyleObj rather than through the pool directly.
 */
using UnityEngine;

public class TestObj:BasePoolObj
{
    public TestObj()
    {

    }

    public static TestObj New() {
        return BaseSinglton<TestPoolManager>.Instance.GetObj(BaseSinglton<TestPoolManager>.Instance.TestObjPool);
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        base.Init(depPoolManagerType,obj);
    }

    public override void Reset()
    {

    }

    public override void Recyle()
    {

    }
    
    public override void CallPoolRecyle() {
        BaseSinglton<TestPoolManager>.Instance.RecyleObj<TestObj>(this, BaseSinglton<TestPoolManager>.Instance.TestObjPool);
    }
}

/*
 * Pool entry that wraps a CollectMoney on a pooled GameObject and forwards deploy and switch calls
 * to it. The pool calls Reset when it hands the object out and Recyle when it takes it back.
 * CallPoolRecyle sends the object back to the money pool of PropPoolManager.
 */
using UnityEngine;

public class CollectMoneyObj : BasePoolObj
{
    public CollectMoney CollectMoney;

    public static CollectMoneyObj New()
    {
        return BaseSinglton<PropPoolManager>.Instance.CollectMoneyPool.GetPoolObj();
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        base.Init(depPoolManagerType, obj);
        CollectMoney = CollectMoney.BuidBind(Obj);
    }

    public override void Reset()
    {
        // Re-enables the component that Recyle disabled, then leaves it hidden with its trigger
        // off until SwitchOn.
        CollectMoney.enabled = true;
        CollectMoney.CloseCollect();
    }

    public override void Recyle()
    {
        CollectMoney.CloseCollect();
        // Disabling the component after CloseCollect stops its Update while the object sits in the
        // pool.
        CollectMoney.enabled = false;
    }

    public override void CallPoolRecyle()
    {
        BaseSinglton<PropPoolManager>.Instance.RecyleObj(this, BaseSinglton<PropPoolManager>.Instance.CollectMoneyPool);
    }

    public void Deploy(CollectPropConfigContent content, OnCollectPropDeadHandle deadHandle)
    {
        CollectMoney.Deploy(content, deadHandle);
    }

    public void Deploy(Vector3 pos, OnCollectPropDeadHandle deadHandle, bool isAuto = true)
    {
        CollectMoney.Deploy(pos, deadHandle,isAuto);
    }

    public void SwitchOn()
    {
        CollectMoney.SwitchOnCollect();
    }

    public void SwithOff()
    {
        CollectMoney.CloseCollect();
    }
}

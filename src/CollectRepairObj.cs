/*
 * Pool entry that wraps a CollectRepair on a pooled GameObject and forwards deploy and switch
 * calls. Reset re-enables the component but leaves it hidden, and Recyle hides and disables it.
 * CallPoolRecyle returns it to the repair pool of PropPoolManager.
 */
using UnityEngine;

public class CollectRepairObj : BasePoolObj
{
    public CollectRepair CollectRepair;

    public static CollectRepairObj New()
    {
        return BaseSinglton<PropPoolManager>.Instance.CollectRepairPool.GetPoolObj();
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        base.Init(depPoolManagerType, obj);
        // Binds on the obj argument; BuidBind reuses a component already on the object.
        CollectRepair = CollectRepair.BuidBind(obj);
    }

    public override void Reset()
    {
        // Re-enabled before CloseCollect, so the pickup is ready but stays hidden until SwitchOn.
        CollectRepair.enabled = true;
        CollectRepair.CloseCollect();
    }

    public override void Recyle()
    {
        CollectRepair.CloseCollect();
        // Disabled while pooled, so Update does no work.
        CollectRepair.enabled = false;
    }

    public override void CallPoolRecyle()
    {
        BaseSinglton<PropPoolManager>.Instance.RecyleObj(this, BaseSinglton<PropPoolManager>.Instance.CollectRepairPool);
    }

    public void Deploy(CollectPropConfigContent content, OnCollectPropDeadHandle deadHandle)
    {
        CollectRepair.Deploy(content, deadHandle);
    }

    public void Deploy(Vector3 pos, OnCollectPropDeadHandle deadHandle, bool isAuto = true)
    {
        CollectRepair.Deploy(pos, deadHandle, isAuto);
    }

    public void SwitchOn()
    {
        CollectRepair.SwitchOnCollect();
    }

    public void SwithOff()
    {
        CollectRepair.CloseCollect();
    }
}

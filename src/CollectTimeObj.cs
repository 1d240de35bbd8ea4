/*
 * Pool entry that wraps a CollectTime and has only the config-based Deploy. Reset enables the
 * component and hides it, and Recyle hides and disables it. CallPoolRecyle returns it directly
 * through the time pool's RecylePoolObj rather than through PropPoolManager.RecyleObj.
 */
using UnityEngine;

public class CollectTimeObj : BasePoolObj
{
    public CollectTime CollectTime;

    public static CollectTimeObj New()
    {
        return BaseSinglton<PropPoolManager>.Instance.CollectTimePool.GetPoolObj();
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        base.Init(depPoolManagerType, obj);
        CollectTime = CollectTime.BuidBind(obj);
    }

    public override void Reset()
    {
        // Enabled first, so the pickup can run Update once SwitchOn shows it.
        CollectTime.enabled = true;
        CollectTime.CloseCollect();
    }

    public override void Recyle()
    {
        CollectTime.CloseCollect();
        // Disabled while pooled, so no countdown runs.
        CollectTime.enabled = false;
    }

    public override void CallPoolRecyle()
    {
        BaseSinglton<PropPoolManager>.Instance.CollectTimePool.RecylePoolObj(this);
    }

    public void Deploy(CollectPropConfigContent content, OnCollectPropDeadHandle deadHandle)
    {
        CollectTime.Deploy(content, deadHandle);
    }

    public void SwitchOn()
    {
        CollectTime.SwitchOnCollect();
    }

    public void SwithOff()
    {
        CollectTime.CloseCollect();
    }
}

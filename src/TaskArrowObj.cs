/*
 * Pooled task arrow: New pulls from TaskPartPoolManager's arrow pool, Reset and Recyle switch the
 * bound TaskArrow component on and off, and CallPoolRecyle returns the object through the
 * manager's RecyleObj.
 */
using UnityEngine;

public class TaskArrowObj : BasePoolObj
{
    public TaskArrow TaskArrow;

    public TaskArrowObj()
    {

    }

    public static TaskArrowObj New()
    {
        return BaseSinglton<TaskPartPoolManager>.Instance.TaskArrowObjPool.GetPoolObj();
    }

    public override void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        base.Init(depPoolManagerType, obj);

        // Unlike the coin and cargo wrappers, nothing here registers a recycle callback on the
        // bound component.
        this.TaskArrow = TaskArrow.BuildBind(Obj);
    }

    public override void Reset()
    {
        this.TaskArrow.enabled = true;

    }

    public override void Recyle()
    {
        this.TaskArrow.enabled = false;


    }

    public override void CallPoolRecyle()
    {
        BaseSinglton<TaskPartPoolManager>.Instance.RecyleObj<TaskArrowObj>(this, BaseSinglton<TaskPartPoolManager>.Instance.TaskArrowObjPool);
    }
}

/*
 * Singleton manager for three prop pools, each built from a Resources path under Prop/ and tagged
 * with the Prop manager type.
 */
using UnityEngine;

public class PropPoolManager : BasePoolManager<PropPoolManager>
{
    public ObjPool<CollectMoneyObj> CollectMoneyPool;
    public ObjPool<CollectRepairObj> CollectRepairPool;
    public ObjPool<CollectTimeObj> CollectTimePool;

    public override void Init()
    {
        // This must be set before the BuildPool calls, because each of them reads the
        // PoolManagerType property that this field backs.
        CurPoolManagerType = PoolManagerType.Prop;
        CollectMoneyPool = ObjPool<CollectMoneyObj>.BuildPool(PoolManagerType, "Prop/CollectMoney");
        CollectRepairPool = ObjPool<CollectRepairObj>.BuildPool(PoolManagerType, "Prop/CollectRepir");
        CollectTimePool = ObjPool<CollectTimeObj>.BuildPool(PoolManagerType, "Prop/CollectTime");
    }

    public override void Build()
    {
        base.Build();
    }
}

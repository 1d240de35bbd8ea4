/*
 * Pooled coin wrapper: New draws from TaskPartPoolManager's coin pool, and the CoinsSpot bound in
 * Init calls back into CallPoolRecyle to push this object back into that same pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinsObj : BasePoolObj {

    private CoinsSpot coinsSpot;
    public static List<CoinsObj> coinsObjsList = new List<CoinsObj>();
    
    public CoinsObj() {
        
    }

    public static CoinsObj New() {
        return BaseSinglton<TaskPartPoolManager>.Instance.CoinsObjPool.GetPoolObj();
    }
    
    public override void Init(PoolManagerType depPoolManagerType, GameObject obj) {
        base.Init(depPoolManagerType,obj);
        
        this.coinsSpot = CoinsSpot.BuildBind(obj);
        // Binding once in Init is enough, because the pool keeps each wrapper paired with the same
        // GameObject across every reuse.
        coinsSpot.onCoinRecycleHandle = new CoinsSpot.OnCoinRecycleDelegate(CallPoolRecyle);
    }

    public override void Reset() {
        this.coinsSpot.enabled = true;
    }

    public override void Recyle() {
        this.coinsSpot.enabled = false;
    }

    public override void CallPoolRecyle() {
        BaseSinglton<TaskPartPoolManager>.Instance.CoinsObjPool.RecylePoolObj(this);
    }
}

/*
 * Spawns and removes money, repair and time pickups and plays their pickup effects. For each type
 * it keeps an open flag, a countdown timer, a list of live pool objects and a list of spawn
 * configs loaded in Init. OpenCollectProp starts a type's countdown. When the countdown passes
 * zero, Update spawns a pickup at a random config if fewer than five are live, then rolls a new
 * delay. Each pickup gets a dead handle that removes it from its list and returns it to its pool,
 * and CloseCollectProp stops a type and recycles its live pickups. Pickup effects are reused from
 * per-type lists by IsUsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectPropManager : BaseSinglton<CollectPropManager>
{
    float _timerForCollectMoney;
    bool _openCollectMoney;

    float _timerForCollectRepair;
    bool _openCollectRepair;

    float _timerForCollectTime;
    bool _openCollectTime;

    const string PREFAB_PATH_COLLECT_MONEY = "Effect/EffectCollectMoneyGet";
    const string PREFAB_PATH_COLLECT_REPAIR = "Effect/EffectCollectRepairGet";
    const string PREFAB_PATH_COLLECT_TIME = "Effect/EffectCollectTimeGet";

    #region CollectPoint
    /// <summary>
    /// Live pickups of each type. The count caps spawning at five, and entries leave through
    /// RecyleCollectProp.
    /// </summary>
    List<CollectMoneyObj> _listCollectMoneyObj = new List<CollectMoneyObj>();
    List<CollectPropConfigContent> _listMoneyPartContent = new List<CollectPropConfigContent>();

    List<CollectRepairObj> _listCollectRepairObj = new List<CollectRepairObj>();
    List<CollectPropConfigContent> _listRepairPartContent = new List<CollectPropConfigContent>();

    List<CollectTimeObj> _listCollectTimeObjs = new List<CollectTimeObj>();
    List<CollectPropConfigContent> _listTimePartContent = new List<CollectPropConfigContent>();


    /// <summary>
    /// Effect instances for each type, kept for reuse rather than destroyed.
    /// </summary>
    List<CollectGetEffect> _listMoneyGetEffect = new List<CollectGetEffect>();
    List<CollectGetEffect> _listRepairGetEffect = new List<CollectGetEffect>();
    List<CollectGetEffect> _listTimeGetEffect = new List<CollectGetEffect>();

    #endregion

    /// <summary>
    /// Spawn configs for each type are read once here; a type with an empty list logs a message and
    /// spawns nothing.
    /// </summary>
    public override void Init()
    {
        base.Init();
        _openCollectMoney = false;
        _listMoneyPartContent = UtilsTools.GetCollectPropConfigList(CollectPropType.Money);
        _listRepairPartContent = UtilsTools.GetCollectPropConfigList(CollectPropType.Repair);
        _listTimePartContent = UtilsTools.GetCollectPropConfigList(CollectPropType.Time);
    }

    public override void Build()
    {
        base.Build();
    }

	private void Update () {

        if (_openCollectMoney)
        {
         
            _timerForCollectMoney -= Time.deltaTime;
            // The delay is rolled again even when five are live, so a full scene waits a whole new
            // interval before trying again.
            if (_timerForCollectMoney < 0)
            {
                if (_listCollectMoneyObj.Count < 5)
                {
                    CreateNewCollectMoney();
                }
                RandomNextTime(CollectPropType.Money);
            }

        }
        if (_openCollectRepair)
        {
            _timerForCollectRepair -= Time.deltaTime;
            if (_timerForCollectRepair < 0)
            {
                if (_listCollectRepairObj.Count < 5)
                {
                    CreateNewCollectRepair();
                }
                RandomNextTime(CollectPropType.Repair);
            }
        }
        if (_openCollectTime)
        {
            _timerForCollectTime -= Time.deltaTime;
            if (_timerForCollectTime < 0)
            {
                if (_listCollectTimeObjs.Count < 5)
                {
                    CreateNewCollectTime();
                }
                RandomNextTime(CollectPropType.Time);
            }
        }
	}



    /// <summary>
    /// 创建金币
    /// </summary>
    private void CreateNewCollectMoney()
    {
        if (_listMoneyPartContent.Count == 0)
        {
            Debug.Log("金币生成点为0，无法生成金币");
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so the index is always inside the
        // list.
        int RandomIndex = Random.Range(0, _listMoneyPartContent.Count);

        CollectMoneyObj cm = CollectMoneyObj.New();
        // The dead handle captures cm, so when the pickup dies by collection or expiry it removes
        // itself from the list and returns to the pool.
        cm.Deploy(_listMoneyPartContent[RandomIndex], () =>{RecyleCollectProp(cm);});

        //记录当前金币
        cm.SwitchOn();
        _listCollectMoneyObj.Add(cm);
    }

    /// <summary>
    /// Spawns a money pickup at an exact position that never expires and counts toward the cap of
    /// five, then returns its GameObject. It does not check whether money spawning is open.
    /// </summary>
    public GameObject CreateNewCollectMoney(Vector3 pos)
    {
        CollectMoneyObj cm = CollectMoneyObj.New();
        cm.Deploy(pos, () => { RecyleCollectProp(cm); },false);

        //记录当前金币
        cm.SwitchOn();
        _listCollectMoneyObj.Add(cm);
        return cm.Obj;
    }

    /// <summary>
    /// 创建维修包
    /// </summary>
    private void CreateNewCollectRepair()
    {
        if (_listRepairPartContent.Count == 0)
        {
            Debug.Log("维修包生成点为0，无法生成维修包");
            return;
        }
        int RandomIndex = Random.Range(0, _listRepairPartContent.Count);

        CollectRepairObj collectRepairObj = CollectRepairObj.New();
        collectRepairObj.Deploy(_listRepairPartContent[RandomIndex], () => { RecyleCollectProp(collectRepairObj); });

        //记录当前维修包
        collectRepairObj.SwitchOn();
        _listCollectRepairObj.Add(collectRepairObj);
    }

    /// <summary>
    /// Same as the money version: fixed position, no expiry, counted in the repair list.
    /// </summary>
    public GameObject CreateNewCollectRepair(Vector3 pos)
    {
        CollectRepairObj collectRepairObj = CollectRepairObj.New();
        collectRepairObj.Deploy(pos, () => { RecyleCollectProp(collectRepairObj); },false);

        //记录当前维修包
        collectRepairObj.SwitchOn();
        _listCollectRepairObj.Add(collectRepairObj);
        return collectRepairObj.Obj;
    }

    /// <summary>
    /// 创建时间包
    /// </summary>
    private void CreateNewCollectTime()
    {
        if (_listTimePartContent.Count == 0)
        {
            Debug.Log("时间包生成点为0，无法生成时间包");
            return;
        }
        int RandomIndex = Random.Range(0, _listTimePartContent.Count);
        
        CollectTimeObj collectTimeObj = CollectTimeObj.New();
        collectTimeObj.Deploy(_listTimePartContent[RandomIndex], () => { RecyleCollectProp(collectTimeObj); });

        //记录当前时间包
        collectTimeObj.SwitchOn();
        _listCollectTimeObjs.Add(collectTimeObj);
    }

    /// <summary>
    /// 一次性打开一种收集道具
    /// </summary>
    /// <param name="propType"></param>
    public void OpenCollectProp(CollectPropType propType)
    {
        switch (propType)
        {
            case CollectPropType.Money:
                // Opening a type that is already open returns early, so its running countdown is
                // not reset.
                if (_openCollectMoney) return;
                _openCollectMoney = true;
                RandomNextTime(CollectPropType.Money);
                break;
            case CollectPropType.Repair:
                if (_openCollectRepair) return;
                _openCollectRepair = true;
                RandomNextTime(CollectPropType.Repair);
                break;
            case CollectPropType.Time:
                if (_openCollectTime) return;
                _openCollectTime = true;
                RandomNextTime(CollectPropType.Time);
                break;
        }
    }

    /// <summary>
    /// 停止生成该种道具并将场景中当前该种道具移除
    /// </summary>
    /// <param name="propType"></param>
    public void CloseCollectProp(CollectPropType propType)
    {
        switch (propType)
        {
            case CollectPropType.Money:
                // Clearing the flag stops Update's countdown for this type before its live pickups
                // are recycled.
                _openCollectMoney = false;
                RecyleAllCollectMoney();
                break;
            case CollectPropType.Repair:
                _openCollectRepair = false;
                RecyleAllCollectRepair();
                break;
            case CollectPropType.Time:
                _openCollectTime = false;
                RecyleAllCollectTime();
                break;
        }
    }

    public void CloseAllCollectProp()
    {
        CloseCollectProp(CollectPropType.Money);
        CloseCollectProp(CollectPropType.Repair);
        CloseCollectProp(CollectPropType.Time);
    }


    /// <summary>
    /// 将检测到的道具回收
    /// </summary>
    /// <param name="collectMoneyObj"></param>
    private void RecyleCollectProp(CollectMoneyObj collectMoneyObj)
    {
        // Removes the pickup from its list, then hands it to the pool. Both the dead handles and
        // the RecyleAll loops call this.
        _listCollectMoneyObj.Remove(collectMoneyObj);
        collectMoneyObj.CallPoolRecyle();
    }

    private void RecyleCollectProp(CollectRepairObj collectRepairObj)
    {
        _listCollectRepairObj.Remove(collectRepairObj);
        collectRepairObj.CallPoolRecyle();
    }

    private void RecyleCollectProp(CollectTimeObj collectTimeObj)
    {
        _listCollectTimeObjs.Remove(collectTimeObj);
        collectTimeObj.CallPoolRecyle();
    }

    /// <summary>
    /// 将场景中已经生成的金币回收
    /// </summary>
    private void RecyleAllCollectMoney()
    {
        // Walks backward because each RecyleCollectProp removes the current entry. SwithOff hides
        // the pickup without calling Dead, so the dead handle does not run and the object is
        // recycled only once here.
        for (int a = _listCollectMoneyObj.Count - 1; a >= 0; a--)
        {
            _listCollectMoneyObj[a].SwithOff();
            RecyleCollectProp(_listCollectMoneyObj[a]);
        }
    }

    private void RecyleAllCollectRepair()
    {
        for (int a = _listCollectRepairObj.Count - 1; a >= 0; a--)
        {
            _listCollectRepairObj[a].SwithOff();
            RecyleCollectProp(_listCollectRepairObj[a]);
        }
    }

    private void RecyleAllCollectTime()
    {
        for (int a = _listCollectTimeObjs.Count - 1; a >= 0; a--)
        {
            _listCollectTimeObjs[a].SwithOff();
            RecyleCollectProp(_listCollectTimeObjs[a]);
        }
    }

    /// <summary>
    /// 随机下一次生成
    /// </summary>
    /// <param name="minTime"></param>
    /// <param name="maxTime"></param>
    /// <returns></returns>
    private float RandomTime(float minTime,float maxTime)
    {
        return Random.Range(minTime, maxTime);
    }

    private void RandomNextTime(CollectPropType propType)
    {
        switch (propType)
        {
            case CollectPropType.Money:
                // Delays in seconds are 10 to 60 for money, and 10 to 120 for repair and time.
                _timerForCollectMoney = RandomTime(10f, 60f);
                break;
            case CollectPropType.Repair:
                _timerForCollectRepair = RandomTime(10f, 120f);
                break;
            case CollectPropType.Time:
                _timerForCollectTime = RandomTime(10f, 120f);
                break;
        }
    }


    /// <summary>
    /// Only money passes collectHandle through; repair and time effects always get null.
    /// </summary>
    public void PlayCollectEffect(Vector3 colellectPos, Transform player, CollectPropType collectPropType, System.Action collectHandle = null) 
    {
        switch (collectPropType)
        {
            case CollectPropType.Money:
                CreateAndPlayCollectEffect(_listMoneyGetEffect, PREFAB_PATH_COLLECT_MONEY, colellectPos, player, collectHandle);
                break;
            case CollectPropType.Repair:
                CreateAndPlayCollectEffect(_listRepairGetEffect, PREFAB_PATH_COLLECT_REPAIR, colellectPos, player, null);
                break;
            case CollectPropType.Time:
                CreateAndPlayCollectEffect(_listTimeGetEffect, PREFAB_PATH_COLLECT_TIME, colellectPos, player, null);
                break;
        }
    }

    /// <summary>
    /// Reuses the first idle effect in checkList. A new one is made from the prefab only when all
    /// are busy.
    /// </summary>
    private void CreateAndPlayCollectEffect(List<CollectGetEffect> checkList, string prefabPath, Vector3 colellectPos, Transform player,System.Action collectHandle = null)
    {
        for (int i = 0; i < checkList.Count; i++)
        {
            if (!checkList[i].IsUsed)
            {
                checkList[i].PlayEffect(colellectPos, player,collectHandle);
                return;
            }
        }
        GameObject go = UtilsTools.CreateGameObject(prefabPath);
        CollectGetEffect effect = CollectGetEffect.BuildBind(go);
        checkList.Add(effect);
        // StopEffect first puts the new instance in the Stop state with its CollectPropHit child
        // hidden, the same state a freed effect is in, before PlayEffect arms it.
        effect.StopEffect();
        effect.PlayEffect(colellectPos, player,collectHandle);

    }
}

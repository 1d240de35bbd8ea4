/*
 * Plays effects by id: the Fx table row (FxContent) gives the prefab path and the life time. Stopped effects
 * of the same id are reused; a new one is instantiated when none is free. An effect is placed at a local
 * position under a parent or at a world position under this manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效管理类
/// </summary>
public class FxControlManager : BaseSinglton<FxControlManager>
{
    private Dictionary<int, List<FxObject>> _dicFxObject = new Dictionary<int, List<FxObject>>();

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 在parent下的本地位置localPos播放特效
    /// </summary>
    public FxObject PlayFx(int fxId, Transform parent, Vector3 localPos)
    {
        FxObject fxObject = GetFreeFx(fxId);
        fxObject.transform.SetParent(parent, false);
        fxObject.transform.localPosition = localPos;
        fxObject.Play();
        return fxObject;
    }

    /// <summary>
    /// 在世界坐标pos播放特效
    /// </summary>
    public FxObject PlayFx(int fxId, Vector3 pos)
    {
        FxObject fxObject = GetFreeFx(fxId);
        fxObject.transform.SetParent(transform, false);
        fxObject.transform.position = pos;
        fxObject.Play();
        return fxObject;
    }

    private FxObject GetFreeFx(int fxId)
    {
        List<FxObject> list;
        if (!_dicFxObject.TryGetValue(fxId, out list))
        {
            list = new List<FxObject>();
            _dicFxObject.Add(fxId, list);
        }
        // 跟随父物体一起销毁的特效从列表里去掉
        list.RemoveAll(fx => fx == null);
        FxObject fxObject = list.Find(fx => fx.IsFree);
        if (fxObject == null)
        {
            FxContent fxContent = UtilsTools.FindFxContent(fxId);
            GameObject go = Instantiate(Resources.Load<GameObject>(fxContent.PrefabPath));
            fxObject = FxObject.BuildBind(go, fxContent.LifeTime);
            list.Add(fxObject);
        }
        return fxObject;
    }
}

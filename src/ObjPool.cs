/*
 * Pool for one prefab loaded from Resources. BuildPool creates a holder GameObject and loads the
 * prefab; GetPoolObj pops an idle object or instantiates a new one; RecylePoolObj deactivates the
 * object and pushes it back. Objects in use are kept in ListObjUsed and idle ones in PrefabStrack.
 * ReleasePool destroys idle objects one per frame and exposes IsDoingRelease so callers can wait
 * for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjPool<T> where T : BasePoolObj, new()
{
    [Header("预制体")]
    public GameObject Prefab;

    [Header("池类型")]
    public PoolManagerType DepPoolManagerType;

    [Header("对象路径")]
    public string Path = string.Empty;

    [Header("有效的对象栈")]
    public Stack<T> PrefabStrack = new Stack<T>();

    [Header("使用中的对象列表")]
    public List<T> ListObjUsed = new List<T>();

    [Header("是否初始化")]
    public bool IsInit = false;

    public GameObject PoolGo;
    public Transform PoolTran;

    private bool _isDoingRelease = false;
    public bool IsDoingRelease => _isDoingRelease;
    

    public static ObjPool<T> BuildPool(PoolManagerType depPoolManagerType, string path)
    {
        ObjPool<T> Pool = new ObjPool<T>();
        Pool.PoolGo = new GameObject("Pool_" + typeof(T).ToString());
        Pool.PoolTran = Pool.PoolGo.transform;

        Pool.DepPoolManagerType = depPoolManagerType;

        Pool.Path = path;
        Pool.Init();
        Pool._isDoingRelease = false;
        return Pool;
    }

    private void Init()
    {
        // Prefab stays null when nothing at Path loads as a GameObject, because the as-cast yields
        // null.
        Prefab = (Resources.Load(Path, typeof(GameObject))) as GameObject;
    }

    protected virtual T New()
    {
        // New instances start inactive under the pool holder, and Reset and SetUsed(true) then
        // give them the same state that reused objects get from GetPoolObj.
        GameObject objPrefab = GameObject.Instantiate(Prefab);
        objPrefab.SetActive(false);
        objPrefab.transform.SetParent(this.PoolTran);
        T PoolObj = new T();
        PoolObj.Init(DepPoolManagerType,objPrefab);
        PoolObj.Reset();
        PoolObj.SetUsed(true);
        ListObjUsed.Add(PoolObj);
        return PoolObj;
    }

    public T GetPoolObj()
    {
        if( PrefabStrack.Count > 0)
        {
            T prefab = PrefabStrack.Pop();
            // An entry whose GameObject was destroyed elsewhere is dropped and the pop retried, so
            // the recursion ends at the first live entry, or at New once the stack is empty.
            if (!prefab.ObjIsNull)
            {
                prefab.Reset();
                prefab.SetUsed(true);
                ListObjUsed.Add(prefab);
                return prefab;
            }
            else
            {
                prefab.Dispose();
                return GetPoolObj();
            }
        }
        return New();
    }

    public void RecylePoolObj(T poolObj)
    {
        poolObj.Recyle();
        poolObj.Obj.SetActive(false);
        poolObj.Obj.transform.SetParent(PoolTran);
        poolObj.SetUsed(false);
        ListObjUsed.Remove(poolObj);
        
        // This check stops a double recycle from pushing the same wrapper twice, which would let
        // two later GetPoolObj calls hand out one object.
        if (!PrefabStrack.Contains(poolObj))
        {
            PrefabStrack.Push(poolObj);
        }
    }

    public void ReleasePool()
    {
        BaseSinglton<TimerManager>.Instance.StartCoroutineInvoke(IeReleasePool());
    }

    private IEnumerator IeReleasePool()
    {
        _isDoingRelease = true;
        // Only idle objects on the stack are touched; objects in ListObjUsed survive a release.
        // Each pass disposes one object and waits for end of frame.
        while (PrefabStrack.Count > 0 )
        {
            PrefabStrack.Pop().Dispose();
            yield return new WaitForEndOfFrame();
            Debug.Log("清理一个");
        }
        Debug.Log("清理完毕");


        _isDoingRelease = false;
    }

}

/*
 * Abstract base for a pooled wrapper around one GameObject. ObjPool calls Init once when it
 * creates the object, then Reset and SetUsed(true) on each hand-out, and Recyle and SetUsed(false)
 * on each return.
 */
using UnityEngine;

[System.Serializable]
public abstract class BasePoolObj :  IPoolObj 
{
    private PoolManagerType _depPoolManagerType;
    protected GameObject _obj;
    private bool _isUsed = false;

    public BasePoolObj ()
    {

    }

    public virtual void Init(PoolManagerType depPoolManagerType, GameObject obj)
    {
        _depPoolManagerType = depPoolManagerType;
        _obj = obj;
        _isUsed = false;
    }

    public bool ObjIsNull => _obj == null;

    public GameObject Obj => _obj;

    public bool IsUsed => _isUsed;

    public PoolManagerType DepPoolManagerType => _depPoolManagerType;

    public abstract void Reset();

    public abstract void Recyle();

    public abstract void CallPoolRecyle();

    public void SetUsed(bool isUsed)
    {
        _isUsed = isUsed;
    }

    /// <summary>
    /// The GameObject is destroyed only when the wrapper is not marked in use and the GameObject
    /// still exists, so an object that is handed out survives a Dispose call.
    /// </summary>
    public virtual void Dispose()
    {
        if (_isUsed)
        {
            return;
        }
        if( _obj != null)
        {
            GameObject.Destroy(_obj);
        }
    }
}

/*
 * Holds one background task's completion state and its optional completion handle for the loading
 * screen. A point starts in Loading, the task later calls CompeletePoint, and the screen runs
 * InvokeCompeleteHandle once every point in its list reports complete.
 */
using UnityEngine;
/// <summary>
/// The Data Handle For Performing Background Tasks
/// Note:
/// The Dialog mode cannot be closed until all LoadingPointScripts reload complete;
/// And the LoadingPoints of complete state will delegate the handle function;
/// also, some other dialog will be OK too;
/// </summary>
public class LoadingPoint
{
    public enum State
    {
        Loading,
        Compelete
    }
    private State pointState;
    private OnCompeleteHandle _onCompeleteHandle;
    public LoadingPoint()
    {
        _onCompeleteHandle = null;
        pointState = State.Loading;
    }
    /// <summary>
    /// 通过参数来判断当前的状态是否为闲置状态
    /// </summary>
    public bool IsCompelete
    {
        get
        {
            return pointState == State.Compelete;
        }
    }
    /// <summary>
    /// Note: 
    /// When Loading task is finished，The state of point will be represented as compelete
    /// </summary>
    public void CompeletePoint(OnCompeleteHandle handle=null)
    {
        //Change Point State
        pointState = State.Compelete;
        // A second call replaces the earlier handle; calling with no argument stores null, so
        // completion then runs no code.
        _onCompeleteHandle = handle;
    }
    /// <summary>
    /// 通过LoadingResDialog调用当前的Handle
    /// </summary>
    public void InvokeCompeleteHandle()
    {
        if (_onCompeleteHandle!=null)
        {
            _onCompeleteHandle();
        }
    }


    public delegate void OnCompeleteHandle();
}

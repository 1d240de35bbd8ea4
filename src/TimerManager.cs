/*
 * A persistent host for code that is not a MonoBehaviour: raises UpdateDelegateEvent every frame and
 * AppFocusDelegateEvent when the app gains or loses focus, runs delayed calls (scaled time) and coroutines.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 计时管理：每帧事件、延时调用、应用焦点事件、协程宿主
/// </summary>
public class TimerManager : BaseSinglton<TimerManager>
{
    /// <summary>
    /// 每帧调用一次
    /// </summary>
    public event Action UpdateDelegateEvent;

    /// <summary>
    /// 应用获得(true)或失去(false)焦点
    /// </summary>
    public event Action<bool> AppFocusDelegateEvent;

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (UpdateDelegateEvent != null)
            UpdateDelegateEvent();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (AppFocusDelegateEvent != null)
            AppFocusDelegateEvent(focus);
    }

    /// <summary>
    /// seconds秒后（受timeScale影响）调用action
    /// </summary>
    public void AddDelayInvoke(float seconds, Action action)
    {
        StartCoroutine(DelayInvoke(seconds, action));
    }

    /// <summary>
    /// 在常驻物体上运行协程（调用者可能会被隐藏或不是MonoBehaviour）
    /// </summary>
    public Coroutine StartCoroutineInvoke(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }

    private IEnumerator DelayInvoke(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}

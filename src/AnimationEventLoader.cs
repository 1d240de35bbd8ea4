/*
 * Runs C# handlers from legacy Animation clips. AddAnimationEvent puts an AnimationEvent at
 * clip.length x normalizedTime that calls InvokeAnimationEvent with a number unique to that event; when the
 * Animation plays past it, SendMessage reaches every loader on the object and the one that owns the number
 * runs the handler. Clips are shared assets, so numbers from other loaders on the same clip are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动画事件加载器：挂在Animation所在物体上，把动画事件转成回调
/// </summary>
public class AnimationEventLoader : MonoBehaviour
{
    private const string FUNCTION_NAME = "InvokeAnimationEvent";

    /// <summary>
    /// 所有加载器共用的事件编号
    /// </summary>
    private static int _eventIdCount;

    private Dictionary<int, Action> _dicHandle = new Dictionary<int, Action>();
    private Dictionary<int, AnimationClip> _dicClip = new Dictionary<int, AnimationClip>();

    /// <summary>
    /// 绑定到Animation所在物体
    /// isCreateNew 为true时总是新加一个加载器；为false时复用物体上已有的加载器（对象池里反复Init的组件，配合RemoveAllEvent）
    /// </summary>
    public static AnimationEventLoader BuildBind(Animation anim, bool isCreateNew = true)
    {
        AnimationEventLoader loader = isCreateNew ? null : anim.GetComponent<AnimationEventLoader>();
        if (loader == null)
        {
            loader = anim.gameObject.AddComponent<AnimationEventLoader>();
        }
        return loader;
    }

    /// <summary>
    /// 在剪辑的 normalizedTime（0开始，1结束）处添加事件，播放到时调用handle
    /// </summary>
    public void AddAnimationEvent(AnimationClip clip, float normalizedTime, Action handle)
    {
        int id = ++_eventIdCount;
        AnimationEvent animationEvent = new AnimationEvent();
        animationEvent.time = clip.length * normalizedTime;
        animationEvent.functionName = FUNCTION_NAME;
        animationEvent.intParameter = id;
        clip.AddEvent(animationEvent);
        _dicHandle.Add(id, handle);
        _dicClip.Add(id, clip);
    }

    /// <summary>
    /// 移除本加载器加在这个剪辑上的事件
    /// </summary>
    public void RemoveClipEvent(AnimationClip clip)
    {
        List<AnimationEvent> listKeep = new List<AnimationEvent>();
        foreach (AnimationEvent animationEvent in clip.events)
        {
            AnimationClip ownClip;
            bool isOwn = animationEvent.functionName == FUNCTION_NAME
                && _dicClip.TryGetValue(animationEvent.intParameter, out ownClip) && ownClip == clip;
            if (isOwn)
            {
                _dicHandle.Remove(animationEvent.intParameter);
                _dicClip.Remove(animationEvent.intParameter);
            }
            else
            {
                listKeep.Add(animationEvent);
            }
        }
        clip.events = listKeep.ToArray();
    }

    /// <summary>
    /// 移除本加载器添加的所有事件
    /// </summary>
    public void RemoveAllEvent()
    {
        foreach (AnimationClip clip in new HashSet<AnimationClip>(_dicClip.Values))
        {
            RemoveClipEvent(clip);
        }
    }

    private void InvokeAnimationEvent(int id)
    {
        Action handle;
        if (_dicHandle.TryGetValue(id, out handle))
        {
            handle();
        }
    }
}

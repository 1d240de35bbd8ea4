/*
 * Lazy MonoBehaviour singleton. The first read of Instance makes a GameObject "(Singleton)T" that survives
 * scene loads, adds T to it and runs Init once; Build is for callers that only want the object to exist.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour单例基类
/// </summary>
public class BaseSinglton<T> : MonoBehaviour where T : BaseSinglton<T>
{
    private static T _instance;
    private static readonly object lylock = new object();

    public static T Instance
    {
        get
        {
            // Unity的==把已销毁的对象也当作null，销毁后再访问会重新创建
            if (_instance == null)
            {
                lock (lylock)
                {
                    if (_instance == null)
                    {
                        GameObject go = new GameObject("(Singleton)" + typeof(T).Name);
                        DontDestroyOnLoad(go);
                        // 先赋值再Init，Init里再访问Instance不会重复创建
                        _instance = go.AddComponent<T>();
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// 初始化方法（创建后调用一次）
    /// </summary>
    public virtual void Init()
    {

    }

    /// <summary>
    /// 构建方法（访问Instance时已创建，子类可做额外的构建）
    /// </summary>
    public virtual void Build()
    {

    }
}

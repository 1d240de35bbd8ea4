/*
 * A playing effect made by FxControlManager. Play shows it and starts its particle systems; Stop stops them
 * and hides it, which frees it for FxControlManager to reuse. With a life time (FxContent.LifeTime > 0) the
 * effect stops by itself that many seconds after Play; with 0 its owner stops it.
 */
using UnityEngine;

/// <summary>
/// 特效对象
/// </summary>
public class FxObject : MonoBehaviour
{
    private float _lifeTime;        //自动停止秒数，0为手动停止
    private float _playTime;        //已播放时间
    private ParticleSystem[] _particles;

    /// <summary>
    /// 是否空闲（已停止，可复用）
    /// </summary>
    public bool IsFree
    {
        get { return !gameObject.activeSelf; }
    }

    public static FxObject BuildBind(GameObject go, float lifeTime)
    {
        FxObject fxObject = go.AddComponent<FxObject>();
        fxObject._lifeTime = lifeTime;
        fxObject._particles = go.GetComponentsInChildren<ParticleSystem>(true);
        return fxObject;
    }

    public void Play()
    {
        gameObject.SetActive(true);
        _playTime = 0;
        for (int i = 0; i < _particles.Length; i++)
        {
            _particles[i].Play();
        }
    }

    public void Stop()
    {
        for (int i = 0; i < _particles.Length; i++)
        {
            _particles[i].Stop();
        }
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (_lifeTime <= 0)
        {
            return;
        }
        _playTime += Time.deltaTime;
        if (_playTime >= _lifeTime)
        {
            Stop();
        }
    }
}

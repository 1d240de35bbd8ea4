/*
 * Loads a scene asynchronously with activation held back and reports a display progress that moves
 * smoothly instead of jumping. BindScene starts the load, and StartLoading lets Update begin
 * stepping through stages One, Two and Three until IsLoadComplete is true. ShowScene then lets
 * Unity activate the scene half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// 异步加载句柄
    /// </summary>
    private AsyncOperation _asyncOperation;
    
    private float _curProcess;
    private float _aimProcess;

    private Stage _stage;

    public float CurProcess => _curProcess;

    public bool IsLoadComplete => _stage == Stage.Complete;

    private float _smoothTime = 1f;
    /// <summary>
    /// 进度平滑速度
    /// </summary>
    private float _proVelocity;    //速度，可通过SmoothDamp函数进行重新赋值

    private bool _isInit;   //是否开始加载

    public void BindScene(int nextSceneIndex)
    {
        _curProcess = 0;
        _aimProcess = 0;
        _stage = Stage.One;
        _asyncOperation = SceneMoudle.SceneManager.Instance.LoadSceneAsync(nextSceneIndex);
        // With activation held back, Unity's progress stops at 0.9 until allowSceneActivation is
        // set, which is why stage One hands over at 0.9.
        _asyncOperation.allowSceneActivation = false;
    }

    public void StartLoading()
    {
        if (_asyncOperation == null)
        {
            Debug.LogError("加载的场景为NULL,检查是否未绑定场景索引。请调用BingScene函数");
            return;
        }
        _isInit = true;
    }
    
    private void Update()
    {
        if (!_isInit)
        {
            return;
        }
        switch (_stage)
        {
            case Stage.One:
                // Damps toward the target read on the previous frame, then reads the new one;
                // _proVelocity carries over between frames and into stage Two, so the bar keeps
                // its speed.
                _curProcess = Mathf.SmoothDamp(_curProcess, _aimProcess, ref _proVelocity, _smoothTime);
                _aimProcess = _asyncOperation.progress;
                if (_aimProcess >= 0.9f)
                {
                    _stage = Stage.Two;
                }
                break;
            case Stage.Two:
                // SmoothDamp only approaches its target, so aiming at 1.1 lets the value pass 1 in
                // finite time, where it is then clamped.
                _curProcess = Mathf.SmoothDamp(_curProcess, 1.1f, ref _proVelocity, _smoothTime);
                if (_curProcess >= 1)
                {
                    _curProcess = 1;
                    _stage = Stage.Three;
                }
                break;
            case Stage.Three:
                // Stage Two leaves the value at exactly 1, so this reaches Complete one frame
                // later.
                if (_curProcess == 1f)
                {
                    _stage = Stage.Complete;
                }
                break;
        }
    }

    public void ShowScene()
    {
        // The half-second wait keeps the full bar on screen before the scene switches.
        StartCoroutine(WaitToShowScene(0.5f));
    }

    private IEnumerator WaitToShowScene(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        
        _asyncOperation.allowSceneActivation = true;
    }

    private enum Stage
    {
        One,
        Two,
        Three,
        Complete
    }
}

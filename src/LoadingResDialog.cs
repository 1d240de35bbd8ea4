/*
 * Runs a blocking loading screen driven by LoadingPoint handles. Each caller takes a point from
 * PaddingLodingPoint, which opens the screen with its in clip if hidden, or cancels a running out
 * clip and returns to the waiting loop. When the in clip ends, polling starts, and Update checks
 * every point each frame. Once all points are complete, it runs their handles, clears the list and
 * plays the out clip, whose end event hides the dialog. EventSystem input is off from AfterShow
 * until AfterHide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingResDialog : BaseDialog<LoadingResDialog>
{

    #region  Const Field
    //Anim name
    const string ANIM_NAME_IN = "UI_Loading_In";
    const string ANIM_NAME_OUT = "UI_Loading_Out";

    const string ANIM_NAME_WAIT = "UI_Loading_Wait";
    const string ANIM_NAME_SPIN = "UI_Loading_Spin";


    #endregion






    #region Data Field
    //Anim event Handle
    public delegate void OnAnimHandle();


    //Anim component
    Animation _anim;
    Animation _animSpin;





    //Data Flag

    //记录当前是否正在开启loading状态点查寻 true为是 false为否
    bool _isOpenLoadingPointCheck;
    //记录当前是否正在播放隐藏动画 true为是 false为否
    bool _isPlayingHideAnim;

    //Data Handle
    OnAnimHandle _onHideAnimEndCallBack;

    /// <summary>
    /// Points handed out since the last completion pass. The list is cleared only by
    /// InvokeCompleteHandle, after every handle has run.
    /// </summary>
    List<LoadingPoint> _listLoadingPoint = new List<LoadingPoint>();

    Text _txtTips;
    Text _txtLoading;

    Image _imgLoadLogo;
    #endregion








    #region UI  ctor change Method
    public override void Init()
    {
        base.Init();

        _anim = PanelTran.GetComponent<Animation>();
        _animSpin = PanelTran.Find("TxtLoading").GetComponent<Animation>();


        //Bind animation event
        AnimationEventLoader animationEventLoader = AnimationEventLoader.BuildBind(_anim, false);
        // Polling starts at the end of the in clip and hiding happens at the end of the out clip,
        // so the screen never finishes before its in animation has played.
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_IN), 1, OnShowAnimEnd);
        animationEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnHideAnimEnd);

        _isOpenLoadingPointCheck = false;
        _isPlayingHideAnim = false;


        _txtTips = PanelTran.Find("TxtTips").GetComponent<Text>();
        _txtLoading = PanelTran.Find("TxtLoading").GetComponent<Text>();
        _imgLoadLogo = PanelTran.Find("ImgGameLogo").GetComponent<Image>();
    }

    public override void Show()
    {
        base.Show();
        



    }
    public override void CanvasHideLogic()
    {
        if (_anim != null)
        {
            _anim.Stop();
        }

        base.CanvasHideLogic();
    }
    public override void AfterShow()
    {
        base.AfterShow();
        _txtTips.text = LanguageManager.Instance.GetValue(1026001);
        _txtLoading.text = LanguageManager.Instance.GetValue(1026002);
        _imgLoadLogo.sprite = UITools.LoadSprite(LanguageManager.Instance.GetValue(1026003));
        // Flags are reset on every show so a previous cycle's state does not carry over; polling
        // then waits for the in-clip event.
        _isOpenLoadingPointCheck = false;
        _isPlayingHideAnim = false;
        // Update is driven by this subscription and removed again in AfterHide. The two must stay
        // balanced, or Update runs more than once per frame.
        TimerManager.Instance.UpdateDelegateEvent += Update;

        //Close EventSystem, stop scene player Input
    
        UIManager.Instance.CloseEventSystem();

    }
    public override void Update()
    {
        base.Update();
        // Nothing is checked until OnShowAnimEnd sets the flag.
        if (!_isOpenLoadingPointCheck)
        {
            return;
        }
        //遍历监测所有 LoadingPoint 是否都已经完成
        for (int i = 0; i < _listLoadingPoint.Count; i++)
        {
            if (!_listLoadingPoint[i].IsCompelete)
            {
                return;
            }
        }
        // Handles run before the out clip starts, and the list is emptied, so later frames during
        // the out clip find nothing to run again.
        InvokeCompleteHandle();

        HideByAnim();
    }
    public override void AfterHide()
    {
        base.AfterHide();
        _animSpin.Stop();
        TimerManager.Instance.UpdateDelegateEvent -= Update;
        //Stop LoadingPoint check
        _isOpenLoadingPointCheck = false;
        UIManager.Instance.OpenEventSystem();
    }

    #endregion

    #region  Data  Operation
    public void ShowByAnim()
    {
        Show();
        _anim.Play(ANIM_NAME_IN);
    }
    void HideByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
        // Marks the out clip as running so PaddingLodingPoint can interrupt it.
        _isPlayingHideAnim = true;
    }
    void OnShowAnimEnd()
    {
        PlayAnimWaiting();
        //函数调用至此代表已经进入了Loading状态
        _isOpenLoadingPointCheck = true;
    }
    void OnHideAnimEnd()
    {
        Hide();
    }
    /// <summary>
    /// 播放动画至等待处
    /// </summary>
    void PlayAnimWaiting()
    {
        _anim.Play(ANIM_NAME_WAIT);
        _animSpin.Play(ANIM_NAME_SPIN);
        _isPlayingHideAnim = false;
    }
    /// <summary>
    /// 当上一次隐藏动画结束时在返回调用
    /// </summary>
    void InvokeOnHideAnimEndHandle()
    {
        if (_onHideAnimEndCallBack != null)
        {
            _onHideAnimEndCallBack();
        }
    }
    public LoadingPoint PaddingLodingPoint()
    {
        LoadingPoint loadingPointHandle = new LoadingPoint();
        //Add LodingPoint To LodingPoint List
        _listLoadingPoint.Add(loadingPointHandle);
        //如果当前是隐藏状态
        if (!IsVisble)
        {
            // The point is already in the list, and polling begins only after the in clip, so a
            // point completed in the meantime is still handled.
            ShowByAnim();
        }
        //如果当前正在隐藏中 将其中断 如果打开了LoadingPoint 会回调函数被ShowAnim动画内的事件函数调用
        else if (_isPlayingHideAnim)
        {
            //清空回调函数
            _onHideAnimEndCallBack = null;
            //取消隐藏动画的继续播放
            _anim.Stop(ANIM_NAME_OUT);
            // Returning to the wait clip clears _isPlayingHideAnim. The polling flag is still true
            // from the earlier show, so checking resumes at once without another in-clip event.
            PlayAnimWaiting();
        }

        return loadingPointHandle; ;
    }
    /// <summary>
    /// 统一处理已经完成的LoadingPoint
    /// </summary>
    public void InvokeCompleteHandle()
    {
        // Runs each point's handle in the order the points were handed out; points completed
        // without a handle run nothing.
        for (int i = 0; i < _listLoadingPoint.Count; i++)
        {
            _listLoadingPoint[i].InvokeCompeleteHandle();
        }
        _listLoadingPoint.Clear();
    }
    #endregion
}

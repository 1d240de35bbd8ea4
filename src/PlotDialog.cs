/*
 * Runs a chain of story text panels, optionally ending in one or two choice buttons. PaddingPlot
 * stores the content, callbacks and button labels in fields. If the panel is hidden, Show leads to
 * AfterShow, which writes the stored text at once. If it is already visible, the change animation
 * plays and its mid-clip event writes the text instead. The next button follows NextPlotId through
 * UtilsTools.FindPlotContent. At the end of the chain the out animation's event calls Hide, which
 * runs the end handler and any choice actions still set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlotDialog : BaseDialog<PlotDialog>
{
    /// <summary>
    /// Seconds the next button stays non-interactable after each text refresh, so a fast click
    /// cannot skip text that has only just appeared.
    /// </summary>
    private const float DELAY_ALLOW_CLICK = 2f;

    private OnPlotEndHandle _onPlotEndHandle;
    // 动画相关
    private const string ANIM_NAME_IN = "UI_Plot_In";
    private const string ANIM_NAME_OUT = "UI_Plot_Out";
    private const string ANIM_NAME_POLT_CHANGE = "UI_Plot_Change";

    //组件
    private Text _txtPrefix;
    private Text _txtName;
    private Text _txtContent;
    private GameObject _nextTips;
    private Animation _anim;
    /// <summary>
    /// Current plot entry. Its HaveNextPlot and NextPlotId decide what a next click does.
    /// </summary>
    private PlotContent _curContent;

    private Button _btnNext;
    private Button _btnConfirm1;
    private Button _btnConfirm2;

    private Text _txtBtn1;
    private Text _txtBtn2;

    // 当前剧情内容缓存
    private string _cachePlotDes;
    /// <summary>
    /// The text is held here rather than written straight to the labels, because it is applied
    /// later: by AfterShow on first display, or by the change animation's event while the panel is
    /// visible.
    /// </summary>
    private string _cachePrefix;
    private string _cacheName;

    /// <summary>
    /// A non-null action makes its button visible. Hide invokes every action still set, which is
    /// why a confirm click clears the other one.
    /// </summary>
    private Action _actionBtn1;
    private Action _actionBtn2;
    private string _strBtn1;
    private string _strBtn2;
    private bool _isHideNextBtn;

    public override void Init()
    {
        base.Init();
        _txtPrefix = PanelTran.Find("DialogBox/TxtPrefix").GetComponent<Text>();
        _txtName = PanelTran.Find("DialogBox/TxtPrefix/TxtName").GetComponent<Text>();
        _txtContent = PanelTran.Find("DialogBox/TxtContent").GetComponent<Text>();
        _anim = PanelTran.GetComponent<Animation>();

        _btnNext = PanelTran.Find("BtnNext").GetComponent<Button>();
        _nextTips = PanelTran.Find("DialogBox/ImgNext").gameObject;
        _btnConfirm1 = PanelTran.Find("DialogBox/Button1").GetComponent<Button>();
        _btnConfirm2 = PanelTran.Find("DialogBox/Button2").GetComponent<Button>();

        _txtBtn1 = PanelTran.Find("DialogBox/Button1/Text").GetComponent<Text>();
        _txtBtn2 = PanelTran.Find("DialogBox/Button2/Text").GetComponent<Text>();

        _btnNext.onClick.AddListener(() => { OnBtnClick(_btnNext); });
        _btnConfirm1.onClick.AddListener(() => { OnBtnClick(_btnConfirm1); });
        _btnConfirm2.onClick.AddListener(() => { OnBtnClick(_btnConfirm2); });

        AnimationEventLoader animInstance = AnimationEventLoader.BuildBind(_anim, false);
        // The out clip calls Hide, so the panel closes and the callbacks fire only when the exit
        // animation reaches that event. The change clip swaps the text halfway through its
        // transition.
        animInstance.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, Hide);
        animInstance.AddAnimationEvent(_anim.GetClip(ANIM_NAME_POLT_CHANGE), 0.5f, ShowCachePlotTxt);
    }
    //动画显示
    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        // Only the intro animation starts here; the text is filled in AfterShow.
        _anim.Play(ANIM_NAME_IN);
    }

    //关闭动画中的隐藏
    public override void CanvasHideLogic()
    {
        if (_anim != null) { _anim.Stop(); }
        base.CanvasHideLogic();
    }

    //显示面板之后
    public override void AfterShow()
    {
        //剧情文本赋值
        base.AfterShow();
        _nextTips.SetActive(true);
        // On first display no change animation plays, so the cached text must be written here
        // directly.
        ShowCachePlotTxt();
    }

    //判断按钮显示或隐藏
    void SetBtnShowOrHide()
    {
        // Next is hidden only when isHideBtnNext was passed as true. Each confirm button is shown
        // exactly when its action is non-null.
        if (_isHideNextBtn)
        {
            _btnNext.gameObject.SetActive(false);
        }
        else {
            _btnNext.gameObject.SetActive(true);
        }
        if (_actionBtn1 != null)
        {
            _btnConfirm1.gameObject.SetActive(true);
        }
        else {
            _btnConfirm1.gameObject.SetActive(false);
        }
        if (_actionBtn2 != null)
        {
            _btnConfirm2.gameObject.SetActive(true);
        }
        else {
            _btnConfirm2.gameObject.SetActive(false);
        }
    }

    //面板隐藏之后
    public override void AfterHide()
    {
        base.AfterHide();
        _nextTips.SetActive(false);
    }

    //按钮事件
    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);

        if (btn == _btnNext)
        {
            if (_curContent.HaveNextPlot)
            {
                // Moves one step along the chain. The looked-up entry replaces the text, while the
                // callbacks and button setup from PaddingPlot stay as they were.
                PlotContent plotContent = UtilsTools.FindPlotContent(_curContent.NextPlotId);
                //更改面板显示
                PaddingNextPlot(plotContent);
            }
            else {
                // At the end of the chain with a choice pending, a next click does nothing, so the
                // player has to pick a confirm button.
                if(_actionBtn1 != null || _actionBtn2 != null) { return; }
                HideByAnim();
            }
            
        }
        else if(btn == _btnConfirm1)
        {   
            // Clearing the other action leaves only the chosen one for Hide. For example, if both
            // actions are set and Button1 is clicked, Hide runs only _actionBtn1.
            _actionBtn2 = null;
            HideByAnim();
        }
        else if (btn == _btnConfirm2)
        {   
            _actionBtn1 = null;
            HideByAnim();
        }
    }

    //隐藏面板通过动画事件
    void HideByAnim() {
        // The out animation plays only while visible. Otherwise nothing happens, so Hide and the
        // callbacks are not reached from here.
        if (IsVisble)
        {
            _anim.Play(ANIM_NAME_OUT);
        }
    }

    //基础面板的隐藏方法
    public override void Hide() {
        // Order after the base hide: the end handler, then action 1, then action 2. The fields are
        // not cleared here, so they keep their values until the next PaddingPlot.
        base.Hide();
        if(_onPlotEndHandle != null)
        {
            _onPlotEndHandle.Invoke();
        }
        if (_actionBtn1 != null)
        {
            _actionBtn1.Invoke();
        }
        if (_actionBtn2 != null)
        {
            _actionBtn2.Invoke();
        }
       
    }

    #region 外部调用方法，传入剧情配置文件中的实体即可
    //切换剧情
    public void PaddingPlot(PlotContent content, OnPlotEndHandle onPlotEndHandle = null,
        Action actionBtn1 = null, Action actionBtn2 = null, bool isHideBtnNext = false, string strBtn1 = "", string strBtn2 = "")
    {
        // Every call overwrites all stored state, and omitted arguments reset it. For example,
        // passing only content gives no confirm buttons, a visible next button, empty button
        // labels and no end handler.
        _actionBtn1 = actionBtn1;
        _actionBtn2 = actionBtn2;
        _strBtn1 = strBtn1;
        _strBtn2 = strBtn2;
        _isHideNextBtn = isHideBtnNext;
        _curContent = content;
        _onPlotEndHandle = onPlotEndHandle;
        _cachePlotDes = _curContent.PlotDes;
        _cachePrefix = _curContent.Prefix;
        _cacheName = _curContent.Name;
        if (_isVisible)
        {
            //动画切换
            _anim.Play(ANIM_NAME_POLT_CHANGE);
        }
        else {
            Show(true);
        }
    }
    #endregion
    //切换下一段剧情
    void PaddingNextPlot(PlotContent content)
    {
        // Unlike PaddingPlot, only the content and text change here. The callbacks, labels and
        // hide flag carry over from the call that started the chain.
        _curContent = content;
        _cachePlotDes = _curContent.PlotDes;
        _cachePrefix = _curContent.Prefix;
        _cacheName = _curContent.Name;
        //动画切换
        if (_isVisible)
        {
            //动画切换
            _anim.Play(ANIM_NAME_POLT_CHANGE);
        }
        else {
            Show(true);
        }
    }
    //设置缓存中的文本和下一段按钮（动画中调用）
    void ShowCachePlotTxt()
    {
        // Called from AfterShow or from the change animation event. Next is disabled before the
        // text changes and re-enabled by the timer DELAY_ALLOW_CLICK seconds later.
        SetBtnShowOrHide();
        _btnNext.interactable = false;

        _txtBtn1.text = _strBtn1;
        _txtBtn2.text = _strBtn2;

        _txtContent.text = _cachePlotDes;
        _txtPrefix.text = _cachePrefix;
        _txtName.text = _cacheName;
        //2s后可以点击下一段
        TimerManager.Instance.AddDelayInvoke(DELAY_ALLOW_CLICK, () => { _btnNext.interactable = true; });
    }
    /// <summary>
    /// Signature of the end-of-plot callback that Hide invokes.
    /// </summary>
    public delegate void OnPlotEndHandle();
}

/*
 * Shows a chain of guide explanation pages, each with text, an image and a button whose label
 * comes from one of two language keys depending on whether another page follows. ShowGuideExplain
 * stores the page and an optional end callback. It either opens the dialog or, if the dialog is
 * already open, plays a change animation that swaps the content halfway through. The OK button
 * steps through pages by NextGuideExplainId; on the last page it plays the out animation, whose
 * event hides the dialog, and runs the callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using EZFramework;

public class GuideExplainDialog : BaseDialog<GuideExplainDialog>
{
    #region 静态变量

    #region Delegate

    public delegate void OnGuideExplainEndHandle();
    #endregion
    #endregion

    #region 成员变量

    /// <summary>
    /// Set by ShowGuideExplain and cleared after it runs on the last page, so it fires at most once
    /// per call; a new call replaces an unrun callback without invoking it.
    /// </summary>
    private OnGuideExplainEndHandle _onGuideExplainEndHandle;

    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";
    private const string ANIM_NAME_CHANGE_GUIDE_EXPLAIN = "ChangeGuideExplain";
    //标题
    private Text _txtTitle;

    //截图
    private Image _imgGuide;
    //描述
    private Text _txtExplain;

    //按钮
    private Text _txtBtnOk;
    //按钮
    private MultiImageButton _btnOk;

    private Animation _anim;
    private Animation _animChangeExplain;

    //当前引导内容
    private GuideExplainContent _curContent;

    private CanvasGroup _explainInfoCanvasGroup;
    #endregion

    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _imgGuide = PanelTran.Find("Window/ExplainInfo/ImgGuide").GetComponent<Image>();
        _txtExplain = PanelTran.Find("Window/ExplainInfo/TxtContent").GetComponent<Text>();
        _txtBtnOk = PanelTran.Find("Window/ExplainInfo/BtnOk/TxtBtn").GetComponent<Text>();
        _btnOk = PanelTran.Find("Window/ExplainInfo/BtnOk").GetComponent<MultiImageButton>();
        _explainInfoCanvasGroup = PanelTran.Find("Window/ExplainInfo").GetComponent<CanvasGroup>();
        _anim = PanelTran.GetComponent<Animation>();
        _animChangeExplain = PanelTran.Find("Window/ExplainInfo").GetComponent<Animation>();
        _btnOk.onClick.AddListener(() =>
        {
            OnBtnClick(_btnOk);
        });

        // Animation events: Hide fires at time 1 of the out clip, and the content swap fires at
        // time 0.5 of the change clip, while the explain area is mid-transition.
        var _animEventLoader = AnimationEventLoader.BuildBind(_anim);
        _animEventLoader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, Hide);

        var _animChangeEventLoader = AnimationEventLoader.BuildBind(_animChangeExplain);
        _animChangeEventLoader.AddAnimationEvent(_animChangeExplain.GetClip(ANIM_NAME_CHANGE_GUIDE_EXPLAIN),0.5f,OnAnimChangeExplainMid);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_IN);
    }

    public override void CanvasHideLogic()
    {
        // Both animations are stopped before the base hide logic, so a clip left playing does not
        // go on to reach its Hide or swap event.
        if(_anim != null)
        {
            _anim.Stop();
        }
        if(_animChangeExplain != null)
        {
            _animChangeExplain.Stop();
        }
        base.CanvasHideLogic();
    }


    public override void AfterShow()
    {
        base.AfterShow();
        _txtTitle.text = LanguageManager.Instance.GetValue(1023001);
        // Restores full alpha on the explain area and re-enables the button on every opening,
        // since ShowNextGuideExplain disables it until the swap event.
        _explainInfoCanvasGroup.alpha = 1;
        _btnOk.interactable = true;
        // Content set by ShowGuideExplain before Show is drawn here; with none set, the previous
        // labels stay.
        if(_curContent != null)
        {
            ShowExplainInfo();
        }
    }


    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if(_btnOk)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // With a following page, the next content is looked up by id and swapped in by
            // animation; otherwise the dialog animates out and the end callback runs.
            if(_curContent!= null && _curContent.HaveNext)
            {
                ShowNextGuideExplain(UtilsTools.FindGuideExplainContent(_curContent.NextGuideExplainId));
            }
            else
            {
                HideByAnim();
                if (_onGuideExplainEndHandle != null)
                {
                    _onGuideExplainEndHandle();
                }
                _onGuideExplainEndHandle = null;
            }
        }
    }

    private void HideByAnim()
    {
        // Plays the out clip only while visible; that clip's event at time 1 then calls Hide.
        if(IsVisble)
        {
            _anim.Play(ANIM_NAME_OUT);
        }
    }

    //动画执行到一半时切换
    private void OnAnimChangeExplainMid()
    {
        // Runs from the change clip's event: it draws the new content, then re-enables the button
        // that ShowNextGuideExplain disabled.
        if(_curContent != null)
        {
            ShowExplainInfo();
        }
        if(!_btnOk.interactable)
        {
            _btnOk.interactable = true;
        }
    }


    public void ShowGuideExplain(GuideExplainContent content, OnGuideExplainEndHandle onGuideExplainEndHandle = null)
    {
        _curContent = content;
        _onGuideExplainEndHandle = onGuideExplainEndHandle;
        // If already open, the content is swapped in place with the change animation; if closed,
        // Show runs, and its AfterShow draws _curContent directly without the change animation.
        if (_isVisible)
        {
            ShowNextGuideExplain(_curContent);
        }
        else
        {
            Show();
        }
    }

    //刷新下一个引导
    private void ShowNextGuideExplain(GuideExplainContent nextContent)
    {
        _curContent = nextContent;
        _animChangeExplain.Play(ANIM_NAME_CHANGE_GUIDE_EXPLAIN);
        // Disabled until OnAnimChangeExplainMid, so repeated presses cannot skip pages while the
        // clip plays.
        _btnOk.interactable = false;
    }

    private void ShowExplainInfo()
    {
        //设置引导文字
        _txtExplain.text = _curContent.ExplainTxt;
        //设置引导图片
        _imgGuide.sprite = UtilsTools.LoadSprite(_curContent.ImagePath);
        //按钮判断
        if (_curContent.HaveNext)
        {
            // The label key depends on HaveNext: one key when another page follows, another on the
            // last page.
            _txtBtnOk.text = LanguageManager.Instance.GetValue(1023002);
        }
        else
        {
            _txtBtnOk.text = LanguageManager.Instance.GetValue(1023003);
        }
    }
}

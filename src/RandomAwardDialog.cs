/*
 * Shows a reward popup only some of the time when asked, offering either money or energy in return
 * for watching a video. RandomShow decides whether a request actually shows the panel. AfterShow
 * picks the reward kind at random, and a watched video grants it, shows a notice and plays the out
 * animation. The out animation's event calls Hide. The LimitButton's count-zero callback hides the
 * panel at once without the animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RandomAwardDialog : BaseDialog<RandomAwardDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_Role_In";
    private const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    private Text _txtTitle;
    private Text _txtCenterTips;

    private Button _btnClose;
    /// <summary>
    /// The watch button is a LimitButton set to the Random type. Its clicks go through LimitClick,
    /// and running out of count calls OnCountZero.
    /// </summary>
    private LimitButton _btnWatchAd;

    private Animation _anim;
    private GameObject _goMoney;
    private GameObject _goEnergy;
    private Text _txtMoneyValue;
    private Text _txtEneryValue;

    private bool _isShowMoney;
    private bool _isAdShow = true;
    private bool _hasTime = true;
    /// <summary>
    /// Consecutive requests that skipped the popup. Once this reaches 2, the next eligible request
    /// shows it for certain.
    /// </summary>
    private int _dispearCount;
    /// <summary>
    /// True right after a popup, so the following request is swallowed and two requests in a row
    /// never both show.
    /// </summary>
    private bool _hasPopUp;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtCenterTips = PanelTran.Find("Window/DetailInfo/TxtContent").GetComponent<Text>();

        _goMoney = PanelTran.Find("Window/DetailInfo/InfoMoney").gameObject;
        _goEnergy = PanelTran.Find("Window/DetailInfo/InfoEnergy").gameObject;

        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();
        _txtMoneyValue = PanelTran.Find("Window/DetailInfo/InfoMoney/TxtValue").GetComponent<Text>();
        _txtEneryValue = PanelTran.Find("Window/DetailInfo/InfoEnergy/TxtValue").GetComponent<Text>();

        _btnWatchAd = PanelTran.Find("Window/BtnLayout/BtnWatchAd").GetComponent<LimitButton>();
        _btnWatchAd.OnCountZeroEvent = OnCountZero;
        _btnWatchAd.SetButtonType(LimitButton.LimitButtonType.Random);
        _anim = PanelTran.GetComponent<Animation>();

        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });
        _btnWatchAd.LimitClick(() => { OnBtnClick(_btnWatchAd); });

        AnimationEventLoader animInstance = AnimationEventLoader.BuildBind(_anim, false);
        animInstance.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnHideAnimEnd);
    }

    void OnCountZero()
    {
        _hasTime = false;
        Hide();
        Debug.Log(111);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        PlayAnimIn();
    }

    public override void CanvasHideLogic()
    {
        if (_anim != null) { _anim.Stop(); }
        base.CanvasHideLogic();
    }

    public void RandomShow()
    {
        if(_hasPopUp)
        {
            _hasPopUp = false;
            return;
        }
        // Range(1, 6) returns 1 to 5, so each eligible request shows the panel with a one-in-five
        // chance. Trace from zero: miss (count 1), miss (count 2), then a forced show that resets
        // the count, then the next request is skipped by _hasPopUp.
        if(_dispearCount < 2)
        {
            int randNum = UnityEngine.Random.Range(1, 6);
            if(randNum != 1)
            {
                _dispearCount++;
                return;
            }
            _hasPopUp = true;
            _dispearCount = 0;
        }
        else
        {
            _hasPopUp = true;
            _dispearCount = 0;
        }
        base.Show();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        
        _txtTitle.text = LanguageManager.Instance.GetValue(9004001);
        _txtCenterTips.text = LanguageManager.Instance.GetValue(9004002);

        _btnWatchAd.SetText = LanguageManager.Instance.GetValue(9004003);

        // The labels match the grant in OnBtnClick: 100 * 2 shows "200" for AddMoney(200), and "3"
        // matches AddEnergy(3).
        _txtMoneyValue.text = (100 * 2).ToString();
        _txtEneryValue.text = 3.ToString();
        _goMoney.SetActive(false);
        _goEnergy.SetActive(false);
        // With energy at or below zero the reward is always energy. Otherwise Range(0, 2) returns
        // 0 or 1, giving an even chance of money.
        if(SaveDataManager.Instance.Energy <= 0)
        {
            _isShowMoney = false;
        }
        else
        {
            int randNum = UnityEngine.Random.Range(0, 2);
            if (randNum == 0)
            {
               _isShowMoney = true;
            }
            else
            {
                _isShowMoney = false;
            }
        }
        if(_isShowMoney)
        {
            _goMoney.SetActive(true);
        }
        else
        {
            _goEnergy.SetActive(true);
        }        
        if(_isAdShow)
        {
            AlneNorAdManager.Instance.TrackEvent("3i4bxc");
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();

    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
        if (btn == _btnClose)
        {
            HideByAnim();
        }
        else if(btn == _btnWatchAd)
        {
            // The reward is read from _isShowMoney at the moment the video callback runs, so it
            // matches the kind AfterShow displayed.
            AlneNorAdManager.Instance.ShowVideo("video", (onFinish) =>
            {
                if (_isShowMoney)
                {
                    SaveDataManager.Instance.AddMoney(200);
                }
                else
                {
                    SaveDataManager.Instance.AddEnergy(3);
                }
                BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(8002005));
                HideByAnim();
            });
        }
    }

    void PlayAnimIn()
    {
        _anim.Play(ANIM_NAME_IN);
    }

    void HideByAnim()
    {
        // The exit animation plays only while visible, so a second close click during hiding does
        // not restart the clip.
        if (_isVisible)
        {
            _anim.Play(ANIM_NAME_OUT);
        }
    }

    void OnHideAnimEnd()
    {
        Hide();
    }
}

/*
 * Shows the endless mode's live status: a countdown text, two fill bars and the score, all read
 * from an EndlessPickPatientMission passed in through ShowBindMission. While visible, it
 * subscribes to the mission's score-change event and to the timer manager's per-frame update.
 * AfterHide unsubscribes from both, so refreshes happen only while the dialog is shown. The
 * countdown text starts flashing once the remaining time reaches a threshold.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无尽病人界面
/// </summary>
public class EndlessPickPatientMissionInfoDialog : BaseDialog<EndlessPickPatientMissionInfoDialog>
{
    private const float FLASH_TIME = 0.5f;
    /// <summary>
    /// When CountDown is at or below 30, the countdown text flashes. Above 30, flashing is turned
    /// off again on the next refresh.
    /// </summary>
    private const int CHECK_FLASH_TIME = 30;
    private const string ANIM_NAME_IN = "UI_ModeInfo_In";
    private const string ANIM_NAME_OUT = "UI_ModeInfo_Out"; 

    private static Color FlashTimeColorPrimitive = new Color((float)0xB9 / 0xFF, (float)0xB9 / 0xFF, (float)0xB9 / 0xFF, 1);
    private static Color FlashTimeColorChange = Color.red;
    private Text _txtCountDown;
    private Animation _anim;
    private EndlessPickPatientMission _mission;
    private FlashTxt _flashTxtCountDown;
    private Image _imgBarleft;
    private Image _imgBarRight;
    private Text _txtScoreTitle;
    private Text _txtScore;

    public override void Init()
    {
        base.Init();
        _txtCountDown = PanelTran.Find("InfoTime/UITitle/TxtTime").GetComponent<Text>();
        _flashTxtCountDown = new FlashTxt(_txtCountDown, FlashTimeColorPrimitive, FlashTimeColorChange, FLASH_TIME);
        _imgBarleft = PanelTran.Find("InfoTime/UIProgBar/BarLeft").GetComponent<Image>();
        _imgBarRight = PanelTran.Find("InfoTime/UIProgBar/BarRight").GetComponent<Image>();
        _txtScoreTitle = PanelTran.Find("InfoTarget/TxtScoreTitle").GetComponent<Text>();
        _txtScore = PanelTran.Find("InfoTarget/TxtScore").GetComponent<Text>();

        _anim = PanelTran.GetComponent<Animation>();
        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim);
        // Hide is triggered by the end of the out clip instead of being called directly.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, Hide);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_IN);
    }

    public override void CanvasHideLogic()
    {
        if (_anim != null)
            _anim.Stop();

        base.CanvasHideLogic();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _txtScoreTitle.text = LanguageManager.Instance.GetValue(1019002);
        RefreshScore();

        // _mission is used here without a null check, so ShowBindMission must have set it before
        // this runs.
        _mission.OnScoreChangeEvent += RefreshScore;
        TimerManager.Instance.UpdateDelegateEvent += Update;
    }

    public override void AfterHide()
    {
        base.AfterHide();
        if (_mission != null)
            _mission.OnScoreChangeEvent -= RefreshScore;
        // Mirrors the subscription in AfterShow. Without it, the hidden dialog would keep
        // refreshing every frame.
        TimerManager.Instance.UpdateDelegateEvent -= Update;
    }

    public override void Update()
    {
        base.Update();
        RefreshTimeInfo();
    }

    private void RefreshTimeInfo()
    {
        if (_mission != null)
        {
            // F1 keeps one decimal place, so a CountDown of 12.34 is shown as "12.3".
            _txtCountDown.text = LanguageManager.Instance.GetValueToFormat(1019001, _mission.CountDown.ToString("F1"));
            if (_mission.CountDown <= CHECK_FLASH_TIME)
                _flashTxtCountDown.OpenFlash();
            else
                _flashTxtCountDown.CloseFlash();

            // Both bars share one fraction. For example, CountDown 45 with an upper limit of 90
            // gives 0.5, so both bars are half filled.
            float frac = _mission.CountDown / _mission.CountDownUpperLimit;
            _imgBarleft.fillAmount = frac;
            _imgBarRight.fillAmount = frac;
        }
    }

    private void RefreshScore()
    {
        _txtScore.text = _mission.Score.ToString();
    }

    public void ShowBindMission(EndlessPickPatientMission mission)
    {
        _mission = mission;
        Show();
    }
}

/*
 * Result window for the endless patient-picking mode, opened with the finished mission through
 * ShowAndBindMission. AfterShow requests an interstitial ad and plays a money sound. Half a second
 * later it plays a money effect, which AfterHide stops. It then fills localized labels and, when a
 * mission is bound, the record, the new-record flag, the final score and the reward earned for
 * that score. The close and confirm buttons both play the exit clip and return to the main menu;
 * the exit clip's end event hides the window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无尽病人模式的结算页面
/// </summary>
public class EndlessPickPatientSettleDialog : BaseAdDialog<EndlessPickPatientSettleDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_Role_In";
    private const string ANIM_NAME_OUT = "UI_Window_Role_Out";

    private Text _txtTitle;
    private Text _txtLevelMode;
    private Text _txtRecordTitle;
    private Text _txtRecordValue;
    private Text _txtNewRecord;
    private Text _txtItemName;
    private Text _txtItemCount;
    private MultiImageButton _btnConfirm;
    private Text _txtInfo;
    private Text _txtTips;
    private Text _txtBtnConfirm;
    private Button _btnClose;
    private Animation _anim;
    private EndlessPickPatientMission _mission;
    private FxObject _fxGetMoney;
    private Transform _fxGetMoneyPos;

    public override void Init()
    {
        base.Init();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtLevelMode = PanelTran.Find("Window/TxtLevelInfo").GetComponent<Text>();
        _txtRecordTitle = PanelTran.Find("Window/TxtLevelInfo/TxtRecord").GetComponent<Text>();
        _txtRecordValue = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue").GetComponent<Text>();
        _txtNewRecord = PanelTran.Find("Window/TxtLevelInfo/TxtRecord/TxtValue/TxtNewRecord").GetComponent<Text>();
        _txtItemName = PanelTran.Find("Window/InfoBonus/TxtTitle").GetComponent<Text>();
        _txtItemCount = PanelTran.Find("Window/InfoBonus/TxtValue").GetComponent<Text>();
        _btnConfirm = PanelTran.Find("Window/BtnConfirm").GetComponent<MultiImageButton>();
        _txtInfo = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();
        _txtTips = PanelTran.Find("Window/TxtContent").GetComponent<Text>();
        _txtBtnConfirm = PanelTran.Find("Window/BtnConfirm/TxtBtn").GetComponent<Text>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();
        _fxGetMoneyPos = PanelTran.Find("UIEffect/GetMoneyFxPos");
        _anim = PanelTran.GetComponent<Animation>();
        _btnClose.onClick.AddListener(() => OnBtnClick(_btnClose));
        _btnConfirm.onClick.AddListener(() => OnBtnClick(_btnConfirm));
        //动画事件
        AnimationEventLoader loader = AnimationEventLoader.BuildBind(_anim);
        // Only the exit clip gets an event. Its end calls OnAnimOutEnd, which hides the window.
        loader.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnAnimOutEnd);
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
        _anim.Play(ANIM_NAME_IN);
    }

    public override void CanvasHideLogic()
    {
        base.CanvasHideLogic();
        // Here the base hide logic runs before the clip is stopped, the reverse order of the other
        // endless dialogs.
        if (_anim != null)
            _anim.Stop();
    }

    public override void AfterShow()
    {
        base.AfterShow();
        AfterShow(AdType.Interstitial, "pause");
        // Unlike the pause window, no counter gates this ad, so it is requested on every show.
        AlneNorAdManager.Instance.ShowInterstitial(AlneNorSdk.PAGE_SUCCESS);
        UISounds.Instance.PlaySound(UISounds.UISoundType.GetMoney);
        // The effect is spawned 0.5 s later through the timer manager. Its handle is kept so
        // AfterHide can stop it.
        TimerManager.Instance.AddDelayInvoke(0.5f, delegate()
         {
             _fxGetMoney = FxControlManager.Instance.PlayFx(2001001, _fxGetMoneyPos, UnityEngine.Vector3.zero);
         });
        _txtTitle.text = LanguageManager.Instance.GetValue(1003001);
        _txtLevelMode.text = LanguageManager.Instance.GetValue(1003002);
        _txtRecordTitle.text = LanguageManager.Instance.GetValue(1003003);
        _txtNewRecord.text = LanguageManager.Instance.GetValue(1003004);
        _txtItemName.text = LanguageManager.Instance.GetValue(1003005);
        _txtTips.text = LanguageManager.Instance.GetValue(1003006);
        _txtBtnConfirm.text = LanguageManager.Instance.GetValue(1003008);

        // Without a bound mission, only the fixed labels are filled. Record, score and reward keep
        // whatever text they had before.
        if (_mission != null)
        {
            TaskInfo taskInfo = PlayerData.Instance.CurTaskInfo;
            TaskContent taskContent = taskInfo.Content;
            // The new-record label appears only when the mission flags the run as a new record.
            // The record value itself comes from the stored task info.
            _txtNewRecord.gameObject.SetActive(_mission.IsNewRecord);
            _txtRecordValue.text = taskInfo.Record.ToString();

            _txtInfo.text = LanguageManager.Instance.GetValueToFormat(1003007, _mission.Score.ToString());
            // Reward count for the final score, inserted as text into a localized format string.
            int reward = SaveDataManager.Instance.GetTaskAwardItemCount(taskContent, _mission.Score);
            _txtItemCount.text = LanguageManager.Instance.GetValueToFormat(1003009, reward.ToString());
        }
    }

    public override void AfterHide()
    {
        base.AfterHide();
        // Stops the effect and clears the handle, so a later show starts a fresh one.
        if (_fxGetMoney != null)
        {
            _fxGetMoney.Stop();
            _fxGetMoney = null;
        }
    }

    private void OnBtnClick(Button btn)
    {
        // Close and confirm run the same steps: click sound, exit clip, then the return to the
        // main menu. The return starts right away instead of waiting for the clip to end.
        if (btn == _btnClose)
        {
            //1.
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
            UtilsTools.MissionBackMainMenu(false, 100, true);
        }
        else if (btn == _btnConfirm)
        {
            //1.
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            //2.
            HideByAnim();
            UtilsTools.MissionBackMainMenu(false, 100, true);
        }
    }

    public void HideByAnim()
    {
        // Unlike the pause window, there is no visibility check here, so each call restarts the
        // exit clip.
        _anim.Play(ANIM_NAME_OUT); //动画事件调用Hide
    }

    private void OnAnimOutEnd()
    {
        Hide();
    }

    public void ShowAndBindMission(EndlessPickPatientMission endlessPickPatientMission)
    {
        // The mission is bound before Show() so that AfterShow can read it.
        _mission = endlessPickPatientMission;
        Show();
    }
}

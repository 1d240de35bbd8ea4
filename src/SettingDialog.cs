/*
 * Lets the player edit sound, language, control mode and traffic flow, holding the edits in local
 * fields and toggles until Save writes them. AfterShow localizes every label, and InitSettingShow
 * reloads the current values from PlayerPrefsTools, LanguageManager and SaveDataManager, so edits
 * closed without saving are discarded on the next show. On Save, sound and control mode are
 * written only when they changed, a changed traffic flow is stored and announced through
 * OnTrafficFlowSettingChangeEvent, and a language change hides all dialogs and reopens the main
 * menu instead of animating this window out. Close animations end in Hide through an event bound
 * to the out clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingDialog : BaseDialog<SettingDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    /// <summary>
    /// These are the inclusive upper bounds of the first four traffic-flow bands; slider values
    /// above TRAFFIC_FLOW_MORE fall into a fifth band.
    /// </summary>
    private const float TRAFFIC_FLOW_FEW = 0.2f;//车流量少
    private const float TRAFFIC_FLOW_LESS = 0.4f;//车流量 偏少
    private const float TRAFFIC_FLOW_GENEERAL = 0.6f;//车流量 一般
    private const float TRAFFIC_FLOW_MORE = 0.8f;//车流量 多


    public delegate void OnTrafficFlowSettingChangeEventHandle();

    /// <summary>
    /// Raised only from Save, and only after a changed slider value has been written to
    /// PlayerPrefsTools.
    /// </summary>
    public event OnTrafficFlowSettingChangeEventHandle OnTrafficFlowSettingChangeEvent; 

    private Text _txtTitle;
    private Text _txtSoundTitle;
    private Text _txtLanguageChooseTitle;
    private Text _txtControlModeTitle;
    private Text _txtTips;

    private MultiImageButton _btnSound;
    private Text _txtBtnSound;
    private Text _txtSoundOn;
    private Text _txtSoundOff;

    private Toggle _togChinese;
    private Toggle _togEnglish;

    private Toggle _togControlModeEmulation;
    private Toggle _togControlModeLine;
    private Toggle _togControlModeButton;

    private Toggle _togControlModeGravity;
    

    /// <summary>
    /// _btnRedeemCenter and _btnSaveCenter are centered duplicates of _btnRedeem and _btnSave;
    /// SetBtnShow shows one set or the other.
    /// </summary>
    private MultiImageButton _btnAboutUs;
    private MultiImageButton _btnRedeem;
    private MultiImageButton _btnRedeemCenter;
    private MultiImageButton _btnSave;
    private MultiImageButton _btnSaveCenter;

    private Text _txtBtnAboutUs;
    private Text _txtBtnRedeem;
    private Text _txtBtnSave;
    private Text _txtBtnRedeemCenter;
    private Text _txtBtnSaveCenter;
    private Button _btnClose;

    private static Color SOUND_ON_COLOR = Color.white;
    /// <summary>
    /// The same white at alpha 100/255 (about 0.39), used to dim whichever of the ON/OFF labels is
    /// not selected.
    /// </summary>
    private static Color SOUND_OFF_COLOR = new Color(1f, 1f, 1f, 100f/255);

    private Animation _anim;

    private Slider _silderTrafficFlow;//车流量
    private Text _txtTrafficFlow;//车流量文本显示
    private Text _txtTrafficFlowLevel;//车流量等级文本

    /// <summary>
    /// These are working copies of the settings; they differ from the stored values until Save
    /// writes them.
    /// </summary>
    private bool _soundIsOn;
    private LanguageType _curLanguageType;
    private ControlMode _curControlMode;

    public override void Init()
    {
        base.Init();

        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtSoundTitle = PanelTran.Find("Window/SettingMusic/TxtInfo").GetComponent<Text>();
        _txtLanguageChooseTitle = PanelTran.Find("Window/SettingLanguage/TxtInfo").GetComponent<Text>();
        _txtControlModeTitle = PanelTran.Find("Window/SettingControl/TxtInfo").GetComponent<Text>();
        _txtTips = PanelTran.Find("Window/TxtInfo").GetComponent<Text>();

        _btnSound = PanelTran.Find("Window/SettingMusic/BtnMusic").GetComponent<MultiImageButton>();
        _txtBtnSound = PanelTran.Find("Window/SettingMusic/BtnMusic/TxtBtn").GetComponent<Text>();
        _txtSoundOn = PanelTran.Find("Window/SettingMusic/BtnMusic/Switch/TxtON").GetComponent<Text>();
        _txtSoundOff = PanelTran.Find("Window/SettingMusic/BtnMusic/Switch/TxtOFF").GetComponent<Text>();

        _togChinese = PanelTran.Find("Window/SettingLanguage/BtnCN").GetComponent<Toggle>();
        _togEnglish = PanelTran.Find("Window/SettingLanguage/BtnEN").GetComponent<Toggle>();

        _togControlModeEmulation = PanelTran.Find("Window/SettingControl/BtnControl1").GetComponent<Toggle>();
        _togControlModeLine = PanelTran.Find("Window/SettingControl/BtnControl2").GetComponent<Toggle>();
        _togControlModeButton = PanelTran.Find("Window/SettingControl/BtnControl3").GetComponent<Toggle>();
        _togControlModeGravity = PanelTran.Find("Window/SettingControl/BtnControl4").GetComponent<Toggle>();

        _btnAboutUs = PanelTran.Find("Window/BtnAboutMe").GetComponent<MultiImageButton>();
        _btnRedeem = PanelTran.Find("Window/BtnExchange").GetComponent<MultiImageButton>();
        _btnSave = PanelTran.Find("Window/BtnSave").GetComponent<MultiImageButton>();
        _btnRedeemCenter = PanelTran.Find("Window/BtnExchangeCenter").GetComponent<MultiImageButton>();
        _btnSaveCenter = PanelTran.Find("Window/BtnSaveCenter").GetComponent<MultiImageButton>();

        _txtBtnAboutUs = PanelTran.Find("Window/BtnAboutMe/TxtBtn").GetComponent<Text>();
        _txtBtnRedeem = PanelTran.Find("Window/BtnExchange/TxtBtn").GetComponent<Text>();
        _txtBtnRedeemCenter = PanelTran.Find("Window/BtnExchangeCenter/TxtBtn").GetComponent<Text>();
        _txtBtnSave = PanelTran.Find("Window/BtnSave/TxtBtn").GetComponent<Text>();
        _txtBtnSaveCenter = PanelTran.Find("Window/BtnSaveCenter/TxtBtn").GetComponent<Text>();

        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();

        _silderTrafficFlow = PanelTran.Find("Window/SettingTrafficFlow/SliderTrafficFlow").GetComponent<Slider>();
        _txtTrafficFlow = PanelTran.Find("Window/SettingTrafficFlow/TxtInfo").GetComponent<Text>();
        _txtTrafficFlowLevel = PanelTran.Find("Window/SettingTrafficFlow/TxtTrafficLevel").GetComponent<Text>();

        _anim = this.PanelTran.GetComponent<Animation>();

        var animEvent = AnimationEventLoader.BuildBind(_anim);
        // Close and Save only start the out clip; this event calls Hide through OnAnimOutEnd when
        // the clip plays.
        animEvent.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1, OnAnimOutEnd);

        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });
        _btnAboutUs.onClick.AddListener(() => { OnBtnClick(_btnAboutUs); });
        _btnRedeem.onClick.AddListener(() => { OnBtnClick(_btnRedeem); });
        // The centered duplicates pass the side buttons into OnBtnClick, so both copies of each
        // button take the same branch.
        _btnRedeemCenter.onClick.AddListener(() => { OnBtnClick(_btnRedeem); });
        _btnSave.onClick.AddListener(() => { OnBtnClick(_btnSave); });
        _btnSaveCenter.onClick.AddListener(() => { OnBtnClick(_btnSave); });
        _btnSound.onClick.AddListener(() => { OnBtnClick(_btnSound); });

        // Moving the slider only relabels the level; the value is stored on Save by
        // RefreshTrafficFlowSetting.
        _silderTrafficFlow.onValueChanged.AddListener((value) =>
        {
            RefreshTrafficFlowUIShow();
        });
        
    }

    public override void CanvasHideLogic()
    {
        base.CanvasHideLogic();
        if (_anim != null)
        {
            _anim.Stop();
        }
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _txtTitle.text = LanguageManager.Instance.GetValue(1001001);
        _txtSoundTitle.text = LanguageManager.Instance.GetValue(1001002);
        _txtBtnSound.text = LanguageManager.Instance.GetValue(1001003);
        _txtSoundOn.text = LanguageManager.Instance.GetValue(1001004);
        _txtSoundOff.text = LanguageManager.Instance.GetValue(1001005);
        _txtLanguageChooseTitle.text=LanguageManager.Instance.GetValue(1001006);
        _txtControlModeTitle.text = LanguageManager.Instance.GetValue(1001007);
        _txtTips.text = LanguageManager.Instance.GetValue(1001008);
        _txtBtnAboutUs.text = LanguageManager.Instance.GetValue(1001009);
        _txtBtnRedeem.text = LanguageManager.Instance.GetValue(1001010);
        _txtBtnRedeemCenter.text = LanguageManager.Instance.GetValue(1001010);
        _txtBtnSave.text = LanguageManager.Instance.GetValue(1001011);
        _txtBtnSaveCenter.text = LanguageManager.Instance.GetValue(1001011);
        _txtTrafficFlow.text = LanguageManager.Instance.GetValue(1001012);
        // Reloading here on every show resets any unsaved edits left from a previous visit.
        InitSettingShow();
    }

    /// <summary>
    /// True shows the About, Redeem and Save side buttons and hides the centered Redeem and Save;
    /// false does the reverse.
    /// </summary>
    private void SetBtnShow(bool state)
    {
        _btnAboutUs.gameObject.SetActive(state);
        _btnRedeem.gameObject.SetActive(state);
        _btnSave.gameObject.SetActive(state);
        _btnRedeemCenter.gameObject.SetActive(!state);
        _btnSaveCenter.gameObject.SetActive(!state);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }
    
    /// <summary>
    /// 初始化一些值
    /// </summary>
    private void InitSettingShow()
    {
        _soundIsOn = PlayerPrefsTools.SoundSwitchIsOn;
        _curLanguageType = LanguageManager.Instance.CurLanguageType;
        _curControlMode = SaveDataManager.Instance.CurControlMode;
        // Assigning the slider raises onValueChanged only when the value actually changes, so
        // RefreshTrafficFlowUIShow is still called explicitly below.
        _silderTrafficFlow.value = PlayerPrefsTools.TrafficFlow;
        RefreshSoundUIShow();
        RefreshLanguageUIShow();
        RefreshControlModeUIShow();
        RefreshTrafficFlowUIShow();
    }

    /// <summary>
    /// Toggles only the local flag and the label colors; PlayerPrefsTools is not touched until
    /// Save.
    /// </summary>
    private void SwitchSound()
    {
        _soundIsOn= !_soundIsOn;
        RefreshSoundUIShow();
    }

    private void RefreshSoundUIShow()
    {
        if (_soundIsOn)
        {
            _txtSoundOn.color= SOUND_ON_COLOR;
            _txtSoundOff.color = SOUND_OFF_COLOR;
        }
        else
        {
            _txtSoundOn.color = SOUND_OFF_COLOR;
            _txtSoundOff.color = SOUND_ON_COLOR;
        }
    }

    private void RefreshLanguageUIShow()
    {
        // Only the matching toggle is switched on, and none is switched off here; any other
        // language value leaves both toggles as they are.
        switch (_curLanguageType)
        {
            case LanguageType.Chinese:
                _togChinese.isOn = true;
                break;
            case LanguageType.English:
                _togEnglish.isOn = true;
                break;
        }
    }

    public void ShowByAnim()
    {
        Show();
        _anim.Play(ANIM_NAME_IN);
    }

    public void HideByAnim()
    {
        _anim.Play(ANIM_NAME_OUT);
    }

    /// <summary>
    /// Bound in Init to the out clip, so Hide runs after the close animation rather than when
    /// HideByAnim is called.
    /// </summary>
    private void OnAnimOutEnd()
    {
        Hide();
    }

    private void RefreshControlModeUIShow()
    {
        // Same pattern as the language toggles: a mode not listed here leaves all four toggles
        // unchanged.
        switch (_curControlMode)
        {
            case ControlMode.EmulationSteer:
                _togControlModeEmulation.isOn = true;
                break;
            case ControlMode.LineSteer:
                _togControlModeLine.isOn = true;
                break;
            case ControlMode.ButtonSteer:
                _togControlModeButton.isOn = true;
                break;
            case ControlMode.GravitySensor:
                _togControlModeGravity.isOn = true;
                break;
        }
    }

    /// <summary>
    /// The bands are ≤0.2, (0.2,0.4], (0.4,0.6], (0.6,0.8] and &gt;0.8, each with its own text key.
    /// Example: 0.5 fails the first two tests and passes the third, so it shows 1001015; exactly
    /// 0.2 takes the first band.
    /// </summary>
    private void RefreshTrafficFlowUIShow()
    {
        if (_silderTrafficFlow.value <= TRAFFIC_FLOW_FEW)
        {
            _txtTrafficFlowLevel.text = LanguageManager.Instance.GetValue(1001013);
        }
        else if (_silderTrafficFlow.value > TRAFFIC_FLOW_FEW && _silderTrafficFlow.value <= TRAFFIC_FLOW_LESS)
        {
            _txtTrafficFlowLevel.text = LanguageManager.Instance.GetValue(1001014);
        }
        else if (_silderTrafficFlow.value > TRAFFIC_FLOW_LESS && _silderTrafficFlow.value <= TRAFFIC_FLOW_GENEERAL)
        {
            _txtTrafficFlowLevel.text = LanguageManager.Instance.GetValue(1001015);
        }
        else if (_silderTrafficFlow.value > TRAFFIC_FLOW_GENEERAL && _silderTrafficFlow.value <= TRAFFIC_FLOW_MORE)
        {
            _txtTrafficFlowLevel.text = LanguageManager.Instance.GetValue(1001016);
        }
        else
        {
            _txtTrafficFlowLevel.text = LanguageManager.Instance.GetValue(1001017);
        }
    }
    
    private void RefreshTrafficFlowSetting()
    {
        // The floats are compared exactly; an identical value writes nothing and raises no event.
        if(PlayerPrefsTools.TrafficFlow != _silderTrafficFlow.value)//发生变化才进行改变
        {
            PlayerPrefsTools.SetTrafficFlow(_silderTrafficFlow.value);
            if (OnTrafficFlowSettingChangeEvent != null)
            {
                OnTrafficFlowSettingChangeEvent();
            }
        }
    }

    
/*---------------------逻辑事件处理---------------------*/

    #region Logic
    private void OnBtnClick(Button btn)
    {
        // Each branch plays the click sound itself, so a button not handled here stays silent.
        if (btn == _btnClose)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            HideByAnim();
        }
        else if (btn == _btnAboutUs)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            BaseDialog<AboutUsDialog>.Instance.ShowByAnim();
        }
        else if (btn == _btnRedeem)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            BaseDialog<RedeemDialog>.Instance.ShowByAnim();
        }
        else if (btn == _btnSave)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            // The sound switch is written only when the edited flag differs from the stored one.
            if (PlayerPrefsTools.SoundSwitchIsOn != _soundIsOn)
            {
                PlayerPrefsTools.SetSoundSwitch(_soundIsOn);
            }

            // Control mode and traffic flow are saved before the language branch, so they are kept
            // whichever way this click ends.
            RefreshControlMode();
            RefreshTrafficFlowSetting();

            LanguageType targetLanguage = GetCurChooseLanguageType();
            if (_curLanguageType != targetLanguage)
            {
                // A language change closes every dialog at once instead of animating this one out,
                // switches the language, then reopens the main menu.
                UIManager.Instance.HideAllDialog();
                LanguageManager.Instance.ChangeLanguageType(targetLanguage);
                BaseDialog<NewMainMenuDialog>.Instance.ShowByAnim();
            }
            else
            {
                HideByAnim();
            }
        }
        else if (btn == _btnSound)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
            SwitchSound();
        }
    }

    private void RefreshControlMode()
    {
        // The toggles are checked in the order Button, Emulation, Line, Gravity, and the first one
        // that is on wins; if none is on, EmulationSteer is used. The mode is written only when it
        // differs from _curControlMode.
        ControlMode curControl = ControlMode.EmulationSteer;
        if (_togControlModeButton.isOn)
        {
            curControl = ControlMode.ButtonSteer;
        }
        else if (_togControlModeEmulation.isOn)
        {
            curControl = ControlMode.EmulationSteer;
        }
        else if (_togControlModeLine.isOn)
        {
            curControl = ControlMode.LineSteer;
        }
        else if (_togControlModeGravity.isOn)
        {
            curControl = ControlMode.GravitySensor;
        }

        if (curControl != _curControlMode)
        {
            SaveDataManager.Instance.SetControlMode(curControl);
            _curControlMode = curControl;
        }
    }

    private LanguageType GetCurChooseLanguageType()
    {
        // Chinese wins if both toggles are on; English is also returned when neither is on.
        if (_togChinese.isOn)
        {
            return LanguageType.Chinese;
        }
        if (_togEnglish.isOn)
        {
            return LanguageType.English;
        }
        return LanguageType.English;
    }

    #endregion

}

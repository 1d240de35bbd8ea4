/*
 * Lets the player pick one of four driving control modes in a guide window. Init binds the four
 * buttons to OnBtnClick, and AfterShow fills every label from LanguageManager. A click saves the
 * chosen mode, sends a tracking event through AlneNorAdManager, applies the saved mode to
 * ControlDialog and hides the window. When the window was opened with Show(true), it also marks
 * the guide as complete and returns to the main menu.
 */
using EZFramework;
using UnityEngine;
using UnityEngine.UI;

public class GuideControlModeDialog : BaseDialog<GuideControlModeDialog>
{
    #region Variables

    //方向盘模式按钮
    private MultiImageButton _btnSteeringWheel;
    //线段模式按钮
	private MultiImageButton _btnLineSlider;
    //按键模式按钮
    private MultiImageButton _btnKeyPress;
    //重力感应按钮
    private MultiImageButton _btnGSensor;

    /// <summary>
    /// Labels are filled in AfterShow, so they are set again on every opening.
    /// </summary>
    private Text _txtTitle;
    private Text _txtInfo;
    private Text _txtTips;
    private Text _txtSteeringWheel;
    private Text _txtLineSlider;
    private Text _txtKeyPress;
    private Text _txtGSensor;

    //是否跳过引导
    private bool _isSkipGuide;
    #endregion

    public override void Init()
    {
        base.Init();

        _btnSteeringWheel = PanelTran.Find("Window/UIParts/ItemLayout/SteeringWheel").GetComponent<MultiImageButton>();
        _btnLineSlider = PanelTran.Find("Window/UIParts/ItemLayout/LineSlider").GetComponent<MultiImageButton>();
        _btnKeyPress = PanelTran.Find("Window/UIParts/ItemLayout/KeyPress").GetComponent<MultiImageButton>();
        _btnGSensor = PanelTran.Find("Window/UIParts/ItemLayout/G-Sensor").GetComponent<MultiImageButton>();
        _txtTitle = PanelTran.Find("Window/Title/TxtTitle").GetComponent<Text>();
        _txtInfo = PanelTran.Find("Window/UIParts/TxtInfo").GetComponent<Text>();
        _txtTips = PanelTran.Find("Window/UIParts/TxtTips").GetComponent<Text>();
        _txtSteeringWheel = PanelTran.Find("Window/UIParts/ItemLayout/SteeringWheel/Text").GetComponent<Text>();
        _txtLineSlider = PanelTran.Find("Window/UIParts/ItemLayout/LineSlider/Text").GetComponent<Text>();
        _txtKeyPress = PanelTran.Find("Window/UIParts/ItemLayout/KeyPress/Text").GetComponent<Text>();
        _txtGSensor = PanelTran.Find("Window/UIParts/ItemLayout/G-Sensor/Text").GetComponent<Text>();
        _btnSteeringWheel.onClick.AddListener(() => {
            OnBtnClick(_btnSteeringWheel);
        });
        _btnLineSlider.onClick.AddListener(() => {
            OnBtnClick(_btnLineSlider);
        });
        _btnKeyPress.onClick.AddListener(() => {
            OnBtnClick(_btnKeyPress);
        });
        _btnGSensor.onClick.AddListener(() => {
            OnBtnClick(_btnGSensor);
        });

    }

    /// <summary>
    /// Use this overload instead of the base Show so the skip flag is set; the flag is read only
    /// when a button is clicked, so assigning it after base.Show is early enough.
    /// </summary>
    public void Show(bool isSkipGuide)
    {
        base.Show();
        _isSkipGuide = isSkipGuide;
    }

    public override void AfterShow()
    {
        base.AfterShow();
        // Each id is a key passed to LanguageManager; the title, info, tips and four button texts
        // use consecutive keys.
        _txtTitle.text = LanguageManager.Instance.GetValue(5006001);
        _txtInfo.text = LanguageManager.Instance.GetValue(5006002);
        _txtTips.text = LanguageManager.Instance.GetValue(5006003);
        _txtSteeringWheel.text = LanguageManager.Instance.GetValue(5006004);
        _txtLineSlider.text = LanguageManager.Instance.GetValue(5006005);
        _txtKeyPress.text = LanguageManager.Instance.GetValue(5006006);
        _txtGSensor.text = LanguageManager.Instance.GetValue(5006007);
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        // Each branch stores one ControlMode and logs its own tracking event name; the event
        // strings are passed through unchanged.
        if (btn == _btnSteeringWheel)
        {
            SaveDataManager.Instance.SetControlMode(ControlMode.EmulationSteer);
            AlneNorAdManager.Instance.TrackEvent("hahat1", true);
        }
        else if (btn == _btnLineSlider)
        {
            SaveDataManager.Instance.SetControlMode(ControlMode.LineSteer);
            AlneNorAdManager.Instance.TrackEvent("xey3cw", true);
        }
        else if (btn == _btnKeyPress)
        {
            SaveDataManager.Instance.SetControlMode(ControlMode.ButtonSteer);
            AlneNorAdManager.Instance.TrackEvent("kgnhwz", true);
        }
        else if (btn == _btnGSensor)
        {
            SaveDataManager.Instance.SetControlMode(ControlMode.GravitySensor);
            AlneNorAdManager.Instance.TrackEvent("49mf67", true);
        }
        // Reads the mode back from SaveDataManager instead of the branch, so ControlDialog gets
        // whatever the save now holds, then refreshes its gearbox display.
        ControlDialog.Instance.SwitchControlMode(SaveDataManager.Instance.CurControlMode);
        ControlDialog.Instance.SyncGearBoxShow();

        // On the skip path, besides hiding, it records the guide as finished in PlayerPrefsTools,
        // hides every dialog and plays the main menu's show animation.
        if (_isSkipGuide)
        {
            Hide();
            PlayerPrefsTools.SetIsCompleteGuide(true);
            UIManager.Instance.HideAllDialog();
            NewMainMenuDialog.Instance.ShowByAnim();
        }
        else
        {
            Hide();
        }
    }
}

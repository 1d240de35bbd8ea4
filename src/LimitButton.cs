/*
 * A button for video-based rewards with a usage counter shown in a corner badge. SetButtonType
 * stores the type and, for counted types, fills count through UseVideoTimes, shows it and raises
 * OnCountZeroEvent when it is zero or less. LimitClick replaces all click listeners with
 * BeforeClick wrapped around the caller's action. BeforeClick checks that a video is available,
 * calls UseVideoTimes with true for counted types, sends tracking events and only then runs the
 * action. NoLimit and ExtraTime skip the counter, and None never runs the action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LimitButton : Button {
    /// <summary>
    /// Raised when count is zero or below, both after SetButtonType and after a click that passed.
    /// </summary>
    public delegate void OnCountZeroHandle();

    public enum LimitButtonType {
       /// <summary>
       /// 首页额外领钻石
       /// </summary>
       HomePageMoney,
       /// <summary>
       /// 充值界面额外领钻石
       /// </summary>
       RechargeMoney,
       /// <summary>
       /// 充值界面额外领体力
       /// </summary>
       RechargeEnergy,
       /// <summary>
       /// 签到界面额外领钻石
       /// </summary>
       SignIn,
       /// <summary>
       /// 转盘界面额外领钻石
       /// </summary>
       TurnTable,
       /// <summary>
       /// 离线收益额外领钻石
       /// </summary>
       Offline,
       /// <summary>
       /// 新手红包，废弃
       /// </summary>
       Random,
       /// <summary>
       /// 试驾载具额外领
       /// </summary>
       TryVehicle,
        /// <summary>
        /// 修复载具额外领耐久
        /// </summary>
        RepairVehicle,
        /// <summary>
        /// 额外时间
        /// </summary>
        ExtraTime,
        /// <summary>
        /// 双倍领取奖励，如关卡成功
        /// </summary>
        DoubleAward,
        /// <summary>
        /// 推荐跑车
        /// </summary>
        Recommend,
        /// <summary>
        /// 用于获得体力后不限次数重开关卡，是关卡页面的动态按钮，类型改了后在setbuttontype会生效
        /// </summary>
        FreeEnergyRestart,
        /// <summary>
        /// 不限次数
        /// </summary>
        NoLimit,
        None
    };

    /// <summary>
    /// Public so it can be set on the component; BeforeClick returns early while it is None.
    /// </summary>
    public LimitButtonType ButtonType = LimitButtonType.None;
    public OnCountZeroHandle OnCountZeroEvent;
    private Text _txtMask;
    private Image _imgRedDot;
    private MultiImageButton _button;
    /// <summary>
    /// The value last filled by UseVideoTimes through ref; _txtMask shows it.
    /// </summary>
    private int count = 0;
    private Text _txtValue;

    protected override void Awake() {
        base.Awake();
        // Child objects are found by fixed paths, so the prefab needs CornerMask, CornerMask/Text
        // and Text.
        _txtMask = transform.Find("CornerMask/Text").GetComponent<Text>();
        _button = transform.GetComponent<MultiImageButton>();
        _txtValue = transform.Find("Text").GetComponent<Text>();
        _imgRedDot = transform.Find("CornerMask").GetComponent<Image>();
    }

    protected override void Start() {
        base.Start();
    }


    public void SetButtonType(LimitButtonType limitButtonType) {
        ButtonType = limitButtonType;
        // None logs a reminder and still goes on to the counter query. NoLimit hides only the
        // count text, ExtraTime hides the whole corner badge, and both return before any count is
        // read; a counted type shows both again (a pooled button may have been either before).
        if (ButtonType == LimitButtonType.None) {
            Debug.Log("在组件上设置ButtonType");
        } else if (ButtonType == LimitButtonType.NoLimit) {
            _txtMask.gameObject.SetActive(false);
            return;
        } else if (ButtonType == LimitButtonType.ExtraTime) {
            _imgRedDot.gameObject.SetActive(false);
            return;
        }
        _imgRedDot.gameObject.SetActive(true);
        _txtMask.gameObject.SetActive(true);
        count = 0;
        SaveDataManager.Instance.UseVideoTimes(ButtonType, ref count, false);
        _txtMask.text = count.ToString();
        // The event fires only when a listener has been attached.
        if (count <= 0 && OnCountZeroEvent != null) {
            OnCountZeroEvent();
        }
    }

    /// <summary>
    /// 点击逻辑，调用此方法是执行call，更改了点击事件
    /// </summary>
    /// <param name="call"></param>
    public void LimitClick(UnityAction call) {
        // RemoveAllListeners clears the listeners added in code, so calling LimitClick again
        // replaces the earlier action instead of adding a second one.
        onClick.RemoveAllListeners();
        onClick.AddListener(() => BeforeClick(call));
    }

    private void BeforeClick(UnityAction call) {
        // With no video available, the player gets a notice, the first tracking branch runs and
        // the action is skipped.
        if (!AlneNorAdManager.Instance.HaveVideo("video")) {
            BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(1027007), false, 0);
            ClickTrackEvent(false);
            return;
        }
        if (ButtonType == LimitButtonType.None) {
            return;
        } else if (ButtonType != LimitButtonType.NoLimit && ButtonType != LimitButtonType.ExtraTime) {
            // A false return counts as no uses left: the call logs and returns, with no tracking
            // and no action.
            if (!SaveDataManager.Instance.UseVideoTimes(ButtonType, ref count, true)) {
                Debug.Log("run out of times");
                return;
            }
            // The badge and the zero check use the count that the call just wrote back.
            _txtMask.text = count.ToString();
            if (count <= 0 && OnCountZeroEvent != null) {
                OnCountZeroEvent();
            }
        }
        // Tracking is sent before the action runs, so it goes out even if call throws.
        ClickTrackEvent(true);
        call();
    }

    public string SetText {
        set {
            _txtValue.text = value;
        }
    }

	/// <summary>
	/// Each type maps to fixed event ids. The first branch sends one event for a click blocked by a
	/// missing video; the second sends one or two events for a click that passed. A type with no
	/// case sends nothing.
	/// </summary>
	private void ClickTrackEvent(bool isHasNetWork) {
        if (!isHasNetWork) {
            switch (ButtonType) {
                case LimitButtonType.HomePageMoney:
                    AlneNorAdManager.Instance.TrackEvent("cymmn0", false);
                    break;
                case LimitButtonType.RechargeMoney:
                    AlneNorAdManager.Instance.TrackEvent("tr6pt6", false);
                    break;
                case LimitButtonType.RechargeEnergy:
                    AlneNorAdManager.Instance.TrackEvent("48ql84", false);
                    break;
                case LimitButtonType.SignIn:
                    AlneNorAdManager.Instance.TrackEvent("b6jm8e", false);
                    break;
                case LimitButtonType.TurnTable:
                    AlneNorAdManager.Instance.TrackEvent("fpu7qg", false);
                    break;
                case LimitButtonType.TryVehicle:
                    AlneNorAdManager.Instance.TrackEvent("lf9zlf", false);
                    break;
                case LimitButtonType.RepairVehicle:
                    AlneNorAdManager.Instance.TrackEvent("66tduu", false);
                    break;
                case LimitButtonType.DoubleAward:
                    AlneNorAdManager.Instance.TrackEvent("3prhj7", false);
                    break;
                case LimitButtonType.ExtraTime:
                    AlneNorAdManager.Instance.TrackEvent("32z8x5", false);
                    break;
                case LimitButtonType.Recommend:
                    AlneNorAdManager.Instance.TrackEvent("7scavn", false);
                    break;
                case LimitButtonType.FreeEnergyRestart:
                    AlneNorAdManager.Instance.TrackEvent("ifydbu", false);
                    break;
                default:
                    break;
            }
        } else {
            switch (ButtonType) {
                case LimitButtonType.HomePageMoney:
                    AlneNorAdManager.Instance.TrackEvent("ifkacr", false);
                    AlneNorAdManager.Instance.TrackEvent("qlslpz", true);
                    break;
                case LimitButtonType.RechargeMoney:
                    AlneNorAdManager.Instance.TrackEvent("wz3smv", false);
                    AlneNorAdManager.Instance.TrackEvent("hx8vbe", true);
                    break;
                case LimitButtonType.RechargeEnergy:
                    AlneNorAdManager.Instance.TrackEvent("c25uku", false);
                    AlneNorAdManager.Instance.TrackEvent("v7khsz", true);
                    break;
                case LimitButtonType.SignIn:
                    AlneNorAdManager.Instance.TrackEvent("4ayyse", false);
                    break;
                case LimitButtonType.TurnTable:
                    AlneNorAdManager.Instance.TrackEvent("5uofa8", false);
                    break;
                case LimitButtonType.TryVehicle:
                    AlneNorAdManager.Instance.TrackEvent("j4wurn", false);
                    AlneNorAdManager.Instance.TrackEvent("qzpmys", true);
                    break;
                case LimitButtonType.RepairVehicle:
                    AlneNorAdManager.Instance.TrackEvent("7sgkfr", false);
                    AlneNorAdManager.Instance.TrackEvent("8263yn", true);
                    break;
                case LimitButtonType.DoubleAward:
                    AlneNorAdManager.Instance.TrackEvent("ddkvln", false);
                    AlneNorAdManager.Instance.TrackEvent("tsq3p4", true);
                    break;
                case LimitButtonType.ExtraTime:
                    AlneNorAdManager.Instance.TrackEvent("32z8x5", false);
                    AlneNorAdManager.Instance.TrackEvent("dqtfco", true);
                    break;
                case LimitButtonType.Recommend:
                    AlneNorAdManager.Instance.TrackEvent("7scavn", false);
                    AlneNorAdManager.Instance.TrackEvent("ltbi32", true);
                    break;
                case LimitButtonType.FreeEnergyRestart:
                    AlneNorAdManager.Instance.TrackEvent("qcu8y5", false);
                    AlneNorAdManager.Instance.TrackEvent("kwdc11", true);
                    break;
                case LimitButtonType.Offline:
                    AlneNorAdManager.Instance.TrackEvent("kn1tyk", false);
                    AlneNorAdManager.Instance.TrackEvent("nz48ur", true);
                    break;
                default:
                    break;
            }
        }
	}
}

/*
 * A prize wheel dialog. The spin button is limited by the TurnTable daily count; it plays a video
 * and then spins the wheel to a random cell chosen up front. The spin runs by subscribing Update
 * to TimerManager and ends after SPIN_TIME with that cell's reward and a notice. Closing plays the
 * out animation, whose event at 1 s hides the dialog, and hiding during a spin still pays out.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 转盘 看视频转一次, 停在哪格得哪格的奖励 (每日次数TurnTable)
/// </summary>
public class RoatTableDialog : BaseDialog<RoatTableDialog>
{
    private const string ANIM_NAME_IN = "UI_Window_In";
    private const string ANIM_NAME_OUT = "UI_Window_Out";

    //转动时间与圈数
    private const float SPIN_TIME = 4f;
    private const int SPIN_ROUNDS = 5;

    //奖品 按转盘格子顺序 (钻石, 体力)
    private static readonly int[] PRIZE_MONEY = { 50, 0, 100, 0, 200, 0, 500, 0 };
    private static readonly int[] PRIZE_ENERGY = { 0, 1, 0, 2, 0, 1, 0, 3 };

    private Transform _tranRoat;
    private LimitButton _btnRoat;
    private Button _btnClose;
    private Animation _anim;

    /// <summary>
    /// Cleared when the LimitButton reports no count left, and set again on every show.
    /// </summary>
    private bool _hasTime = true;
    private bool _isSpinning;
    private float _spinTime;
    private float _startAngle;
    private float _endAngle;
    private int _prizeIdx;

    public override void Init()
    {
        base.Init();
        _tranRoat = PanelTran.Find("Window/ImgRoat");
        _btnRoat = PanelTran.Find("Window/BtnRoat").GetComponent<LimitButton>();
        _btnClose = PanelTran.Find("Window/BtnClose").GetComponent<Button>();
        _anim = PanelTran.GetComponent<Animation>();

        _btnRoat.OnCountZeroEvent += OnCountZero;
        _btnRoat.LimitClick(() => { OnBtnClick(_btnRoat); });
        _btnClose.onClick.AddListener(() => { OnBtnClick(_btnClose); });

        AnimationEventLoader animInstance = AnimationEventLoader.BuildBind(_anim, false);
        // The out animation hides the dialog through an event at time 1.
        animInstance.AddAnimationEvent(_anim.GetClip(ANIM_NAME_OUT), 1f, Hide);
    }

    /// <summary>
    /// 显示在最上层
    /// </summary>
    public void Show(bool isNeedAnim)
    {
        Show(true, 0);
        if (isNeedAnim)
        {
            _anim.Play(ANIM_NAME_IN);
        }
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
        _hasTime = true;
        _btnClose.interactable = true;
        // Enabled on every show; SetButtonType below may disable it again through OnCountZero.
        _btnRoat.interactable = true;
        //刷新次数, 没有次数时OnCountZero
        _btnRoat.SetButtonType(LimitButton.LimitButtonType.TurnTable);
    }

    public override void AfterHide()
    {
        base.AfterHide();
        //转动中被关闭也给奖励
        if (_isSpinning)
        {
            // EndSpin also unsubscribes Update, so the hidden dialog stops rotating.
            EndSpin();
        }
    }

    void OnCountZero()
    {
        _hasTime = false;
        _btnRoat.interactable = false;
        TopMenuItem topMenu = BaseDialog<NewMainMenuDialog>.Instance.TopMenu;
        if (topMenu != null)
        {
            topMenu.HideRoatTableMark();
        }
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);
        if (btn == _btnClose)
        {
            if (_isVisible)
            {
                _anim.Play(ANIM_NAME_OUT);
            }
        }
        else if (btn == _btnRoat)
        {
            // The spin starts only inside the video callback; the callback's value is not checked.
            AlneNorAdManager.Instance.ShowVideo("video", (value) => { StartSpin(); });
        }
    }

    private void StartSpin()
    {
        // A second callback during a spin is ignored.
        if (_isSpinning)
        {
            return;
        }
        _isSpinning = true;
        _btnRoat.interactable = false;
        _btnClose.interactable = false;
        // The integer overload of Random.Range excludes the upper bound, so the index is 0 to 7.
        _prizeIdx = Random.Range(0, PRIZE_MONEY.Length);
        _spinTime = 0;
        _startAngle = _tranRoat.localEulerAngles.z % 360f;
        //第i格转到正上方的指针处
        _endAngle = SPIN_ROUNDS * 360f + _prizeIdx * 360f / PRIZE_MONEY.Length;
        // The subscription added here is removed in EndSpin, so it lasts only for the spin.
        TimerManager.Instance.UpdateDelegateEvent += Update;
    }

    public override void Update()
    {
        base.Update();
        _spinTime += Time.deltaTime;
        if (_spinTime >= SPIN_TIME)
        {
            EndSpin();
            return;
        }
        //先快后慢
        float t = 1f - Mathf.Pow(1f - _spinTime / SPIN_TIME, 3);
        _tranRoat.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(_startAngle, _endAngle, t));
    }

    private void EndSpin()
    {
        TimerManager.Instance.UpdateDelegateEvent -= Update;
        _isSpinning = false;
        // Snaps to the final angle modulo 360, which keeps the next spin's start angle under one
        // turn.
        _tranRoat.localEulerAngles = new Vector3(0, 0, _endAngle % 360f);
        _btnClose.interactable = true;
        // The spin button comes back only if a daily count remains.
        _btnRoat.interactable = _hasTime;

        if (PRIZE_MONEY[_prizeIdx] > 0)
        {
            SaveDataManager.Instance.AddMoney(PRIZE_MONEY[_prizeIdx]);
        }
        if (PRIZE_ENERGY[_prizeIdx] > 0)
        {
            SaveDataManager.Instance.AddEnergy(PRIZE_ENERGY[_prizeIdx], false);
        }
        BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValue(8002005));
    }
}

/*
 * Shows a daily sign-in reward dialog. Init builds one DayItem per day, from 1 to
 * DayItem.SIGN_PROCESS_COUNT, keyed by day number, and wires the buttons. Each AfterShow rebuilds
 * a day-to-config dictionary from ContentManager and renders every day plus the reward text for
 * the player's current SignNum. Claiming through the receive button adds the configured MONEY,
 * while the video button adds twice that inside the ad callback. Both paths then call SignedSucess
 * and ResfreshShow. A day with no config entry makes GetSignConfig throw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// 签到 时间 东八区为准
/// </summary>
public class SignInDialog : BaseDialog<SignInDialog>
{
    public GameObject ClockIndialog;
    private Text _txtClockInTitle;          // 签到标题
    private Text _txtBack;                  // 返回按钮
    private Button _btnBack;                // 关闭
    /// <summary>
    /// When its limited count reaches zero, OnCountZero hides it and stops the ad-display tracking
    /// event.
    /// </summary>
    private LimitButton _btnWatchForSign;        // 看广告按钮
    private Button _btnReceive;             // 领取按钮
    private Text _txtBtnGet;                // 领取奖励的文字
    // 可能会显示天数然后领取金额所以分两个显示
    private Text _RewardinfoName;          // 看广告领取奖励信息 名字
    private Text _RewardinfoMoney;         // 看广告领取奖励信息-价格
    private Text _txtInfo; //看广告领取后的钱

    // 字典 存 天数 组建
    Dictionary<int, DayItem> _dicMonetDatItem = new Dictionary<int, DayItem>();
    // 字典 存 天数 和配置文件中有对应的内容
    Dictionary<int, DayInfoConfigContent> _dicSignConfig = new Dictionary<int, DayInfoConfigContent>();


    // 是否需要请求看广告的次数
    private bool isShowAd = true;

    public override void Init()
    {
        base.Init();
        _txtClockInTitle = PanelTran.Find("Window/Content/TxtTitle").GetComponent<Text>();
        _txtBtnGet = PanelTran.Find("Window/Content/BtnGet/TxtBtn").GetComponent<Text>();
        _RewardinfoName = PanelTran.Find("Window/Content/RewardInfo/TxtName").GetComponent<Text>();
        _RewardinfoMoney = PanelTran.Find("Window/Content/RewardInfo/TxtMoney").GetComponent<Text>();
        _txtInfo = PanelTran.Find("Window/Content/TxtInfo").GetComponent<Text>();
        // 一共 7 天 遍历       
        for (int i = 0; i < DayItem.SIGN_PROCESS_COUNT; i++)
        {
            // Days are 1-based, so i = 0 finds child "DayItem1".
            int whichDay = i + 1;
            DayItem item = new DayItem(PanelTran.Find("Window/Content/DayItem/DayItem" + whichDay).gameObject, whichDay);
            // Add throws if two items report the same WhichDay.
            _dicMonetDatItem.Add(item.WhichDay, item);
        }

        _btnWatchForSign = PanelTran.Find("Window/Content/BtnVideo").GetComponent<LimitButton>();
        _btnWatchForSign.OnCountZeroEvent += OnCountZero;
        _btnWatchForSign.SetButtonType(LimitButton.LimitButtonType.SignIn);
        _btnReceive = PanelTran.Find("Window/Content/BtnGet").GetComponent<Button>();
        _btnBack = PanelTran.Find("Window/Content/BtnBack").GetComponent<Button>();
        // Uses LimitButton's own click registration, which counts down its limit, rather than
        // onClick.
        _btnWatchForSign.LimitClick(() => { OnBtnClick(_btnWatchForSign); });
        _btnReceive.onClick.AddListener(() => { OnBtnClick(_btnReceive); });
        _btnBack.onClick.AddListener(() => { OnBtnClick(_btnBack); });
    }

    void OnCountZero()
    {
        _btnWatchForSign.gameObject.SetActive(false);
        // From now on, AfterShow skips the tracking event.
        isShowAd = false;
    }

    public override void AfterShow()
    {
        base.AfterShow();

        // 第一次弹出后 就找 不到 全部字典满了
        _dicSignConfig.Clear();
        // Rebuilt on every show, so each day's display always reflects the current config data.
        _dicSignConfig = GetSignConfigDic();
        int signProcess = PlayerDataManager.Instance.SignNum;
        bool isSigned = PlayerDataManager.Instance.IsSigned;
        // 每一天做什么
        foreach (KeyValuePair<int, DayItem> kv in _dicMonetDatItem)
        {
            // 每天显示什么
          
            kv.Value.ShowInfo(GetSignConfig(kv.Value.WhichDay));
            // Each day item receives the same SignNum and IsSigned and decides its own signed
            // look.
            kv.Value.ShowSignDay(signProcess, isSigned);
        }
        // Throws if the current SignNum has no config entry, for example when no entry has DAYS
        // equal to that value.
        DayInfoConfigContent res = GetSignConfig(signProcess);
        _RewardinfoName.text = LanguageManager.Instance.GetValueToFormat(9001004,res.DAYS.ToString());
        _RewardinfoMoney.text = LanguageManager.Instance.GetValueToFormat(9001009, res.MONEY.ToString()); ;
        _txtClockInTitle.text = LanguageManager.Instance.GetValue(9001001);
        //领取按钮文字
        _txtBtnGet.text = LanguageManager.Instance.GetValue(9001005);
        //看视频获得双倍
        _btnWatchForSign.SetText = LanguageManager.Instance.GetValue(9001007);
        //看视频给的文字
        _txtInfo.text = LanguageManager.Instance.GetValue(9001008);
        //领取按钮
        if (isSigned ==true)
        {
            _btnReceive.interactable = false;
            _btnWatchForSign.interactable = false;
        }
        else
        {
            _btnReceive.interactable = true;
            _btnWatchForSign.interactable = true;
        }
        // 请求看广告上报
        if (isShowAd)
        {
            // u42152  签到显示
            AlneNorAdManager.Instance.TrackEvent("u42152",false);
        }
          

    }



    /// <summary>
    /// 获取配置的字典
    /// </summary>
    /// <returns></returns>
    Dictionary<int,DayInfoConfigContent> GetSignConfigDic()
    {
        List<DayInfoConfigContent> list = ContentManager.Instance.DataToList<DayInfoConfigContent>(ContentManager.Instance.DicDayInfoConfigContent);
        Dictionary<int, DayInfoConfigContent> keyValuePairs = new Dictionary<int, DayInfoConfigContent>();
        
        for (int i = 0; i< list.Count;i++)
        {
            keyValuePairs.Add(list[i].DAYS, list[i]);
        }
        return keyValuePairs;
    }
    /// <summary>
    /// 获取字典中的单个条目
    /// </summary>
    /// <param name="signProcess"></param>
    /// <returns></returns>
    DayInfoConfigContent GetSignConfig(int signProcess)
    {

        DayInfoConfigContent dayInfoConfigContent;
        // A missing day is an error here, not a default: the exception names the day.
        if (_dicSignConfig.TryGetValue(signProcess,out dayInfoConfigContent))
        {
            return dayInfoConfigContent;

        }
        else
        {
            throw new System.Exception("签到配置不存在第：" + signProcess + "天的 条目");
        }

    }
    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="btn"></param>
    protected override void OnBtnClick(Button btn)
    {
        // Back hides the dialog and may show the offline award once. The flag is cleared so that
        // it is not shown again.
        if(btn == _btnBack)
        {
            Hide();
            // 显示离线收益
            if(GameConfig.IsNeedOfflineAwardShow&&GameConfig.IsCompleteAllGuide)
            {
                BaseDialog<OfflineAwardDialog>.Instance.Show(true);
                GameConfig.IsNeedOfflineAwardShow = false;
            }
               
        }
        // 看广告领取奖励
        if (btn == _btnWatchForSign)
        {
            // The ad path runs only while the "Signed" PlayerPrefs int is 0, which is also the
            // default when the key is missing.
            if(PlayerPrefs.GetInt("Signed",0) == 0)
            {
                // The reward is granted inside the video callback whatever its int argument is.
                AlneNorAdManager.Instance.ShowVideo("video", new System.Action<int>((onFinish) => {
                    DayInfoConfigContent dayInfoConfigContent = GetSignConfig(PlayerDataManager.Instance.SignNum);
                    // For example, a MONEY of 100 adds 200.
                    int doubleMoney = dayInfoConfigContent.MONEY * 2;
                    SaveDataManager.Instance.AddMoney(doubleMoney);
                    BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValueToFormat(9001009, doubleMoney.ToString()),false,3.0f);
                    _btnWatchForSign.interactable = false;
                    // reeive也不可以被点击
                    _btnReceive.interactable = false;
                    PlayerDataManager.Instance.SignedSucess();
                    ResfreshShow();
                }));
            }
         
                
        }
        // 领取
        else if (btn == _btnReceive)
        {
            // Pays the base MONEY for the current SignNum. Only this path also records the
            // last-day award date.
            DayInfoConfigContent dayInfoConfigContent = GetSignConfig(PlayerDataManager.Instance.SignNum);
            SaveDataManager.Instance.AddMoney(dayInfoConfigContent.MONEY);
            BaseDialog<InformDialog>.Instance.ShowInformOnly(LanguageManager.Instance.GetValueToFormat(9001009, dayInfoConfigContent.MONEY.ToString()),false,3.0f);
            _btnReceive.interactable = false;
            _btnWatchForSign.interactable = false;
            //签到
            
            PlayerDataManager.Instance.SetLastDayAwardRecordDate();
            PlayerDataManager.Instance.SignedSucess();
            ResfreshShow();
        }
        
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void ResfreshShow()
    {
        int signProcess = PlayerDataManager.Instance.SignNum;
        bool isSigned = PlayerDataManager.Instance.IsSigned;
        foreach (KeyValuePair<int, DayItem> kv in _dicMonetDatItem)
        {
            // 每天显示什么

            kv.Value.ShowInfo(GetSignConfig(kv.Value.WhichDay));
            kv.Value.ShowSignDay(signProcess, isSigned);
        }
    }
}

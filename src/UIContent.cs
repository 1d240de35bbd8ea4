/*
 * Maps every panel type and widget type to a path string and, in Init, prepares each panel's
 * singleton by giving it its type and handing it to UIManager. Init must run before any panel is
 * shown or any path is looked up, because GetDialogPath and GetComPath throw for types that were
 * never registered. Panels are not built during Init: each one only records its type here, and its
 * GameObject is created later, on its first Show. BaseComponet wraps one widget GameObject. It
 * either gets the object from UIManager.CreateCom for a given type or wraps an existing object,
 * and it gives the object back through Recycle.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI内容类 绑定各个ui对应资源路径（了解）
/// </summary>
public class UIContent
{
    /// <summary>
    /// The single shared registry, created lazily by Instance and dropped again by Clear.
    /// </summary>
    private static UIContent _instance = null;
    /// <summary>
    /// Lock for the double-checked creation in Instance; once _instance is set, the outer null
    /// check skips the lock entirely.
    /// </summary>
    private static readonly object lylock = new object();

    /// <summary>
    /// These three paths stay null until Init runs on this instance, including on a fresh instance
    /// built after Clear.
    /// </summary>
    private string _canvasPath;             //Canvas路径
    private string _eventSystemPath;        //事件系统路径
    private string _uiCameraPath;           //摄像机路径
    /// <summary>
    /// Panel type to path; each type appears at most once, and the first path registered for it
    /// wins.
    /// </summary>
    private Dictionary<UIDialogType, string> _dicPath = new Dictionary<UIDialogType, string>();           //ui路径字典
    /// <summary>
    /// Widget type to path, with the same first-wins rule; AddComPath is public, so code outside
    /// Init can also register widget types.
    /// </summary>
    private Dictionary<UIComType, string> _dicComPath = new Dictionary<UIComType, string>();              //ui组件路径

    /// <summary>
    /// The unlocked test keeps the common path lock-free, and the second test inside the lock stops
    /// two threads that both saw null from each building an instance. A new instance starts with
    /// empty dictionaries, so Init must be called on it before any lookup.
    /// </summary>
    public static UIContent Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (lylock)
                {
                    if (_instance == null)
                    {
                        _instance = new UIContent();
                    }
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Gets the canvas path.
    /// </summary>
    /// <value>The canvas path.</value>
    public string CanvasPath
    {
        get
        {
            return _canvasPath;
        }
    }

    /// <summary>
    /// Gets the event system path.
    /// </summary>
    /// <value>The event system path.</value>
    public string EventSystemPath
    {
        get
        {
            return _eventSystemPath;
        }
    }

    /// <summary>
    /// Gets the UI camera path.
    /// </summary>
    /// <value>The UI camera path.</value>
    public string UiCameraPath
    {
        get
        {
            return _uiCameraPath;
        }
    }


    /// <summary>
    /// 初始化各个面板与组件的路径
    /// </summary>
    public void Init()
    {
        //路径设置
        _canvasPath = "UIDialog/UICanvas";
        // These are plain assignments, so running Init again just writes the same values over
        // them.
        _uiCameraPath = "UIDialog/UICamera";
        _eventSystemPath = "UIDialog/EventSystem";
        
        //Curtain，全显示
        AddDialogPath(UIDialogType.Curtain, "NewUIDialog/CurtainDialog");
        // Every panel follows the same three steps. First its path is registered. Then its
        // singleton receives the dialog type, so a later Show knows which panel to build. Finally
        // that singleton is registered with UIManager. Only the type is stored at this point, and
        // no GameObject exists until the panel is first shown. The generic argument and the enum
        // value are paired by hand, and Show builds whatever panel its stored type names, so the
        // two must stay matched when panels are added or renamed.
        BaseDialog<CurtainDialog>.Instance.CreateDialog(UIDialogType.Curtain);
        UIManager.Instance.AddDialogToDic(BaseDialog<CurtainDialog>.Instance);
        AddDialogPath(UIDialogType.Control, "NewUIDialog/ControlDialog");
        BaseDialog<ControlDialog>.Instance.CreateDialog(UIDialogType.Control);
        UIManager.Instance.AddDialogToDic(BaseDialog<ControlDialog>.Instance);

        //Setting
        AddDialogPath(UIDialogType.Setting, "NewUIDialog/SettingWindowPanel");
        BaseDialog<SettingDialog>.Instance.CreateDialog(UIDialogType.Setting);
        UIManager.Instance.AddDialogToDic(BaseDialog<SettingDialog>.Instance);

        //AboutUs
        AddDialogPath(UIDialogType.AboutUs, "NewUIDialog/AboutWindowPanel");
        BaseDialog<AboutUsDialog>.Instance.CreateDialog(UIDialogType.AboutUs);
        UIManager.Instance.AddDialogToDic(BaseDialog<AboutUsDialog>.Instance);

        
        //Redeem
        AddDialogPath(UIDialogType.Redeem, "NewUIDialog/RedeemWindowPanel");
        BaseDialog<RedeemDialog>.Instance.CreateDialog(UIDialogType.Redeem);
        UIManager.Instance.AddDialogToDic(BaseDialog<RedeemDialog>.Instance);

        //无尽取件结算面板
        AddDialogPath(UIDialogType.EndlessPickPatientSettle, "NewUIDialog/EndlessPickPatientSettlePanel");
        // Endless and normal pick-patient screens come in pairs (settle, task info, mission info,
        // pause), and each side of a pair has its own enum value, class and path.
        BaseDialog<EndlessPickPatientSettleDialog>.Instance.CreateDialog(UIDialogType.EndlessPickPatientSettle);
        UIManager.Instance.AddDialogToDic(BaseDialog<EndlessPickPatientSettleDialog>.Instance);

        //取件结算面板
        AddDialogPath(UIDialogType.NormalPickPatientSettle, "NewUIDialog/NormalPickPatientSettlePanel");
        BaseDialog<NormalPickPatientSettleDialog>.Instance.CreateDialog(UIDialogType.NormalPickPatientSettle);
        UIManager.Instance.AddDialogToDic(BaseDialog<NormalPickPatientSettleDialog>.Instance);

        //评价
        AddDialogPath(UIDialogType.Evaluation, "NewUIDialog/EvaluationWindowPanel");
        BaseDialog<EvaluationDialog>.Instance.CreateDialog(UIDialogType.Evaluation);
        UIManager.Instance.AddDialogToDic(BaseDialog<EvaluationDialog>.Instance);

        //取件失败面板
        AddDialogPath(UIDialogType.NormalPickPatientFailed, "NewUIDialog/NormalPickPatientFailedPanel");
        BaseDialog<NormalPickPatientFailedDialog>.Instance.CreateDialog(UIDialogType.NormalPickPatientFailed);
        UIManager.Instance.AddDialogToDic(BaseDialog<NormalPickPatientFailedDialog>.Instance);

        //获得奖励
        AddDialogPath(UIDialogType.GetBonus, "NewUIDialog/GetBonusWindowPanel");
        BaseDialog<GetBonusDialog>.Instance.CreateDialog(UIDialogType.GetBonus);
        UIManager.Instance.AddDialogToDic(BaseDialog<GetBonusDialog>.Instance);


        //无尽取件任务信息
        AddDialogPath(UIDialogType.EndlessPickPatientTaskInfo, "NewUIDialog/EndlessPickPatientTaskInfoPanel");
        BaseDialog<EndlessPickPatientTaskInfoDialog>.Instance.CreateDialog(UIDialogType.EndlessPickPatientTaskInfo);
        UIManager.Instance.AddDialogToDic(BaseDialog<EndlessPickPatientTaskInfoDialog>.Instance);

        //取件任务信息
        AddDialogPath(UIDialogType.NormalPickPatientTaskInfo, "NewUIDialog/NormalPickPatientTaskInfoPanel");
        BaseDialog<NormalPickPatientTaskInfoDialog>.Instance.CreateDialog(UIDialogType.NormalPickPatientTaskInfo);
        UIManager.Instance.AddDialogToDic(BaseDialog<NormalPickPatientTaskInfoDialog>.Instance);

        //二次确认
        AddDialogPath(UIDialogType.Warn, "NewUIDialog/WarnWindowPanel");
        // Warn and MakeSure below carry the same label comment, but they are separate enum values,
        // each with its own path and singleton.
        BaseDialog<WarnDialog>.Instance.CreateDialog(UIDialogType.Warn);
        UIManager.Instance.AddDialogToDic(BaseDialog<WarnDialog>.Instance);

        //开始
        AddDialogPath(UIDialogType.Start, "NewUIDialog/StartPanel");
        BaseDialog<StartDialog>.Instance.CreateDialog(UIDialogType.Start);
        UIManager.Instance.AddDialogToDic(BaseDialog<StartDialog>.Instance);

        //主菜单
        AddDialogPath(UIDialogType.MainMenu, "NewUIDialog/MainMenuPanel");
        // The enum value is MainMenu while the class is NewMainMenuDialog; this line is the only
        // place the two are tied together.
        BaseDialog<NewMainMenuDialog>.Instance.CreateDialog(UIDialogType.MainMenu);
        UIManager.Instance.AddDialogToDic(BaseDialog<NewMainMenuDialog>.Instance);

        //选择车辆
        AddDialogPath(UIDialogType.ChooseVehicle, "NewUIDialog/GaragePanel");
        BaseDialog<ChooseVehicleDialog>.Instance.CreateDialog(UIDialogType.ChooseVehicle);
        UIManager.Instance.AddDialogToDic(BaseDialog<ChooseVehicleDialog>.Instance);

        
        //任务菜单
        AddDialogPath(UIDialogType.Task, "NewUIDialog/TaskPanel");
        BaseDialog<TaskDialog>.Instance.CreateDialog(UIDialogType.Task);
        UIManager.Instance.AddDialogToDic(BaseDialog<TaskDialog>.Instance);

        //加载资源界面
        AddDialogPath(UIDialogType.LoadingRes, "NewUIDialog/LoadingPanel");
        BaseDialog<LoadingResDialog>.Instance.CreateDialog(UIDialogType.LoadingRes);
        UIManager.Instance.AddDialogToDic(BaseDialog<LoadingResDialog>.Instance);

        //取件任务菜单
        AddDialogPath(UIDialogType.NormalPickPatientMissionInfo, "NewUIDialog/NormalPickPatientMissionInfoPanel");
        BaseDialog<NormalPickPatientMissionInfoDialog>.Instance.CreateDialog(UIDialogType.NormalPickPatientMissionInfo);
        UIManager.Instance.AddDialogToDic(BaseDialog<NormalPickPatientMissionInfoDialog>.Instance);

        //无尽取件任务菜单
        AddDialogPath(UIDialogType.EndlessPickPatientMissionInfo, "NewUIDialog/EndlessPickPatientMissionInfoPanel");
        BaseDialog<EndlessPickPatientMissionInfoDialog>.Instance.CreateDialog(UIDialogType.EndlessPickPatientMissionInfo);
        UIManager.Instance.AddDialogToDic(BaseDialog<EndlessPickPatientMissionInfoDialog>.Instance);

        //取件暂停面板
        AddDialogPath(UIDialogType.NormalPickPatientPause, "NewUIDialog/NormalPickPatientPausePanel");
        BaseDialog<NormalPickPatientPauseDialog>.Instance.CreateDialog(UIDialogType.NormalPickPatientPause);
        UIManager.Instance.AddDialogToDic(BaseDialog<NormalPickPatientPauseDialog>.Instance);

        //无尽取件暂停面板
        AddDialogPath(UIDialogType.EndlessPickPatientPause, "NewUIDialog/EndlessPickPatientPausePanel");
        BaseDialog<EndlessPickPatientPauseDialog>.Instance.CreateDialog(UIDialogType.EndlessPickPatientPause);
        UIManager.Instance.AddDialogToDic(BaseDialog<EndlessPickPatientPauseDialog>.Instance);

        //目标
        AddDialogPath(UIDialogType.TaskAim, "NewUIDialog/TaskAimPanel");
        BaseDialog<TaskAimDialog>.Instance.CreateDialog(UIDialogType.TaskAim);
        UIManager.Instance.AddDialogToDic(BaseDialog<TaskAimDialog>.Instance);

        //物流
        AddDialogPath(UIDialogType.Shipment, "NewUIDialog/ShipmentPanel");
        BaseDialog<ShipmentDialog>.Instance.CreateDialog(UIDialogType.Shipment);
        UIManager.Instance.AddDialogToDic(BaseDialog<ShipmentDialog>.Instance);

        //二次确认
        AddDialogPath(UIDialogType.MakeSure, "NewUIDialog/MakeSurePanel");
        BaseDialog<MakeSureDialog>.Instance.CreateDialog(UIDialogType.MakeSure);
        UIManager.Instance.AddDialogToDic(BaseDialog<MakeSureDialog>.Instance);

        //升级二次确认
        AddDialogPath(UIDialogType.UpgradeMakeSure, "NewUIDialog/UpgradeMakeSurePanel");
        BaseDialog<UpgradeMakeSureDialog>.Instance.CreateDialog(UIDialogType.UpgradeMakeSure);
        UIManager.Instance.AddDialogToDic(BaseDialog<UpgradeMakeSureDialog>.Instance);

        //没钱提示
        AddDialogPath(UIDialogType.NoMoneyTips, "NewUIDialog/NoMoneyYipsPanel");
        BaseDialog<NoMoneyTipsDialog>.Instance.CreateDialog(UIDialogType.NoMoneyTips);
        UIManager.Instance.AddDialogToDic(BaseDialog<NoMoneyTipsDialog>.Instance);

        //维修提示
        AddDialogPath(UIDialogType.RepairTips, "NewUIDialog/RepairTipsPanel");
        BaseDialog<RepairTipsDialog>.Instance.CreateDialog(UIDialogType.RepairTips);
        UIManager.Instance.AddDialogToDic(BaseDialog<RepairTipsDialog>.Instance);

        //剧情
        AddDialogPath(UIDialogType.Plot, "NewUIDialog/PlotPanel");
        BaseDialog<PlotDialog>.Instance.CreateDialog(UIDialogType.Plot);
        UIManager.Instance.AddDialogToDic(BaseDialog<PlotDialog>.Instance);

        //Guide
        AddDialogPath(UIDialogType.Guide, "NewUIDialog/GuidePanel");
        BaseDialog<GuideDialog>.Instance.CreateDialog(UIDialogType.Guide);
        UIManager.Instance.AddDialogToDic(BaseDialog<GuideDialog>.Instance);

        //Recharge
        AddDialogPath(UIDialogType.Recharge, "NewUIDialog/RechargeWindowPanel");
        BaseDialog<RechargeDialog>.Instance.CreateDialog(UIDialogType.Recharge);
        UIManager.Instance.AddDialogToDic(BaseDialog<RechargeDialog>.Instance);

        //游戏说明
        AddDialogPath(UIDialogType.GuideExplain, "NewUIDialog/GuideExplainPanel");
        BaseDialog<GuideExplainDialog>.Instance.CreateDialog(UIDialogType.GuideExplain);
        UIManager.Instance.AddDialogToDic(BaseDialog<GuideExplainDialog>.Instance);

        //消息
        AddDialogPath(UIDialogType.Inform, "NewUIDialog/InformDialog");
        BaseDialog<InformDialog>.Instance.CreateDialog(UIDialogType.Inform);
        UIManager.Instance.AddDialogToDic(BaseDialog<InformDialog>.Instance);

        //全局小地图
        AddDialogPath(UIDialogType.GobalMap, "NewUIDialog/GobalMapDialog");
        BaseDialog<GobalMapDiaolg>.Instance.CreateDialog(UIDialogType.GobalMap);
        UIManager.Instance.AddDialogToDic(BaseDialog<GobalMapDiaolg>.Instance);

        //广告动画
        AddDialogPath(UIDialogType.ADAnim, "NewUIDialog/ADPanel");
        // Here too the names differ (ADAnim and AdDialog), and the enum value, not the class name,
        // is the lookup key.
        BaseDialog<AdDialog>.Instance.CreateDialog(UIDialogType.ADAnim);
        UIManager.Instance.AddDialogToDic(BaseDialog<AdDialog>.Instance);

        //额外时间
        AddDialogPath(UIDialogType.NormalExtraTime, "NewUIDialog/NormalPickPatientExtraTimePanel");
        // NormalExtraTime and NormalRecommend map to classes with the longer NormalPickPatient
        // prefix; pairing again relies only on these lines.
        BaseDialog<NormalPickPatientExtraTimeDialog>.Instance.CreateDialog(UIDialogType.NormalExtraTime);
        UIManager.Instance.AddDialogToDic(BaseDialog<NormalPickPatientExtraTimeDialog>.Instance);

        //汽车出租
        AddDialogPath(UIDialogType.NormalRecommend, "NewUIDialog/NormalPickPatientRecommendPanel");
        BaseDialog<NormalPickPatientRecommendDialog>.Instance.CreateDialog(UIDialogType.NormalRecommend);
        UIManager.Instance.AddDialogToDic(BaseDialog<NormalPickPatientRecommendDialog>.Instance);

        //签到
        AddDialogPath(UIDialogType.SignInDialog, "NewUIDialog/SignInPanel");
        BaseDialog<SignInDialog>.Instance.CreateDialog(UIDialogType.SignInDialog);
        UIManager.Instance.AddDialogToDic(BaseDialog<SignInDialog>.Instance);

        //转盘
        AddDialogPath(UIDialogType.RoatTable, "NewUIDialog/RoatTablePanel");
        BaseDialog<RoatTableDialog>.Instance.CreateDialog(UIDialogType.RoatTable);
        UIManager.Instance.AddDialogToDic(BaseDialog<RoatTableDialog>.Instance);

        //引导车辆控制方式
        AddDialogPath(UIDialogType.GuideControlMode, "NewUIDialog/GuideControlModePanel");
        BaseDialog<GuideControlModeDialog>.Instance.CreateDialog(UIDialogType.GuideControlMode);
        UIManager.Instance.AddDialogToDic(BaseDialog<GuideControlModeDialog>.Instance);

        //引导提示
        AddDialogPath(UIDialogType.GuideInfo, "NewUIDialog/GuideInfoPanel");
        BaseDialog<GuideInfoDialog>.Instance.CreateDialog(UIDialogType.GuideInfo);
        UIManager.Instance.AddDialogToDic(BaseDialog<GuideInfoDialog>.Instance);

        //离线奖励
        AddDialogPath(UIDialogType.Offline, "NewUIDialog/OfflineAwardPanel");
        BaseDialog<OfflineAwardDialog>.Instance.CreateDialog(UIDialogType.Offline);
        UIManager.Instance.AddDialogToDic(BaseDialog<OfflineAwardDialog>.Instance);

        //随机奖励
        AddDialogPath(UIDialogType.RandomAward, "NewUIDialog/RandomAwardPanel");
        BaseDialog<RandomAwardDialog>.Instance.CreateDialog(UIDialogType.RandomAward);
        UIManager.Instance.AddDialogToDic(BaseDialog<RandomAwardDialog>.Instance);

        //关卡Node
        AddComPath(UIComType.LevelLattic, "UIComponet/LevelLatticeItem");

        //普通任务单元格
        AddComPath(UIComType.TaskNormalItem, "UIComponet/TackNormalItem");

        //无尽任务单元格
        AddComPath(UIComType.TaskEndlessItem, "UIComponet/TackEndlessItem");

        //取件过程单元格
        AddComPath(UIComType.NormalPickPatientProcessItem, "UIComponet/NormalPickPatientProcessItem");

        //目标单元格
        AddComPath(UIComType.TaskAimItem, "UIComponet/TaskAimItem");

        //任务奖励领取条件单元格
        AddComPath(UIComType.TaskAwardLimitItem, "UIComponet/TaskAwardLimitItem");

        // Widget types are only given paths. Unlike panels, they get no singleton and no UIManager
        // registration here, because every BaseComponet built with a type asks UIManager.CreateCom
        // for its own GameObject.
        AddComPath(UIComType.GuideClickItem, "UIComponet/GuideClickItem");
        AddComPath(UIComType.GuideSlideToGearD, "UIComponet/GuideSlideToGearDItem");
      
        AddComPath(UIComType.RechargeItem, "UIComponet/RechargeItem");
        AddComPath(UIComType.MessageItem, "UIComponet/MessageItem");
        AddComPath(UIComType.MapIconItem, "UIComponet/MapIconItem");

        //物流货物展示
        AddComPath(UIComType.CargoShowItem, "UIComponet/ShipmentCargosShowItem");

        //目的地提示
        AddComPath(UIComType.TopMenu, "UIComponet/TopMenu");

    }

    /// <summary>
    /// 绑定ui路径
    /// </summary>
    /// <param name="key">键值</param>
    /// <param name="path">路径</param>
    private void AddDialogPath(UIDialogType key, string path)
    {
        // A duplicate key is ignored instead of being passed to Dictionary.Add, which would throw
        // ArgumentException. A second Init, or two registrations of one type, therefore keeps the
        // original path silently.
        if (_dicPath.ContainsKey(key))
        {
            return;
        }
        _dicPath.Add(key, path);
    }

    /// <summary>
    /// 根据面板类型获得ui路径
    /// </summary>
    /// <param name="uiDialogType"></param>
    /// <returns></returns>
    public string GetDialogPath(UIDialogType uiDialogType)
    {
        // Returns the registered path; an unregistered type is a hard error rather than a null
        // path that would fail later at load time.
        if (_dicPath.ContainsKey(uiDialogType))
        {
            return _dicPath[uiDialogType];
        }
        else
        {
            // The message embeds the enum value's name; for example, an unregistered Plot gives
            // "UIContent未绑定Plot面板路径", which points straight at the missing registration.
            throw new System.Exception("UIContent未绑定"+ uiDialogType +"面板路径");
        }
    }

    /// <summary>
    /// 捆绑组件路径
    /// </summary>
    public void AddComPath(UIComType key, string path)
    {
        // Same first-wins rule as AddDialogPath: once a widget path is set, callers can add new
        // types but cannot replace that path.
        if (_dicComPath.ContainsKey(key))
        {
            return;
        }
        _dicComPath.Add(key, path);
    }

    /// <summary>
    /// 根据组件类型获得组件路径
    /// </summary>
    public string GetComPath(UIComType comType)
    {
        if (_dicComPath.ContainsKey(comType))
        {
            return _dicComPath[comType];
        }
        else
        {
            // As with panels, an unknown widget type throws with its enum name in the message
            // instead of returning null.
            throw new System.Exception("UIContent未绑定"+ comType + "路径");
        }
    }

    /// <summary>
    /// UI内容清除
    /// </summary>
    public void Clear()
    {
        // Only the static reference is dropped. The old object and its dictionaries stay intact
        // for anyone still holding it, and the next Instance access builds an empty registry that
        // needs Init again. That second Init also repeats CreateDialog and AddDialogToDic for
        // every panel.
        _instance = null;
    }

}

/// <summary>
/// UI组件基类 加入了获得Transform、显示隐藏、Recycle等方法
/// </summary>
public class BaseComponet : IBaseComponet
{
    /// <summary>
    /// The widget's GameObject, either created by UIManager for _comType or supplied by the caller;
    /// Recycle hands it back only when it is not null.
    /// </summary>
    protected GameObject _comGo;
    /// <summary>
    /// Set only by the typed constructor; the constructor that wraps a GameObject leaves it at the
    /// enum's default value.
    /// </summary>
    protected UIComType _comType;       //面板组件类型
    protected Transform _comTran;       //面板组件的Transform
    /// <summary>
    /// Mirrors the active state as last set through a constructor or SetVisble; SetVisble compares
    /// against this flag, not against the object itself.
    /// </summary>
    protected bool _isVisble;           //是否可见

    /// <summary>
    /// Gets a value indicating whether this instance is visble.
    /// </summary>
    /// <value><c>true</c> if this instance is visble; otherwise, <c>false</c>.</value>
    public bool IsVisble
    {
        get
        {
            return _isVisble;
        }
    }

    /// <summary>
    /// Gets the type of the com.
    /// </summary>
    /// <value>The type of the com.</value>
    public UIComType ComType
    {
        get
        {
            return _comType;
        }
    }

    /// <summary>
    /// Gets the com go.
    /// </summary>
    /// <value>The com go.</value>
    public GameObject ComGo
    {
        get
        {
            return _comGo;
        }
    }

    /// <summary>
    /// Gets the com tran.
    /// </summary>
    /// <value>The com tran.</value>
    public Transform ComTran
    {
        get
        {
            return _comTran;
        }
    }


    /// <summary>
    /// 构建方法
    /// </summary>
    public BaseComponet(UIComType type, Transform father)
    {
        _comType = type;
        _comGo = UIManager.Instance.CreateCom(type);
        // The object is activated and flagged visible together, so the flag starts out matching
        // the object even if CreateCom returns a deactivated object.
        _comGo.SetActive(true);
        _isVisble = true;

        _comTran = _comGo.transform;

        // SetParent keeps world position, rotation and scale by default, so local scale and
        // position are reset right after. This places the widget at the parent's origin at unit
        // scale, whatever the parent's own scale.
        _comTran.SetParent(father);
        _comTran.localScale = new Vector3(1, 1, 1);
        _comTran.localPosition = new Vector3(0, 0, 0);
        // Init is virtual and called from the base constructor, so a subclass override runs before
        // that subclass's constructor body; it can rely on field initializers but not on values
        // the constructor assigns.
        Init();
    }

    /// <summary>
    /// 有些组件是脚本中加的
    /// </summary>
    public BaseComponet(GameObject own)
    {
        // The object already exists, so no parenting and no scale or position reset happen; it
        // keeps its current place in the hierarchy.
        _comGo = own;
        _comGo.SetActive(true);
        _isVisble = true;

        _comTran = _comGo.transform;
        Init();
    }


    //虚方法的加入可以让子类选择实现
    #region ==============================
    /// <summary>
    /// 初始化方法（构建方法后调用）
    /// </summary>
    public virtual void Init()
    {

    }

    /// <summary>
    /// 设置方法（打开面板后调用）
    /// </summary>
    public virtual void SetCom()
    {

    }

    /// <summary>
    /// 回收组件
    /// </summary>
    public virtual void Recycle()
    {
        // The guard keeps a missing GameObject from reaching RecycleCom. The fields are not
        // cleared afterwards, so this wrapper still refers to the object it handed back.
        if (_comGo != null)
        {
            // The stored type is passed along, so UIManager learns which widget kind the object
            // belongs to.
            UIManager.Instance.RecycleCom(_comType, _comGo);
        }
    }
    #endregion


    //添加可见性判断
    /// <summary>
    /// 设置显示或者隐藏
    /// </summary>
    /// <param name="isVisble">If set to <c>true</c> is visble.</param>
    public void SetVisble(bool isVisble)
    {
        // Skipping an unchanged state avoids redundant SetActive calls; because the check uses the
        // flag, an object activated or deactivated elsewhere is not corrected here.
        if (_isVisble == isVisble)
        {
            return;
        }
        // Unlike panels, which fade through a CanvasGroup, widgets are shown and hidden with
        // SetActive, which also switches every child.
        ComGo.SetActive(isVisble);
        _isVisble = isVisble;
    }

    protected virtual void Update()
    {

    }
}

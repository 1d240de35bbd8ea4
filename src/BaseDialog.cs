/*
 * Gives every panel class a lazily created singleton and a shared show/hide cycle. The first Show
 * asks UIManager to build the panel from the type set by CreateDialog, which must therefore run
 * before it. Later Shows and Hides only change the root CanvasGroup's alpha and raycast blocking,
 * and each real change fires OnShowOrHideEvent with the new state. Layering places the panel's
 * sibling index relative to UIManager.Instance.MaxSiblingIndex.
 */
using UnityEngine;
using UnityEngine.UI;

//======================================================================
//整个游戏UI路径，情况说明与更改方案 
//当前有2层结构
//最底层为Canvas统一管理UI的大小，不透明度，锚点在/UIDialog/UIDialog/UICanvas下可进行更改
//第二层是所有面板，编辑器下可更改锚点，位置，大小
//例子：如果A面板位于Canvas下，B面板的Transform父物体为A面板的话，A面板会影响B的显示，只要在B被调用Show前先对A面板SetActive(true)， 在Inspector里调整，Hide的话也一样
//============================================================================================
/// <summary>
/// UI框架基类 加入了获得Transform、Hide、RecycleCom等方法
/// </summary>
public class BaseDialog<T> : IBaseDialog where T: new ()    //IBaseDialog接口
{
    protected static readonly object lylock = new object();
    /// <summary>
    /// Static fields of a generic class are separate for each closed type, so every T gets its own
    /// instance and lock.
    /// </summary>
    protected static T _Instance;

    protected UIDialogType _dialogType; //面板类型
    protected GameObject _panelGo;      //面板自身GameObject
    protected Transform _panelTran;     //面板自身GameObjectTransform
    
    //======================================================================
    //添加了CanvasGroup，UI界面的显示将通过这个而非SetActive，因为后者会影响到子物体，为避免被父物体影响，我们不使用它
    //============================================================================================
    protected CanvasGroup _canvasGroup; 

    /// <summary>
    /// Stays false until the first Show, so Hide on a never-shown panel returns before touching the
    /// still-null CanvasGroup.
    /// </summary>
    protected bool _isVisible;          //是否可见

    public delegate void DialogShowOrHideEventHandle(bool isVisble);

    public event DialogShowOrHideEventHandle OnShowOrHideEvent;

    public GameObject PanelGo 
    {
        get 
        {
            return _panelGo;
        }
    }

    public Transform PanelTran
    {
        get
        {
            return _panelTran;
        }
    }

    //======================================================================
    //获取面板在窗口游戏对象里的索引，可用来设置本窗口显示在其他某个窗口之上
    //下面的OffsetSiblingIndex是为了实现一种功能去特殊处理其他窗口与特定窗口的叠加效果，具体分析看对应代码
    //============================================================================================
    public int SiblingIndex
    {
        get
        {
            if (PanelTran != null)
            {
                return PanelTran.GetSiblingIndex();
            }
            // Returns 0 when the panel has not been built, which looks the same as a built panel
            // that is the first child.
            return 0;
        }
    }

    //======================================================================
    //获取面板索引与UIManager.Instance.MaxSiblingIndex的差
    //============================================================================================
    public int OffsetSiblingIndex
    {
        get
        {
            if (PanelTran != null)
            {
                // Example: index 3 with MaxSiblingIndex 5 gives -2. Passing -2 back to
                // SetHierarchy(false, -2) restores index 3, as long as MaxSiblingIndex has not
                // changed.
                return PanelTran.GetSiblingIndex() - UIManager.Instance.MaxSiblingIndex;
            }
            return 0;
        }
    }

    public bool IsVisble
    {
        get
        {
            return _isVisible;
        }
        // Writing this directly makes the next Show or Hide return early without touching the
        // CanvasGroup.
        set
        {
            _isVisible = value;
        }
    }

    public UIDialogType DialogType
    {
        get
        {
            return _dialogType;
        }
    }
    

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            if (_Instance == null)
            {
                lock (lylock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new T();
                    }
                }
            }
            return _Instance;
        }
    }

    /// <summary>
    /// 创建面板
    /// </summary>
    public void CreateDialog(UIDialogType uiDialogType)
    {
        _dialogType = uiDialogType;
    }

    /// <summary>
    /// 初始化方法（构建方法后调用）
    /// </summary>
    public virtual void Init()
    {

    }

    //元逻辑
    /// <summary>
    /// 显示此面板
    /// </summary>
    public virtual void Show()
    {
        if (_isVisible)
        {
            return;
        }
        // Runs only on the first Show: it builds the GameObject, caches its transform and
        // CanvasGroup, activates it once and runs Init, so Init never runs twice. The root must
        // carry a CanvasGroup, because CanvasShowLogic uses it without a null check.
        if (_panelGo == null)
        {
            _panelGo = UIManager.Instance.CreateDialog(_dialogType);
            _panelTran = _panelGo.transform;
            _canvasGroup = _panelGo.GetComponent<CanvasGroup>();
            _panelGo.SetActive(true);
            Init();
        }
        // AfterShow runs while _isVisible is still false; the flag is set before the event fires,
        // so listeners reading IsVisble see true.
        CanvasShowLogic();
        AfterShow();
        _isVisible = true;
        InvokeOnShowOrHideEvent();
    }

    /// <summary>
    /// 加入显示层级排序逻辑，Show
    /// isLast 是否显示在最上层
    /// offsetIndex 偏移量可正可负只有当isLast为false时才起作用，确定面板在所有面板中的显示先后顺序（重要）
    /// </summary>
    public virtual void Show(bool isLast, int offsetIndex = 0)
    {
        // Show returns early for an already visible panel, but layering still runs, so this
        // overload can also reorder an open panel.
        Show();
        SetHierarchy(isLast, offsetIndex);
    }

    /// <summary>
    /// 显示并播放面板根节点Animation的默认（进场）动画。参数可空，使 Show(true) 仍调用上面的 Show(bool isLast, int offsetIndex)
    /// </summary>
    public void Show(bool? isNeedAnim)
    {
        Show();
        if (isNeedAnim == true && _panelTran.GetComponent<Animation>() != null)
            _panelTran.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// 原Canvas的元逻辑，处理CanvasGroup的显示，可根据情况进行逻辑重写
    /// </summary>
    public virtual void CanvasShowLogic()
    {
        _canvasGroup.alpha = 1;
        _canvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// 隐藏面板全部逻辑
    /// </summary>

    //元逻辑
    public virtual void Hide()
    {
        if (!_isVisible)
        {
            return;
        }
        // The GameObject stays active and only becomes transparent and click-through, so its
        // layout and sibling index remain. RecycleCom runs after AfterHide so subclasses can give
        // back their widgets.
        CanvasHideLogic();
        AfterHide();
        RecycleCom();
        _isVisible = false;
        InvokeOnShowOrHideEvent();
    }

    /// <summary>
    /// 原Canvas的元逻辑，处理CanvasGroup的隐藏，可根据情况进行逻辑重写
    /// </summary>
    public virtual void CanvasHideLogic()
    {
        _canvasGroup.alpha = 0;
        _canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// 显示后逻辑（设置body状态什么的）
    /// </summary>
    public virtual void AfterShow()
    {

    }

    /// <summary>
    /// 隐藏后逻辑（设置body状态什么的）
    /// </summary>
    public virtual void AfterHide()
    {

    }

    public virtual void RecycleCom()
    {

    }

    //======================================================================
    //UI显示层级调整
    //方法说明
    //SetHierarchy(bool isLast, int offsetIndex = 0)
    //bool isLast 是否显示在最上层(此处PanelTran.GetSiblingIndex()值最大，本面板的UI组件会最先被点击)
    //int offsetIndex 偏移量可正可负，只有当isLast为false时才起作用，面板索引设为UIManager.Instance.MaxSiblingIndex+offsetIndex，小于0时取0
    //============================================================================================
    public virtual void SetHierarchy(bool isLast, int offsetIndex = 0)
    {
        // Unity's overloaded bool test also treats a destroyed transform as missing, so unbuilt or
        // destroyed panels are left alone.
        if (!_panelTran)
            return;
        if (isLast)
        {
            _panelTran.SetAsLastSibling();
            return;
        }
        // Example: MaxSiblingIndex 5 with offset -2 gives index 3, while offset -8 gives -3, which
        // is clamped to 0.
        int siblingIndex = UIManager.Instance.MaxSiblingIndex + offsetIndex;
        if (siblingIndex < 0)
        {
            siblingIndex = 0;
        }
        _panelTran.SetSiblingIndex(siblingIndex);
    }

    public virtual void Update()
    {

    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    protected virtual void OnBtnClick(Button btn)
    {

    }

    /// <summary>
    /// 委托添加与移除
    /// </summary>
    public void SubscibeOnShowOrHideEvent(DialogShowOrHideEventHandle handle)
    {
        // Adding the same handler twice makes it fire twice, and each unsubscribe removes one
        // copy.
        OnShowOrHideEvent += handle;
    }

    public void UnsubscribeOnShowOrHideEvent(DialogShowOrHideEventHandle handle)
    {
        OnShowOrHideEvent -= handle;
    }

    /// <summary>
    ///  事件得到触发
    /// </summary>
    protected void InvokeOnShowOrHideEvent()
    {
        // The null check is needed because invoking an event with no subscribers would throw;
        // handlers receive the state that Show or Hide has already updated.
        if (OnShowOrHideEvent != null)
            OnShowOrHideEvent(IsVisble);
    }
}

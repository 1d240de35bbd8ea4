/*
 * A section of a panel that already exists as a child object, with BaseDialog's show/hide cycle. BindSubDialog
 * takes the object, runs Init and leaves the section hidden; Show and Hide toggle its CanvasGroup (added when
 * the object has none), run AfterShow or AfterHide and RecycleCom, and raise OnShowOrHideEvent on each change.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 子面板基类（绑定面板里已有的子物体）
/// </summary>
public class BaseSubDialog
{
    protected GameObject _panelGo;
    protected Transform _panelTran;
    protected CanvasGroup _canvasGroup;
    protected bool _isVisible;

    public delegate void SubDialogShowOrHideEventHandle(bool isVisble);

    public event SubDialogShowOrHideEventHandle OnShowOrHideEvent;

    public GameObject PanelGo
    {
        get { return _panelGo; }
    }

    public Transform PanelTran
    {
        get { return _panelTran; }
    }

    public bool IsVisble
    {
        get { return _isVisible; }
    }

    /// <summary>
    /// 绑定子物体并初始化，绑定后为隐藏状态
    /// </summary>
    public virtual void BindSubDialog(GameObject panelGo)
    {
        _panelGo = panelGo;
        _panelTran = panelGo.transform;
        _canvasGroup = panelGo.GetComponent<CanvasGroup>();
        if (_canvasGroup == null)
        {
            _canvasGroup = panelGo.AddComponent<CanvasGroup>();
        }
        Init();
        CanvasHideLogic();
        _isVisible = false;
    }

    /// <summary>
    /// 初始化方法（绑定时调用）
    /// </summary>
    public virtual void Init()
    {

    }

    public virtual void Show()
    {
        if (_isVisible)
        {
            return;
        }
        CanvasShowLogic();
        AfterShow();
        _isVisible = true;
        InvokeOnShowOrHideEvent();
    }

    public virtual void Hide()
    {
        if (!_isVisible)
        {
            return;
        }
        CanvasHideLogic();
        AfterHide();
        RecycleCom();
        _isVisible = false;
        InvokeOnShowOrHideEvent();
    }

    public virtual void CanvasShowLogic()
    {
        _canvasGroup.alpha = 1;
        _canvasGroup.blocksRaycasts = true;
    }

    public virtual void CanvasHideLogic()
    {
        _canvasGroup.alpha = 0;
        _canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// 显示后逻辑
    /// </summary>
    public virtual void AfterShow()
    {

    }

    /// <summary>
    /// 隐藏后逻辑
    /// </summary>
    public virtual void AfterHide()
    {

    }

    public virtual void RecycleCom()
    {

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

    public void SubscibeOnShowOrHideEvent(SubDialogShowOrHideEventHandle handle)
    {
        OnShowOrHideEvent += handle;
    }

    public void UnsubscribeOnShowOrHideEvent(SubDialogShowOrHideEventHandle handle)
    {
        OnShowOrHideEvent -= handle;
    }

    protected void InvokeOnShowOrHideEvent()
    {
        if (OnShowOrHideEvent != null)
            OnShowOrHideEvent(_isVisible);
    }
}

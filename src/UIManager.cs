/*
 * Owns the UI root: on creation it instantiates the canvas, the UI camera and the EventSystem from the paths
 * UIContent.Init has set, all kept across scenes. Panels register here by type; CreateDialog builds a panel
 * from its prefab under the canvas, HideAllDialog hides every visible one. Widgets come from a pool per
 * UIComType: RecycleCom parks a widget, inactive, under this object and CreateCom hands it out again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI管理类：UI根节点、面板登记、面板创建、组件对象池
/// </summary>
public class UIManager : BaseSinglton<UIManager>
{
    private Transform _canvasTran;              //所有面板的父物体
    private Camera _uiCamera;
    private CanvasScaler _uiCanvasScaler;
    private EventSystem _eventSystem;

    private Dictionary<UIDialogType, IBaseDialog> _dicDialog = new Dictionary<UIDialogType, IBaseDialog>();
    private Dictionary<UIComType, Stack<GameObject>> _dicComPool = new Dictionary<UIComType, Stack<GameObject>>();

    public Camera UiCamera
    {
        get { return _uiCamera; }
    }

    public CanvasScaler UiCanvasScaler
    {
        get { return _uiCanvasScaler; }
    }

    /// <summary>
    /// 画布下最上层面板的索引
    /// </summary>
    public int MaxSiblingIndex
    {
        get { return _canvasTran.childCount - 1; }
    }

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        GameObject canvasGo = LoadGameObject(UIContent.Instance.CanvasPath, null);
        DontDestroyOnLoad(canvasGo);
        _canvasTran = canvasGo.transform;
        _uiCanvasScaler = canvasGo.GetComponent<CanvasScaler>();

        GameObject cameraGo = LoadGameObject(UIContent.Instance.UiCameraPath, null);
        DontDestroyOnLoad(cameraGo);
        _uiCamera = cameraGo.GetComponent<Camera>();

        GameObject eventSystemGo = LoadGameObject(UIContent.Instance.EventSystemPath, null);
        DontDestroyOnLoad(eventSystemGo);
        _eventSystem = eventSystemGo.GetComponent<EventSystem>();
    }

    /// <summary>
    /// 登记面板，HideAllDialog用
    /// </summary>
    public void AddDialogToDic(IBaseDialog dialog)
    {
        _dicDialog[dialog.DialogType] = dialog;
    }

    /// <summary>
    /// 按面板类型加载预制体，创建在画布下（最上层）
    /// </summary>
    public GameObject CreateDialog(UIDialogType dialogType)
    {
        return LoadGameObject(UIContent.Instance.GetDialogPath(dialogType), _canvasTran);
    }

    /// <summary>
    /// 隐藏所有显示中的面板
    /// </summary>
    public void HideAllDialog()
    {
        foreach (IBaseDialog dialog in _dicDialog.Values)
        {
            if (dialog.IsVisble)
            {
                dialog.Hide();
            }
        }
    }

    /// <summary>
    /// 取一个组件物体：先从回收池取，没有则加载预制体创建
    /// </summary>
    public GameObject CreateCom(UIComType comType)
    {
        Stack<GameObject> pool;
        if (_dicComPool.TryGetValue(comType, out pool) && pool.Count > 0)
        {
            return pool.Pop();
        }
        return LoadGameObject(UIContent.Instance.GetComPath(comType), null);
    }

    /// <summary>
    /// 回收组件物体：隐藏后放到本物体下等待复用
    /// </summary>
    public void RecycleCom(UIComType comType, GameObject comGo)
    {
        Stack<GameObject> pool;
        if (!_dicComPool.TryGetValue(comType, out pool))
        {
            pool = new Stack<GameObject>();
            _dicComPool.Add(comType, pool);
        }
        comGo.SetActive(false);
        comGo.transform.SetParent(transform, false);
        pool.Push(comGo);
    }

    /// <summary>
    /// 关闭UI输入（加载中等）
    /// </summary>
    public void CloseEventSystem()
    {
        _eventSystem.enabled = false;
    }

    public void OpenEventSystem()
    {
        _eventSystem.enabled = true;
    }

    /// <summary>
    /// 加载并实例化预制体，去掉名字里的"(Clone)"
    /// </summary>
    private GameObject LoadGameObject(string path, Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        GameObject go = parent == null ? Instantiate(prefab) : Instantiate(prefab, parent);
        go.name = prefab.name;
        return go;
    }
}

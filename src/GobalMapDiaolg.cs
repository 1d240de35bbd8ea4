/*
 * Shows the full world map as a RawImage fed by a RenderTexture that MiniMapManager renders into,
 * lets the player drag it with one finger and pinch-zoom it with two, and lists the current map
 * icons. AfterShow starts the rendering, resets the map, and subscribes to pointer down/up,
 * icon-list changes and the per-frame TimerManager update; AfterHide stops the rendering and
 * removes the same handlers. Pointer events keep a list of active finger ids, and
 * RefreshFingerMode turns that list into a mode. Update reads the mode each frame and calls
 * MoveMap or SclarMap, and both keep the map inside bounds centred on its layout position.
 */
using EZFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Map offset, scale and finger tracking are reset on every AfterShow; the RenderTexture is created
/// once and kept across shows.
/// </summary>
public class GobalMapDiaolg : BaseDialog<GobalMapDiaolg>
{
    #region 成员变量

    //地图最大缩放系数
    private const float MAX_SCLAR_SIZE = 3.0f;
    //地图最小缩放系统
    private const float MIN_SCLAR_SIZE = 1.0f;
    //地图屏幕缩放系数
    private const float SCLAR_COFF = 2.0f;
    //地图移动系数
    private const float MOVE_COFF = 2.0f;

    //全局地图UI
    private RawImage _rawMiniMapGobal;
    //全局地图Texture
    private RenderTexture _miniMapGobalRenderTex;
    //关闭按钮
    private Button _btnClose;
    //触控Handle
    private PointerHandleEvent _zoomFreeHandleEvent;
    //是否开启缩放
    private bool _isOpenZoomFree;
    //触控到的手指id
    private List<int> _listTouchFingerId = new List<int>();
    //第一根手指的坐标
    private Vector2 _firstFingerTemPos;
    //第二根手指的坐标
    private Vector2 _secondFingerTemPos;
    //当前手指模式
    [SerializeField]
    private FingerCountMode _curFingerCountMode;

    //Canvas宽度
    private float _canvasWidth;
    //Canvas高度
    private float _canvasHeight;
    //地图初始位置
    private Vector2 _mapOriginalPos;
    //地图初始的宽度
    private float _originalWidth;
    //地图初始的高度
    private float _originalHeight;

    //当前地图的缩放系数
    private float CurMapSclar { get { return _rawMiniMapGobal.rectTransform.localScale.x; } }
    //当前地图的宽度
    private float CurMapWidth { get { return CurMapSclar * _originalWidth; } }
    //当前地图的高度
    private float CurMapHeight { get { return CurMapSclar * _originalHeight; } }

    /// <summary>
    /// Parent transform under which RefreshMapIconListInfo creates one MapIconItem per icon entry.
    /// </summary>
    private Transform _mapIconContent;
    /// <summary>
    /// Icon items currently built; every rebuild and RecycleCom recycles all of them and empties
    /// the list.
    /// </summary>
    private List<MapIconItem> _listMapIconItems = new List<MapIconItem>();
    #endregion


    public override void Init()
    {
        base.Init();

        _rawMiniMapGobal = PanelTran.Find("MapMask/MiniMapRenderTexGlobal").GetComponent<RawImage>();
        _btnClose = PanelTran.Find("BtnClose").GetComponent<Button>();
        _zoomFreeHandleEvent = PanelTran.Find("MapMask").GetComponent<PointerHandleEvent>();
        // Recorded once from the prefab layout. The position is where ResetMapPosAndScale returns
        // the map and the centre of every clamp range, and the width and height are the scale-1
        // size that CurMapWidth and CurMapHeight multiply.
        _mapOriginalPos = _rawMiniMapGobal.rectTransform.anchoredPosition;
        _originalWidth = _rawMiniMapGobal.rectTransform.sizeDelta.x;
        _originalHeight = _rawMiniMapGobal.rectTransform.sizeDelta.y;
        _mapIconContent = PanelTran.Find("MapIconContent");
        _btnClose.onClick.AddListener(() =>
        {
            OnBtnClick(_btnClose);
        });
    }

    public override void CanvasShowLogic()
    {
        base.CanvasShowLogic();
    }

    public override void CanvasHideLogic()
    {
        base.CanvasHideLogic();
    }


    public override void AfterShow()
    {
        base.AfterShow();

        //显示全局地图
        ShowGobalMiniMap();
        //获取Canvas显示范围
        _canvasHeight = UIManager.Instance.UiCanvasScaler.referenceResolution.y;
        // The scaler's reference resolution, not the live screen size, is taken as the visible
        // area that MoveMap and SclarMap compare the map size against.
        _canvasWidth = UIManager.Instance.UiCanvasScaler.referenceResolution.x;
        //重置地图位置和大小
        _isOpenZoomFree = false;
        // Returns the map to scale 1 at its layout position each time the dialog opens, so zoom
        // from a previous opening is not kept.
        ResetMapPosAndScale();
        //清空记录玩家触控的手指
        _listTouchFingerId.Clear();
        //重置手指模式
        _curFingerCountMode = FingerCountMode.None;
        //监听事件
        _zoomFreeHandleEvent.OnDown += ZoomFreeOnPointerDown;
        // These handlers and the two below must be removed in AfterHide; subscribing again on the
        // next show without that would run each handler twice.
        _zoomFreeHandleEvent.OnUp += ZoomFreeOnPointerUp;
        //图标界面显示
        RefreshMapIconListInfo();
        BaseSinglton<MiniMapManager>.Instance.OnMapIconListChangeEvent += RefreshMapIconListInfo;
        // Update is driven by TimerManager's per-frame event only between AfterShow and AfterHide.
        TimerManager.Instance.UpdateDelegateEvent += Update;
    }

    public override void AfterHide()
    {
        base.AfterHide();

        //关闭全局地图
        HideGobalMiniMap();
        //解除事件绑定
        _zoomFreeHandleEvent.OnDown -= ZoomFreeOnPointerDown;
        _zoomFreeHandleEvent.OnUp -= ZoomFreeOnPointerUp;
        BaseSinglton<MiniMapManager>.Instance.OnMapIconListChangeEvent -= RefreshMapIconListInfo;
        TimerManager.Instance.UpdateDelegateEvent -= Update;
    }

    /// <summary>
    /// Each frame, one finger moves the map by that finger's deltaPosition. With two, the current
    /// pinch distance is compared with the positions stored last frame (or at touch-down), then
    /// both stored positions are refreshed so the next frame measures only new change.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (_isOpenZoomFree)
        {
            switch (_curFingerCountMode)
            {
                case FingerCountMode.None:
                    _isOpenZoomFree = false;
                    break;
                case FingerCountMode.One:
                    for (int i = 0; i < Input.touches.Length; i++)
                    {
                        // Mode One means the list holds exactly one id, so index 0 exists; touches
                        // with other ids are ignored.
                        if(Input.touches[i].fingerId == _listTouchFingerId[0])
                        {
                            MoveMap(Input.touches[i].deltaPosition);
                        }
                    }
                    break;
                case FingerCountMode.Two:
                    // Starts from last frame's positions so that a finger missing from
                    // Input.touches this frame contributes no change.
                    Vector2 curFirstFinger = _firstFingerTemPos;
                    Vector2 curSecondFinger = _secondFingerTemPos;
                    for (int i = 0; i < Input.touches.Length; i++)
                    {
                        if (Input.touches[i].fingerId == _listTouchFingerId[0])
                        {
                            curFirstFinger = Input.touches[i].position;
                        }
                        else if (Input.touches[i].fingerId == _listTouchFingerId[1])
                        {
                            curSecondFinger = Input.touches[i].position;
                        }
                    }
                    SclarMap(curFirstFinger, curSecondFinger, _firstFingerTemPos, _secondFingerTemPos);
                    // Must run after SclarMap, which needs the old positions as its baseline.
                    RecordLastFirstFingerPos(_listTouchFingerId[0]);
                    RecordLastTwoFingerPos(_listTouchFingerId[1]);
                    break;
            }
        }
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnClose)
        {
            Hide();
        }
    }

    public override void RecycleCom()
    {
        base.RecycleCom();
        // Icon items are recycled along with the dialog's components, leaving the list empty for
        // the next RefreshMapIconListInfo.
        for (int i = 0; i < _listMapIconItems.Count; i++)
        {
            _listMapIconItems[i].Recycle();
        }
        _listMapIconItems.Clear();
    }

    private void ShowGobalMiniMap()
    {
        // Created on the first show at the map's sizeDelta in pixels (e.g. 1024×512 gives a
        // 1024×512 ARGB32 texture with a 24-bit depth buffer) and reused on later shows.
        if(_miniMapGobalRenderTex == null)
        {
            _miniMapGobalRenderTex = new RenderTexture((int)_rawMiniMapGobal.rectTransform.sizeDelta.x, (int)_rawMiniMapGobal.rectTransform.sizeDelta.y, 24, RenderTextureFormat.ARGB32);
        }
        _rawMiniMapGobal.texture = _miniMapGobalRenderTex;
        BaseSinglton<MiniMapManager>.Instance.OpenGobalMiniMapRender(_miniMapGobalRenderTex);
    }

    private void HideGobalMiniMap()
    {
        // Stops the manager's rendering; the RenderTexture itself is kept for the next show.
        BaseSinglton<MiniMapManager>.Instance.CloseGobelMiniMapRender();
    }

    /// <summary>
    /// A touch is matched to the pointer event by exact screen position, and only a touch at that
    /// position adds its finger id. With no touches (e.g. mouse input), nothing is recorded and the
    /// mode stays None.
    /// </summary>
    private void ZoomFreeOnPointerDown(PointerEventData eventData)
    {
        //记录触控的手指Id
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if(Input.touches[i].position == eventData.position)
            {
                _listTouchFingerId.Add(Input.touches[i].fingerId);
            }
        }
        RefreshFingerMode();
    }

    /// <summary>
    /// Removes the id of the touch at the released position, then recomputes the mode.
    /// </summary>
    private void ZoomFreeOnPointerUp(PointerEventData eventData)
    {
        //删除移除的手指Id
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].position == eventData.position)
            {
                _listTouchFingerId.Remove(Input.touches[i].fingerId);
            }
        }
        RefreshFingerMode();
    }

    //刷新手指状态
    private void RefreshFingerMode()
    {
        //如果存储的手指数为0 重置模式
        if (_listTouchFingerId.Count == 0)
        {
            _curFingerCountMode = FingerCountMode.None;
            return;
        }
        //验证存储的手指是否已经移除
        bool _isContaintFingerId = false;
        // Walks backwards so that removing an entry does not shift entries not yet visited; any
        // stored id whose finger is absent from Input.touches is dropped.
        for (int i = _listTouchFingerId.Count - 1; i >= 0; i--)
        {
            _isContaintFingerId = false;
            for (int j = 0; j < Input.touches.Length; j++)
            {
                if (Input.touches[j].fingerId == _listTouchFingerId[i])
                {
                    _isContaintFingerId = true;
                }
            }
            if (!_isContaintFingerId)
            {
                _listTouchFingerId.Remove(_listTouchFingerId[i]);
            }
        }

        //再次验证手指数量
        if (_listTouchFingerId.Count == 0)
        {
            _curFingerCountMode = FingerCountMode.None;
        }
        if (_listTouchFingerId.Count == 1)
        {
            _curFingerCountMode = FingerCountMode.One;
        }
        // Three or more fingers still count as Two; only the first two stored ids drive the pinch.
        if (_listTouchFingerId.Count >= 2)
        {
            _curFingerCountMode = FingerCountMode.Two;
        }

        //记录坐标
        switch (_curFingerCountMode)
        {
            case FingerCountMode.None:
                _isOpenZoomFree = false;
                break;
            case FingerCountMode.One:
                // _isOpenZoomFree enables Update's handling and is on whenever at least one finger
                // is tracked.
                _isOpenZoomFree = true;
                RecordLastFirstFingerPos(_listTouchFingerId[0]);
                break;
            // Snapshots the starting positions so that the first Update of a pinch measures from
            // where the fingers went down, not from stale values.
            case FingerCountMode.Two:
                _isOpenZoomFree = true;
                RecordLastFirstFingerPos(_listTouchFingerId[0]);
                RecordLastTwoFingerPos(_listTouchFingerId[1]);
                break;
        }
    }

    /// <summary>
    /// Copies the given finger's current screen position into the first-finger slot; if that finger
    /// is not in Input.touches, the old value is kept.
    /// </summary>
    private void RecordLastFirstFingerPos(int fingerId)
    {
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].fingerId == fingerId)
            {
                _firstFingerTemPos = Input.touches[i].position;
            }
        }
    }

    /// <summary>
    /// Same as RecordLastFirstFingerPos, but for the second slot.
    /// </summary>
    private void RecordLastTwoFingerPos(int fingerId)
    {
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].fingerId == fingerId)
            {
                _secondFingerTemPos = Input.touches[i].position;
            }
        }
    }

    //移动地图
    private void MoveMap(Vector2 deltaPosition)
    {
        //验证是否超过屏幕
        float _minAnchordX = _mapOriginalPos.x;
        float _maxAnchordX = _mapOriginalPos.x;
        float _minAnchordY = _mapOriginalPos.y;
        float _maxAnchordY = _mapOriginalPos.y;
        // When the scaled map is wider than the canvas, it may slide half the overflow either way.
        // For example, width 1000 at scale 2 is 2000, and a 1334 canvas gives an overflow of 666,
        // so x stays within origin ±333. A map no larger than the canvas is pinned to the origin
        // on that axis.
        if (CurMapWidth > _canvasWidth)
        {
            _minAnchordX = _mapOriginalPos.x - (CurMapWidth - _canvasWidth)*0.5f;
            _maxAnchordX = _mapOriginalPos.x + (CurMapWidth - _canvasWidth)*0.5f;
        }
        if (CurMapHeight > _canvasHeight)
        {
            _minAnchordY = _mapOriginalPos.y - (CurMapHeight - _canvasHeight)*0.5f;
            _maxAnchordY = _mapOriginalPos.y + (CurMapHeight - _canvasHeight)*0.5f;
        }

        //计算移动
        var deltaCoff = deltaPosition / Screen.height/ CurMapSclar;
        // The finger delta becomes a fraction of screen height, is divided by scale so zoomed-in
        // drags move less, then is multiplied by the original size and MOVE_COFF. For example,
        // delta x 10 px, Screen.height 750, scale 2 and width 1000 give 10/750/2*1000*2 ≈ 13.3
        // units; both axes divide by Screen.height.
        float _tempX = _rawMiniMapGobal.rectTransform.anchoredPosition.x + deltaCoff.x * _originalWidth*MOVE_COFF;
        float _tempY = _rawMiniMapGobal.rectTransform.anchoredPosition.y  + deltaCoff.y * _originalHeight*MOVE_COFF;
        // Clamped after the move so the map never goes past the bounds computed above.
        _tempX = Mathf.Clamp(_tempX, _minAnchordX, _maxAnchordX);
        _tempY = Mathf.Clamp(_tempY, _minAnchordY, _maxAnchordY);
        _rawMiniMapGobal.rectTransform.anchoredPosition = new Vector3(_tempX, _tempY);
    }

    //缩放地图
    private void SclarMap(Vector2 firstFingerPos,Vector2 secondFingerPos,Vector2 lastFirstFingerPos,Vector2 lastSecondFingerPos)
    {
        //计算移动两个手指之间的距离  缩放
        var curFingerDistance = Vector2.Distance(firstFingerPos,secondFingerPos);
        var lastFingerDistance = Vector2.Distance(lastFirstFingerPos, lastSecondFingerPos);
        // The change in finger spacing, as a fraction of screen height and times SCLAR_COFF, is
        // added to the scale. For example, spacing going from 200 to 275 px on a 750 px-high
        // screen gives 75/750 = 0.1, times 2 = 0.2, so scale 1.0 becomes 1.2, then it is clamped
        // to 1–3.
        var _tempDeltaSclar = (curFingerDistance - lastFingerDistance) / Screen.height;
        var _tempSclar = CurMapSclar + _tempDeltaSclar * SCLAR_COFF;
        _tempSclar = Mathf.Clamp(_tempSclar, MIN_SCLAR_SIZE, MAX_SCLAR_SIZE);
        // Scale is uniform in x and y, which CurMapSclar relies on by reading only x.
        _rawMiniMapGobal.rectTransform.localScale = new Vector3(_tempSclar, _tempSclar, 1);

        //计算移动
        if(_tempDeltaSclar < 0)
        {
            //验证是否超过屏幕
            float _minAnchordX = _mapOriginalPos.x;
            // Only a shrink is followed by a re-clamp. A smaller map has narrower bounds, so a
            // position that was inside them may now be outside, while growing only widens the
            // bounds.
            float _maxAnchordX = _mapOriginalPos.x;
            float _minAnchordY = _mapOriginalPos.y;
            float _maxAnchordY = _mapOriginalPos.y;
            if (CurMapWidth > _canvasWidth)
            {
                _minAnchordX = _mapOriginalPos.x - (CurMapWidth - _canvasWidth)*0.5f;
                _maxAnchordX = _mapOriginalPos.x + (CurMapWidth - _canvasWidth)*0.5f;
            }
            if (CurMapHeight > _canvasHeight)
            {
                _minAnchordY = _mapOriginalPos.y - (CurMapHeight - _canvasHeight)*0.5f;
                _maxAnchordY = _mapOriginalPos.y + (CurMapHeight - _canvasHeight)*0.5f;
            }

            //计算移动
            float _tempX = _rawMiniMapGobal.rectTransform.anchoredPosition.x;
            float _tempY = _rawMiniMapGobal.rectTransform.anchoredPosition.y;
            _tempX = Mathf.Clamp(_tempX, _minAnchordX, _maxAnchordX);
            _tempY = Mathf.Clamp(_tempY, _minAnchordY, _maxAnchordY);
            _rawMiniMapGobal.rectTransform.anchoredPosition = new Vector3(_tempX, _tempY);
        }
    }

    private void ResetMapPosAndScale()
    {
        // Only the anchored position and scale change here; finger tracking is reset separately in
        // AfterShow.
        _rawMiniMapGobal.rectTransform.anchoredPosition = _mapOriginalPos;
        _rawMiniMapGobal.rectTransform.localScale = Vector3.one;
    }

    private void RefreshMapIconListInfo()
    {
        for (int i = 0; i < _listMapIconItems.Count; i++)
        {
            _listMapIconItems[i].Recycle();
        }
        _listMapIconItems.Clear();

        // The whole list is rebuilt on every change event instead of updating icons in place.
        var curIconTypeList = BaseSinglton<MiniMapManager>.Instance.GetCurIconlist();
        //排序
        curIconTypeList.Sort();
        for (int i = 0; i < curIconTypeList.Count; i++)
        {
            // Each entry gets a new MapIconItem parented to _mapIconContent; SetCom fills it from
            // the entry and SetVisble shows it.
            var _tempItem = new MapIconItem(UIComType.MapIconItem, _mapIconContent);
            _tempItem.SetCom(curIconTypeList[i]);
            _tempItem.SetVisble(true);
            _listMapIconItems.Add(_tempItem);
        }
    }

    //手指触控的模式
    private enum FingerCountMode
    {
        /// <summary>
        /// Two covers two or more fingers; see RefreshFingerMode.
        /// </summary>
        None = 0,//没有手指
        One =1,//一根手指
        Two=2//两根手指
    }
}

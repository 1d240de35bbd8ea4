/*
 * Runs a minimap panel that can be folded away and switched between camera views. Init finds the
 * child widgets and sends all five buttons to one OnBtnClick. AfterShow rebuilds either the open
 * or the folded layout from _isUnfold. When the map is open, SetMiniMapRender gives one shared
 * render texture to both the RawImage and the MiniMapManager singleton, hands it the current
 * vehicle's transform, starts rendering and updates the mode label. Folding, hiding the panel or
 * showing it folded all call CloseMiniMapRender, so the map camera only draws while the map is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapSubDialog : BaseSubDialog {

    private const string ANIM_NAME_SHRINK = "UI_MiniMapShrink";
    /// <summary>
    /// Animation.Play looks the clip up by this exact string, so it has to match the clip name.
    /// </summary>
    private const string ANIM_NAME_UNFOLD = "UI_MiniMapUnflod";

    #region 相机模式组件
    private RawImage _rawMiniMap;
    /// <summary>
    /// A single texture shared by the RawImage and the manager's current mode, so the image always
    /// shows what that camera draws.
    /// </summary>
    private RenderTexture _miniMapRenderTex;
    private Text _txtCameraMode;
    private Button _btnLeftMode;
    private Button _btnRightMode;
    private Button _btnOpenGobalMiniMap;
    private Button _btnShrink;
    private Button _btnUnfold;
    private GameObject _miniMapBlock;
    #endregion

    /// <summary>
    /// Stays set across hide and show, so the panel reopens in the state the player left it; Init
    /// sets it to open.
    /// </summary>
    private bool _isUnfold;
    private Animation _anim;

    #region 生命周期

    public override void Init() {
        base.Init();
        _rawMiniMap = PanelTran.Find("MiniMapRenderTex").GetComponent<RawImage>();

        _txtCameraMode = PanelTran.Find("MiniMapBlock/TxtMiniMapMode").GetComponent<Text>();
        _btnLeftMode = PanelTran.Find("MiniMapBlock/BtnLeft").GetComponent<Button>();
        _btnRightMode = PanelTran.Find("MiniMapBlock/BtnRight").GetComponent<Button>();
        _btnOpenGobalMiniMap = PanelTran.Find("MiniMapBlock/BtnGobelMiniMap").GetComponent<Button>();
        _btnShrink = PanelTran.Find("MiniMapBlock/BtnShrink").GetComponent<Button>();
        _btnUnfold = PanelTran.Find("BtnUnfold").GetComponent<Button>();
        _anim = PanelTran.GetComponent<Animation>();
        _miniMapBlock = PanelTran.Find("MiniMapBlock").gameObject;

        _btnLeftMode.onClick.AddListener(() => OnBtnClick(_btnLeftMode));
        _btnRightMode.onClick.AddListener(() => OnBtnClick(_btnRightMode));
        _btnOpenGobalMiniMap.onClick.AddListener(() => OnBtnClick(_btnOpenGobalMiniMap));
        _btnShrink.onClick.AddListener(() => OnBtnClick(_btnShrink));
        _btnUnfold.onClick.AddListener(() => OnBtnClick(_btnUnfold));

        // Init runs before any show, so the first AfterShow takes the open branch.
        _isUnfold = true;
    }

    public override void AfterShow() {
        base.AfterShow();
        if (_miniMapRenderTex == null) {
            // Created on the first show only and reused afterwards; the size is the image's
            // sizeDelta cut to whole pixels, so 256.7 by 180 gives a 256 by 180 texture with a
            // 24-bit depth buffer.
            _miniMapRenderTex = new RenderTexture((int)_rawMiniMap.rectTransform.sizeDelta.x, (int)_rawMiniMap.rectTransform.sizeDelta.y, 24);
        }
        // Stops any shrink or unfold clip still running from an earlier show, so the clip does not
        // keep animating the layout set below.
        _anim.Stop();
        if (_isUnfold) {
            _miniMapBlock.SetActive(true);
            _btnShrink.gameObject.SetActive(true);
            _rawMiniMap.gameObject.SetActive(true);
            SetMiniMapRender();
        } else {
            // The folded layout hides the map block, the shrink button and the map image, leaving
            // BtnUnfold as the way back.
            _miniMapBlock.SetActive(false);
            _btnShrink.gameObject.SetActive(false);
            _rawMiniMap.gameObject.SetActive(false);
            BaseSinglton<MiniMapManager>.Instance.CloseMiniMapRender();
        }
    }

    public override void AfterHide() {
        base.AfterHide();
        // 关闭小地图渲染
        BaseSinglton<MiniMapManager>.Instance.CloseMiniMapRender();
    }

    protected override void OnBtnClick(Button btn) {
        // Every button passes itself in, so the branch is chosen by comparing references; the base
        // handler runs first.
        base.OnBtnClick(btn);
        if (btn == _btnLeftMode) {
            BaseSinglton<MiniMapManager>.Instance.ChangeMiniMapModeLeft();
            // The manager's current mode has just changed, so the texture is bound again to the
            // new mode and the label is refreshed.
            SetMiniMapRender();
        } else if (btn == _btnRightMode) {
            BaseSinglton<MiniMapManager>.Instance.ChangeMiniMapModeRight();
            SetMiniMapRender();
        } else if (btn == _btnOpenGobalMiniMap) {
            // 打开全局地图
            BaseDialog<GobalMapDiaolg>.Instance.Show();
        } else if (btn == _btnShrink) {
            // The shrink clip does the visual folding; clearing the flag makes the next AfterShow
            // build the folded layout.
            _anim.Play(ANIM_NAME_SHRINK);
            // 关闭小地图渲染
            BaseSinglton<MiniMapManager>.Instance.CloseMiniMapRender();
            _isUnfold = false;
        } else if (btn == _btnUnfold) {
            _anim.Play(ANIM_NAME_UNFOLD);
            // Rendering restarts right away while the unfold clip plays, and the flag makes later
            // shows open unfolded.
            SetMiniMapRender();
            _isUnfold = true;
        }
    }
    #endregion

    #region 内部方法
    //////////////////内部方法////////////////
    private void SetMiniMapRender() {
        // Binds the texture, gives the manager the player's vehicle, then opens rendering. This
        // runs again after every unfold and mode change, because each one changes what the
        // manager's current mode should draw into.
        _rawMiniMap.texture = _miniMapRenderTex;
        BaseSinglton<MiniMapManager>.Instance.SetCurModeRenderTex(_miniMapRenderTex);
        // CurVehicleData is read on every call, so a vehicle changed since the last call is picked
        // up.
        BaseSinglton<MiniMapManager>.Instance.SetPlayerTarget(BaseSinglton<CitySimulation.VehicleManager>.Instance.CurVehicleData.transform); // 传递玩家载具
        // 打开小地图渲染
        BaseSinglton<MiniMapManager>.Instance.OpenMiniMapRender();

        // Each mode gets its label from a language table key; a mode without a case keeps the
        // previous text.
        switch (BaseSinglton<MiniMapManager>.Instance.CurMode) {
            case MiniMapManager.MiniMapMode.Follow3D:
                _txtCameraMode.text = LanguageManager.Instance.GetValue(1025001);
                break;
            case MiniMapManager.MiniMapMode.LookDown2D:
                _txtCameraMode.text = LanguageManager.Instance.GetValue(1025003);
                break;
            case MiniMapManager.MiniMapMode.LookDownFollow2D:
                _txtCameraMode.text = LanguageManager.Instance.GetValue(1025002);
                break;
        }
    }
    #endregion
}

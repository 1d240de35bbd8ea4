/*
 * Guides the player to the main menu button. On show the button is hidden and plot 1001 plays; the
 * plot's end callback reveals the button with its highlight. Clicking the button records the guide
 * stage, calls the control dialog's main-menu guide step and hides this dialog. The highlight is
 * created on each show and released in RecycleCom.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideOpenMainmenuSubDialog : BaseSubDialog
{
    private Button _btnMainMenu;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;
    public override void BindSubDialog(GameObject panelGo)
    {
        base.BindSubDialog(panelGo);
    }

    public override void Init()
    {
        base.Init();

        _btnMainMenu = PanelTran.Find("BtnMainmenu").GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find("BtnMainmenu/GuideClickItemContent");

        _btnMainMenu.onClick.AddListener(() => { OnBtnClick(_btnMainMenu); });
    }

    public override void AfterShow()
    {
        base.AfterShow();
        // The button stays hidden until the plot ends, so this guide step cannot be completed
        // while the plot is still showing.
        _btnMainMenu.gameObject.SetActive(false);
        _guideClickItem = new GuideClickItem(UIComType.GuideClickItem, _guideClickItemContent);
        PlotContent plotContent = UtilsTools.FindPlotContent(1001);

        BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, OnPlotEndCallBack);
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnMainMenu)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideOpenMainmenu);
            BaseDialog<ControlDialog>.Instance.GuideOpenMainmenu();
            Hide();
        }
    }

    public override void RecycleCom()
    {
        base.RecycleCom();
        if (_guideClickItem != null)
        {
            _guideClickItem.Recycle();
        }
        _guideClickItem = null;
    }

    private void OnPlotEndCallBack()
    {
        _btnMainMenu.gameObject.SetActive(true);
        _guideClickItem.SetVisble(true);
    }
}

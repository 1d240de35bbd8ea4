/*
 * Tutorial step for shifting to gear D. The D button starts disabled, and one second after
 * showing, plot 1006 plays. When the plot ends, the highlight appears, the button is enabled and
 * explanation 1001 is shown. Clicking D asks the control dialog to select gear D, then completes
 * the guide stage and hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideSelectGearToDSubDialog : BaseSubDialog
{
    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    private Button _btnGearD;

    public override void Init()
    {
        base.Init();

        _guideClickItemContent = PanelTran.Find("GearSelect/GearD/GuideClickItemContent");
        _btnGearD = PanelTran.Find("GearSelect/GearD").GetComponent<Button>();

        _btnGearD.onClick.AddListener(() => { OnBtnClick(_btnGearD); });
    }

    public override void AfterShow()
    {
        base.AfterShow();
        // Disabled rather than hidden, so the gear selector stays visible during the plot while
        // clicks are ignored until the plot callback re-enables it.
        _btnGearD.interactable = false;
        _guideClickItem = new GuideClickItem(UIComType.GuideClickItem, _guideClickItemContent);
        TimerManager.Instance.AddDelayInvoke(1f, () =>
        {

            PlotContent plotContent = UtilsTools.FindPlotContent(1006);

            BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, () => {
                _guideClickItem.SetVisble(true);
                _btnGearD.interactable = true;
                GuideExplainContent guideExplainContent = UtilsTools.FindGuideExplainContent(1001);
                BaseDialog<GuideExplainDialog>.Instance.ShowGuideExplain(guideExplainContent);
            });
        });

    }

    public override void AfterHide()
    {
        base.AfterHide();
    }

    private void GuideDone()
    {
        BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideSelectGearToD);
        BaseDialog<ControlDialog>.Instance.OnChangeGearEvent -= GuideDone;
        Hide();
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


    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnGearD)
        {
            BaseDialog<ControlDialog>.Instance.GuideToSelectGearD();
            // Shifting happens before GuideDone, which records the stage and hides the dialog.
            GuideDone();
        }
      
    }

}

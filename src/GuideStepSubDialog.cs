/*
 * Base class for one guide step: a subclass gives the path of a button under the panel and the
 * stage that button completes. Init finds the button and its GuideClickItemContent child. Each
 * AfterShow builds a fresh tap hint there. A click plays the sound, reports the stage to
 * GuideManager, then hides the step. RecycleCom returns the hint so that the next show can make a
 * new one.
 */
using UnityEngine;
using UnityEngine.UI;

//引导步骤: 高亮一个按钮, 点击后该步骤完成并隐藏
public abstract class GuideStepSubDialog : BaseSubDialog
{
    private readonly string _btnPath;
    private readonly GuideStage _stage;

    private Button _btnStep;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    protected GuideStepSubDialog(string btnPath, GuideStage stage)
    {
        _btnPath = btnPath;
        _stage = stage;
    }

    public override void Init()
    {
        base.Init();

        _btnStep = PanelTran.Find(_btnPath).GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find(_btnPath + "/GuideClickItemContent");

        _btnStep.onClick.AddListener(() => { OnBtnClick(_btnStep); });
    }

    public override void AfterShow()
    {
        base.AfterShow();
        _guideClickItem = new GuideClickItem(UIComType.GuideClickItem, _guideClickItemContent);
        _guideClickItem.SetVisble(true);
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnStep)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(_stage);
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
}

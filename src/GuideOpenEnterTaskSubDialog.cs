/*
 * Runs a two-step tutorial overlay for entering the guide task. On each show both steps are hidden
 * and fresh highlight items are made; after 1.5 seconds plot 1003 plays and then reveals step 1.
 * The step 1 button opens the task info dialog for task 1001 and swaps to step 2 after a
 * one-second delay. The step 2 button records the guide stage as done, enters the guide mission
 * and hides the dialog. RecycleCom releases the highlight items that AfterShow creates.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideOpenEnterTaskSubDialog : BaseSubDialog
{

    private GameObject _step1;

    private Button _btnChooseGuideTask;

    private Transform _step1GuideClickItemContent;
    private GuideClickItem _step1GuideClickItem;

    private GameObject _step2;

    private Button _btnEnterTask;

    private Transform _step2GuideClickItemContent;
    private GuideClickItem _step2GuideClickItem;

    private TaskInfo _guideTaskInfo = null;

    public override void Init()
    {
        base.Init();
        this._step1 = PanelTran.Find("Step1").gameObject;
        this._btnChooseGuideTask = PanelTran.Find("Step1/Viewport/Content/BtnChoooseTask").GetComponent<Button>();
        this._step1GuideClickItemContent = PanelTran.Find("Step1/Viewport/Content/BtnChoooseTask/GuideClickItemContent");
        this._step2 = PanelTran.Find("Step2").gameObject;
        this._btnEnterTask = PanelTran.Find("Step2/BtnEnterTask").GetComponent<Button>();
        this._step2GuideClickItemContent = PanelTran.Find("Step2/BtnEnterTask/GuideClickItemContent");

        _btnChooseGuideTask.onClick.AddListener(() => { OnBtnClick(_btnChooseGuideTask); });
        this._btnEnterTask.onClick.AddListener(() => { OnBtnClick(_btnEnterTask); });
    }

    public override void AfterShow()
    {
        base.AfterShow();
        this._guideTaskInfo = SaveDataManager.Instance.GetTaskInfo(1001);
        // These are recreated on every show and released in RecycleCom. ChangeToStep1 and
        // ChangeToStep2 dereference them inside delayed callbacks, so the dialog must not be
        // recycled before those callbacks fire.
        _step1GuideClickItem = new GuideClickItem(UIComType.GuideClickItem, _step1GuideClickItemContent);
        _step2GuideClickItem = new GuideClickItem(UIComType.GuideClickItem, _step2GuideClickItemContent);
        _step1.gameObject.SetActive(false);
        _step2.gameObject.SetActive(false);
        TimerManager.Instance.AddDelayInvoke(1.5f, () =>
        {
            PlotContent plotContent = UtilsTools.FindPlotContent(1003);

            BaseDialog<PlotDialog>.Instance.PaddingPlot(plotContent, ChangeToStep1);
        });
    }

    public override void AfterHide()
    {
        base.AfterHide();
    }


    public override void RecycleCom()
    {
        base.RecycleCom();
        if (_step1GuideClickItem != null)
        {
            _step1GuideClickItem.Recycle();
        }
        _step1GuideClickItem = null;
        if (_step2GuideClickItem != null)
        {
            _step2GuideClickItem.Recycle();
        }
        _step2GuideClickItem = null;
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == this._btnChooseGuideTask)
        {
            // Places the info dialog one index below the guide dialog's offset sibling index, so
            // it is ordered just before the guide overlay in the hierarchy.
            int NormalPickPatientTaskInfoDialogIndex = BaseDialog<GuideDialog>.Instance.OffsetSiblingIndex - 1;
            BaseDialog<NormalPickPatientTaskInfoDialog>.Instance.ShowByAnim(this._guideTaskInfo);
            BaseDialog<NormalPickPatientTaskInfoDialog>.Instance.SetHierarchy(false, NormalPickPatientTaskInfoDialogIndex);
            ChangeToStep2();
        }else if (btn == this._btnEnterTask)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideOpenEnterTask);
            BaseSinglton<MissionManager>.Instance.EnterGuideMission();
            Hide();
        }
    }

    private void ChangeToStep1()
    {
        this._step1.SetActive(true);
        this._step1GuideClickItem.SetVisble(true);
    }

    private void ChangeToStep2()
    {
        this._step1.SetActive(false);
        // Step 1 disappears at once; step 2 and its highlight appear one second later, driven by
        // TimerManager.
        TimerManager.Instance.AddDelayInvoke(1f, () =>
        {
            this._step2.SetActive(true);
            this._step2GuideClickItem.SetVisble(true);
        });
    }

}

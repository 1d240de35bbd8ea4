/*
 * Shows the skip button of the guide panel. A click plays the button sound and asks GuideManager
 * to skip, which ends the guide and hides every guide step.
 */
using UnityEngine;
using UnityEngine.UI;

//退出(跳过)引导按钮 引导界面显示时一直显示
public class GuideExitSubDialog : BaseSubDialog
{
    private Button _btnExit;

    public override void Init()
    {
        base.Init();

        _btnExit = PanelTran.Find("BtnExit").GetComponent<Button>();

        _btnExit.onClick.AddListener(() => { OnBtnClick(_btnExit); });
    }

    protected override void OnBtnClick(Button btn)
    {
        base.OnBtnClick(btn);
        if (btn == _btnExit)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.SkipGuide();
        }
    }
}

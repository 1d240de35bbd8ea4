using UnityEngine;
using UnityEngine.UI;

//引导回到自由驾驶
public class GuideBackToFreeSubDialog : BaseSubDialog
{
    private Button _btnBackToFree;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    public override void Init()
    {
        base.Init();

        _btnBackToFree = PanelTran.Find("BtnBackToFree").GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find("BtnBackToFree/GuideClickItemContent");

        _btnBackToFree.onClick.AddListener(() => { OnBtnClick(_btnBackToFree); });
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
        if (btn == _btnBackToFree)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideBackToFree);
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

using UnityEngine;
using UnityEngine.UI;

//引导车库内操作
public class GuideInGarageSubDialog : BaseSubDialog
{
    private Button _btnInGarage;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    public override void Init()
    {
        base.Init();

        _btnInGarage = PanelTran.Find("BtnInGarage").GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find("BtnInGarage/GuideClickItemContent");

        _btnInGarage.onClick.AddListener(() => { OnBtnClick(_btnInGarage); });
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
        if (btn == _btnInGarage)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideInGarage);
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

using UnityEngine;
using UnityEngine.UI;

//引导去车库
public class GuideGoGarageSubDialog : BaseSubDialog
{
    private Button _btnGoGarage;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    public override void Init()
    {
        base.Init();

        _btnGoGarage = PanelTran.Find("BtnGoGarage").GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find("BtnGoGarage/GuideClickItemContent");

        _btnGoGarage.onClick.AddListener(() => { OnBtnClick(_btnGoGarage); });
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
        if (btn == _btnGoGarage)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideGoGarage);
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

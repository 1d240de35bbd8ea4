using UnityEngine;
using UnityEngine.UI;

//引导回医院
public class GuideBackHospitalSubDialog : BaseSubDialog
{
    private Button _btnBackHospital;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    public override void Init()
    {
        base.Init();

        _btnBackHospital = PanelTran.Find("BtnBackHospital").GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find("BtnBackHospital/GuideClickItemContent");

        _btnBackHospital.onClick.AddListener(() => { OnBtnClick(_btnBackHospital); });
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
        if (btn == _btnBackHospital)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideBackHospital);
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

using UnityEngine;
using UnityEngine.UI;

//引导系安全带
public class GuideBeltUpSubDialog : BaseSubDialog
{
    private Button _btnBeltUp;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    public override void Init()
    {
        base.Init();

        _btnBeltUp = PanelTran.Find("BtnBeltUp").GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find("BtnBeltUp/GuideClickItemContent");

        _btnBeltUp.onClick.AddListener(() => { OnBtnClick(_btnBeltUp); });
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
        if (btn == _btnBeltUp)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideBeltUp);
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

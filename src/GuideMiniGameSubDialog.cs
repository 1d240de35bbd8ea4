using UnityEngine;
using UnityEngine.UI;

//引导开始迷你游戏(装货)
public class GuideMiniGameSubDialog : BaseSubDialog
{
    private Button _btnMiniGame;

    private Transform _guideClickItemContent;
    private GuideClickItem _guideClickItem;

    public override void Init()
    {
        base.Init();

        _btnMiniGame = PanelTran.Find("BtnMiniGame").GetComponent<Button>();
        _guideClickItemContent = PanelTran.Find("BtnMiniGame/GuideClickItemContent");

        _btnMiniGame.onClick.AddListener(() => { OnBtnClick(_btnMiniGame); });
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
        if (btn == _btnMiniGame)
        {
            UISounds.Instance.PlaySound(UISounds.UISoundType.BtnClick);

            BaseSinglton<GuideManager>.Instance.OnGuideDone(GuideStage.GuideMiniGame);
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

/*
 * A toast: ShowInformOnly puts one line of text on top of every panel, with the tick icon for good news
 * (isRight), and hides it after seconds (2 s when none is given). A new message while one shows replaces
 * its text and restarts the time. The toast does not block taps on the panels under it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 消息提示面板
/// </summary>
public class InformDialog : BaseDialog<InformDialog>
{
    private const float DEFAULT_SECONDS = 2f;   //未指定时长时的显示时间

    private Text _txtInform;
    private GameObject _goRight;                //成功图标
    private float _surplusTime;                 //剩余显示时间

    public override void Init()
    {
        base.Init();
        _txtInform = PanelTran.Find("Content/TxtInform").GetComponent<Text>();
        _goRight = PanelTran.Find("Content/ImgRight").gameObject;
    }

    public override void CanvasShowLogic()
    {
        _canvasGroup.alpha = 1;
        _canvasGroup.blocksRaycasts = false;
    }

    public override void AfterShow()
    {
        base.AfterShow();
        TimerManager.Instance.UpdateDelegateEvent += Update;
    }

    public override void AfterHide()
    {
        base.AfterHide();
        TimerManager.Instance.UpdateDelegateEvent -= Update;
    }

    public override void Update()
    {
        base.Update();
        _surplusTime -= Time.unscaledDeltaTime;
        if (_surplusTime <= 0)
        {
            Hide();
        }
    }

    /// <summary>
    /// 显示提示文字，seconds秒后自动隐藏（seconds不大于0时用默认时长）
    /// </summary>
    public void ShowInformOnly(string text, bool isRight = false, float seconds = 0)
    {
        Show(true);
        _txtInform.text = text;
        _goRight.SetActive(isRight);
        _surplusTime = seconds > 0 ? seconds : DEFAULT_SECONDS;
    }
}

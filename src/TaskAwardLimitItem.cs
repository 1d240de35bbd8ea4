/*
 * Draws one arc of the award-limit ring. SetCom rotates the item on Z to the start angle and sets
 * both radial images' fillAmount to the range as a fraction of 360 degrees. The highlighted copy
 * is turned on when IsTwinkle is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务奖励限制
/// </summary>
public class TaskAwardLimitItem : BaseComponet
{
    private Image _imgOn;
    private Image _imgOff;

    private float _startAngle;//开始的角度
    private float _rangeAngle;//范围的角度
    private bool _isTwinkle;//闪烁

    public TaskAwardLimitItem(UIComType type, Transform father) : base(type, father)
    {
    }

    public override void Init()
    {
        base.Init();
        _imgOn = ComTran.Find("ImgAwardOn").GetComponent<Image>();
        // _imgOff sits on the root and _imgOn is its child, so rotating _comTran turns both arcs
        // together.
        _imgOff = ComTran.GetComponent<Image>();
    }

    /// <summary>
    /// 回收
    /// </summary>
    public override void Recycle()
    {
        base.Recycle();
    }

    #region 设置数据
    /// <summary>
    /// Unpacks a config into the field-by-field overload.
    /// </summary>
    public void SetCom(TaskAwardLimitItemConfig config)
    {
        SetCom(config.StartAngle, config.AngleRange, config.IsTwinkle);
    }

    public void SetCom(float startAngle, float angleRange, bool isTwinkle)
    {
        _startAngle = startAngle;
        _rangeAngle = angleRange;
        _isTwinkle = isTwinkle;
        SetStartAngle(_startAngle);
        SetAngleRange(_rangeAngle);
        if (_isTwinkle)
        {
            _imgOn.gameObject.SetActive(true);
        }
        else
        {
            _imgOn.gameObject.SetActive(false);
        }

    }
    private void SetStartAngle(float startAngle)
    {
        _comTran.localEulerAngles = new Vector3(0, 0, startAngle);
    }
    private void SetAngleRange(float rangeAngle)
    {
        // For example, a 90-degree range gives a fillAmount of 0.25; Image keeps fillAmount within
        // 0 to 1.
        var fillAmount = rangeAngle / 360f;
        _imgOff.fillAmount = fillAmount;
        _imgOn.fillAmount = fillAmount;
    }
    #endregion

}

/*
 * Makes a Text blink: while open it swaps between the flash colour and the normal colour every interval
 * seconds; closing restores the normal colour. The owner calls Update every frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字闪烁
/// </summary>
public class FlashTxt
{
    private Text _txt;
    private Color _normalColor;
    private Color _flashColor;
    private float _interval;
    private float _timer;
    private bool _isFlashing;
    private bool _isFlashColor;

    public FlashTxt(Text txt, Color normalColor, Color flashColor, float interval)
    {
        _txt = txt;
        _normalColor = normalColor;
        _flashColor = flashColor;
        _interval = interval;
    }

    /// <summary>
    /// 开始闪烁（每帧调用也只在第一次生效）
    /// </summary>
    public void OpenFlash()
    {
        if (_isFlashing)
        {
            return;
        }
        _isFlashing = true;
        _timer = 0;
        SetFlashColor(true);
    }

    /// <summary>
    /// 停止闪烁，恢复常态颜色
    /// </summary>
    public void CloseFlash()
    {
        _isFlashing = false;
        SetFlashColor(false);
    }

    public void Update()
    {
        if (!_isFlashing)
        {
            return;
        }
        _timer += Time.deltaTime;
        if (_timer >= _interval)
        {
            _timer = 0;
            SetFlashColor(!_isFlashColor);
        }
    }

    private void SetFlashColor(bool isFlashColor)
    {
        _isFlashColor = isFlashColor;
        _txt.color = isFlashColor ? _flashColor : _normalColor;
    }
}

/*
 * Uses an Image's RectTransform width as a horizontal fill: full width means 1 and zero width
 * means 0.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 水平图片填充类
/// </summary>
public class FilledHorizontalImgBar {
	private RectTransform _rectTransform;
	private Image _img;
	private float _width;
	public FilledHorizontalImgBar(Image img,float width) {
		_rectTransform = img.rectTransform;
		_img = img;
		_width = width;
	}

	public Image Img {
		get {
			return _img;
		}
	}

	public RectTransform RectTransform {
		get {
			return _rectTransform;
		}
	}

	public float FillAmount {
		get {
			// The fill is read back from the current width, for example 70 out of 200 gives 0.35.
			return _rectTransform.sizeDelta.x / _width;
		}
	}

	public void SetFillAmount(float per) {
		if (per > 1) {
			per = 1;
		}
		if (per < 0) {
			per = 0;
		}
		// The value is clamped to 0..1 first, so 1.4 gives the full width; only the x size
		// changes.
		_rectTransform.sizeDelta = new Vector2(_width * per, _rectTransform.sizeDelta.y);
	}
}

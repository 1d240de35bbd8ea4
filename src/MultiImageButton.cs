/*
 * Makes a button's colour-tint transition reach every Graphic under it, not just the target
 * graphic. DoStateTransition picks the ColorBlock colour for the state, multiplies it by
 * colorMultiplier and, while the object is active in the hierarchy, passes it to ColorTween, which
 * fades each cached graphic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiImageButton : Button {
	protected UnityEngine.UI.Graphic[] Graphics {
		get {
			if (m_graphics == null) {
				// Collected once on first use and cached: graphics added later, or children that
				// are inactive at that moment, are never tinted.
				m_graphics = GetComponentsInChildren<UnityEngine.UI.Graphic>();
			}
			return m_graphics;
		}
	}

	private UnityEngine.UI.Graphic[] m_graphics;

	protected override void DoStateTransition(UnityEngine.UI.Selectable.SelectionState state, bool instant) {
		Color color;
		switch (state) {
			case Selectable.SelectionState.Normal:
				color = colors.normalColor;
				break;
			case Selectable.SelectionState.Highlighted:
				color = colors.highlightedColor;
				break;
			case Selectable.SelectionState.Pressed:
				color = colors.pressedColor;
				break;
			case Selectable.SelectionState.Disabled:
				color = colors.disabledColor;
				break;
			default:
				// Any state without a case tints the graphics black.
				color = Color.black;
				break;
		}

		if (gameObject.activeInHierarchy) {
			// Only ColorTint is handled; any other transition mode throws NotSupportedException
			// while the object is active.
			switch (transition) {
				case UnityEngine.UI.Selectable.Transition.ColorTint:
					ColorTween(color * colors.colorMultiplier, instant);
					break;
				default:
					throw new NotSupportedException();
			}
		}
	}

	private void ColorTween(Color targetColor, bool instant) {
		// Nothing is tinted while targetGraphic is unset, even though the loop goes over Graphics.
		if (targetGraphic == null)
			return;
		foreach (var iter in Graphics) {
			// instant uses a zero duration; the two true flags make the fade ignore time scale and
			// tint alpha as well.
			iter.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		}
	}
}

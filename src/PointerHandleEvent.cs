/*
 * Turns UI pointer down, up and drag on its object into C# events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI按下、抬起、拖动事件
/// </summary>
public class PointerHandleEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public delegate void PointerEventHandle(PointerEventData eventData);

    public event PointerEventHandle OnDown;
    public event PointerEventHandle OnUp;
    public event PointerEventHandle OnDragEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDown != null)
            OnDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUp != null)
            OnUp(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragEvent != null)
            OnDragEvent(eventData);
    }
}

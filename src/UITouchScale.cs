using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// A touchable UI element: shrinks while pressed and raises touch-down and click events.
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    // Counts presses taken by UI elements, so world-sprite input can ignore them.
    public static int uiDownCount;

    public float touchScale = 0.9f;
    public UnityEvent onTouchDown = new UnityEvent();
    public UnityEvent onTouchClick = new UnityEvent();

    private bool _down;
    private Vector3 _scale;

    public void OnPointerDown(PointerEventData eventData)
    {
        uiDownCount++;
        _down = enabled && !BaseTool.IsLocked(gameObject);
        if (!_down)
            return;
        _scale = transform.localScale;
        transform.localScale = _scale * touchScale;
        onTouchDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_down)
            transform.localScale = _scale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_down)
            return;
        _down = false;
        onTouchClick.Invoke();
    }
}

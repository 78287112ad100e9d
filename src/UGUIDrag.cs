/*
 * The event system drives begin, drag and end. The tool follows the pointer while keeping its grab
 * offset and raises its events at each stage. Unless the drag was ended early, it then returns to
 * its start position by tween or snap. New drags are refused while it returns.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

// Drags a UI tool with the pointer and returns it to where the drag began.
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum DragBackEffect { Tween, Immediately }

    public Transform triggerPos;
    public float backDuring = 0.5f;
    public DragBackEffect backEffect = DragBackEffect.Tween;

    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    // True while the object follows the pointer; cleared by release, BackPosition or disabling.
    public bool isDraging { get; private set; }

    private bool _pressed;
    private bool _backing;
    private Vector3 _startPos;
    private Vector3 _offset;

    void Awake()
    {
        // Without a set trigger point, the tool's own position is used.
        if (triggerPos == null)
            triggerPos = transform;
    }

    void Start()
    {
        // A drag begun before Start has already recorded the start position.
        if (!_pressed)
            _startPos = transform.position;
    }

    void OnDisable()
    {
        isDraging = false;
    }

    Vector3 PointerWorld(Vector2 screen)
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
        // Keeps the tool at its own depth, so dragging never moves it along z.
        p.z = transform.position.z;
        return p;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Locked tools, disabled ones and tools still returning ignore the drag entirely,
        // including its end.
        if (!enabled || _backing || BaseTool.IsLocked(gameObject))
            return;
        _pressed = true;
        isDraging = true;
        _startPos = transform.position;
        // Measured from the press point, so the spot first touched stays under the pointer.
        _offset = transform.position - PointerWorld(eventData.pressPosition);
        if (OnBeginDragAction != null)
            OnBeginDragAction(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !isDraging)
            return;
        transform.position = PointerWorld(eventData.position) + _offset;
        if (OnDragAction != null)
            OnDragAction(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_pressed)
            return;
        _pressed = false;
        // A drop that no handler took (drag still on) returns the tool.
        bool back = isDraging && enabled;
        isDraging = false;
        // Listeners run before any return starts.
        if (OnEndDragAction != null)
            OnEndDragAction(this, eventData);
        if (back)
            BackPosition();
    }

    public void BackPosition()
    {
        isDraging = false;
        // Snapping still raises OnTweenOverAction, so listeners hear about both kinds of return.
        if (backEffect == DragBackEffect.Immediately || backDuring <= 0)
        {
            transform.position = _startPos;
            BackOver();
            return;
        }
        _backing = true;
        transform.DOMove(_startPos, backDuring).OnComplete(BackOver);
    }

    void BackOver()
    {
        _backing = false;
        if (OnTweenOverAction != null)
            OnTweenOverAction(this);
    }
}

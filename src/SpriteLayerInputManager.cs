/*
 * A press counts only when no UI took it. The object under the press is then compared with the one
 * under the release to choose between a click, a miss on empty space, or neither.
 */
using UnityEngine;

// Turns taps on world sprites with colliders into OnDown / OnUp / OnClick / OnClickNone messages
// for its receiver (the topmost sprite by sorting order is the one tapped).
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pointerOnObject;
    }

    public GameObject receiver;

    private GameObject _downObject;
    private bool _downOnUI;
    private int _uiSeen;

    void Update()
    {
        // A change in UITouchScale's down count since the last frame is read as a press that
        // landed on UI.
        bool uiPressed = UITouchScale.uiDownCount != _uiSeen;
        _uiSeen = UITouchScale.uiDownCount;
        if (Input.GetMouseButtonDown(0))
        {
            _downOnUI = uiPressed;
            _downObject = _downOnUI ? null : Pick();
            if (!_downOnUI)
                Send("OnDown", _downObject);
        }
        // Releases of a press that began on UI send nothing at all.
        if (Input.GetMouseButtonUp(0) && !_downOnUI)
        {
            GameObject up = Pick();
            Send("OnUp", up);
            if (up != null && up == _downObject)
                Send("OnClick", up);
            else if (up == null && _downObject == null)
                Send("OnClickNone", null);
            _downObject = null;
        }
    }

    GameObject Pick()
    {
        Vector3 w = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        GameObject best = null;
        int bestOrder = int.MinValue;
        foreach (var col in Physics2D.OverlapPointAll(new Vector2(w.x, w.y)))
        {
            var render = col.GetComponent<SpriteRenderer>();
            int order = render ? render.sortingOrder : 0;
            // Colliders without a SpriteRenderer rank as order 0, and on equal orders the first
            // one found wins.
            if (best == null || order > bestOrder)
            {
                best = col.gameObject;
                bestOrder = order;
            }
        }
        return best;
    }

    void Send(string message, GameObject target)
    {
        var evt = new TouchEvent { pointerOnObject = target };
        // Receivers without the handler method are allowed. The target is null when nothing was
        // hit.
        receiver.SendMessage(message, evt, SendMessageOptions.DontRequireReceiver);
    }
}

/*
 * Each frame it reads the mouse in world space at the sprite's own depth. A press over its
 * collider grabs the sprite, which then follows the pointer while keeping the grab offset. On
 * release the drop goes to the listener. PauseDragState stops all of this until ResetDragState.
 */
using System;
using DG.Tweening;
using UnityEngine;

// Drags a world sprite by its collider. With a SpriteDragHoverListener, a drop that no handler
// takes returns it to cachePosition and cacheScale.
public class SpriteDrag : MonoBehaviour
{
    public Vector3 cachePosition;
    public Vector3 cacheScale;
    public float backDuring = 0.3f;

    /// <summary>
    /// Shared by every instance, so only one sprite follows the pointer at a time.
    /// </summary>
    private static SpriteDrag _current;
    private bool _cached;
    private bool _paused;
    private bool _draging;
    private Vector3 _offset;

    void Update()
    {
        if (_paused)
            return;
        Vector3 w = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        w.z = transform.position.z;
        if (Input.GetMouseButtonDown(0) && _current == null && IsHit(w))
        {
            // The home pose is taken at the first grab; the game may overwrite it later.
            if (!_cached)
            {
                cachePosition = transform.position;
                cacheScale = transform.localScale;
                _cached = true;
            }
            transform.DOKill();
            _offset = transform.position - w;
            _draging = true;
            _current = this;
        }
        if (!_draging)
            return;
        transform.position = w + _offset;
        // Also ends the drag when the button is found up without an up event.
        if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
            Drop(w);
    }

    bool IsHit(Vector3 w)
    {
        return Array.IndexOf(Physics2D.OverlapPointAll(new Vector2(w.x, w.y)), GetComponent<Collider2D>()) >= 0;
    }

    void Drop(Vector3 w)
    {
        _draging = false;
        _current = null;
        var listener = GetComponent<SpriteDragHoverListener>();
        // Without a listener the sprite stays where it was released.
        if (listener == null)
            return;
        listener.OnDrop(w);
        // A handler that called PauseDragState during OnDrop keeps the sprite where it was
        // dropped.
        if (!_paused)
        {
            transform.DOMove(cachePosition, backDuring);
            transform.DOScale(cacheScale, backDuring);
        }
    }

    public void PauseDragState()
    {
        _paused = true;
        _draging = false;
        if (_current == this)
            _current = null;
    }

    public void ResetDragState()
    {
        _paused = false;
    }
}

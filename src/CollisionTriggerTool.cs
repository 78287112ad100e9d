/*
 * While the tool is dragged, each frame tests the drag's trigger point against targetColliders;
 * the first listed hit becomes currentCollider, starts the use sound and raises the hover event.
 * Drag start and release raise the touch events, and callers shrink the target list with
 * RemoveTargetCollider, which calls back once it is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// A dragged tool that reacts while its trigger point is over one of its target colliders.
public class CollisionTriggerTool : MonoBehaviour
{
    [Serializable]
    public class ToolEvent : UnityEvent<CollisionTriggerTool> { }

    private UGUIDrag _drager;
    public UGUIDrag drager
    {
        get
        {
            // Looked up lazily on the same object; the setter can point it at a drag elsewhere.
            if (_drager == null)
                _drager = GetComponent<UGUIDrag>();
            return _drager;
        }
        set { _drager = value; }
    }

    public List<Collider2D> targetColliders = new List<Collider2D>();
    public ToolEvent onHoverTarget = new ToolEvent();
    public ToolEvent onTouchBegin = new ToolEvent();
    public ToolEvent onTouchEnd = new ToolEvent();
    public ParticleSystem dragingParticle;
    public ParticleSystem hoverParticle;
    public AudioSource useSound;

    public Collider2D currentCollider;
    public int totalColliderCount { get; private set; }
    public int targetColliderCount { get { return targetColliders.Count; } }

    private bool _touching;

    void Start()
    {
        // Fixed at Start, so callers can compare it with targetColliderCount: 3 total and 1 left
        // means 2 targets finished.
        totalColliderCount = targetColliders.Count;
        drager.OnBeginDragAction += (d, e) =>
        {
            // A disabled tool starts no touch, so it raises no touch events.
            if (!enabled)
                return;
            _touching = true;
            if (dragingParticle)
                dragingParticle.Play();
            onTouchBegin.Invoke(this);
            StartCoroutine(WaitRelease());
        };
        drager.OnEndDragAction += (d, e) => EndTouch();
    }

    // A hover handler may disable the tool and its drag, which then gets no end-drag event;
    // the release is still seen here, so touch end reaches the disabled tool.
    IEnumerator WaitRelease()
    {
        // Ends on mouse release, or at once if EndTouch has already run.
        while (_touching && Input.GetMouseButton(0))
            yield return null;
        EndTouch();
    }

    void EndTouch()
    {
        // Both the end-drag event and WaitRelease call this; the flag makes only the first one
        // count.
        if (!_touching)
            return;
        _touching = false;
        StopSounds();
        if (dragingParticle)
            dragingParticle.Stop();
        onTouchEnd.Invoke(this);
    }

    void Update()
    {
        if (drager == null || !drager.isDraging)
            return;
        Vector3 p = drager.triggerPos.position;
        // Only x and y of the trigger point are tested.
        var hits = Physics2D.OverlapPointAll(new Vector2(p.x, p.y));
        // List order sets priority: only the first listed target under the point is hovered each
        // frame.
        for (int i = 0; i < targetColliders.Count; i++)
        {
            var col = targetColliders[i];
            if (col != null && Array.IndexOf(hits, col) >= 0)
            {
                currentCollider = col;
                // Started only when silent, so it plays on while hovering; EndTouch stops it.
                if (useSound && !useSound.isPlaying)
                    useSound.Play();
                onHoverTarget.Invoke(this);
                OnHover();
                return;
            }
        }
    }

    protected virtual void OnHover()
    {
    }

    public void SetDragEnable(bool enable)
    {
        if (drager)
            drager.enabled = enable;
    }

    public void StopSounds()
    {
        if (useSound)
            useSound.Stop();
    }

    // hide: true hides the finished target; false leaves it to the caller.
    public void RemoveCurrentCollider(Action onAllRemoved, bool hide)
    {
        RemoveTargetCollider(currentCollider, onAllRemoved, hide);
    }

    public void RemoveTargetCollider(Collider2D col, Action onAllRemoved, bool hide)
    {
        // A null or already removed collider is ignored, so onAllRemoved runs only on the removal
        // that empties the list.
        if (col == null || !targetColliders.Remove(col))
            return;
        if (hide)
            col.gameObject.SetActive(false);
        if (targetColliders.Count == 0 && onAllRemoved != null)
            onAllRemoved();
    }
}

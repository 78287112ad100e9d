/*
 * SpriteDrag calls OnDrop on release. Targets are checked in list order, and only the first hit
 * raises onHoverTarget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// Reports a SpriteDrag drop on one of its targets as (dragged object, target object).
public class SpriteDragHoverListener : MonoBehaviour
{
    [Serializable]
    public class HoverEvent : UnityEvent<GameObject, GameObject> { }

    public List<Collider2D> targets = new List<Collider2D>();
    public HoverEvent onHoverTarget = new HoverEvent();

    public void addSpecifiedTarget(Collider2D target)
    {
        targets.Add(target);
    }

    public void removeSpecifiedTarget(GameObject target)
    {
        // Drops every collider in the list that belongs to that object.
        targets.RemoveAll(c => c.gameObject == target);
    }

    public void OnDrop(Vector3 pointer)
    {
        var atSprite = Physics2D.OverlapPointAll(new Vector2(transform.position.x, transform.position.y));
        var atPointer = Physics2D.OverlapPointAll(new Vector2(pointer.x, pointer.y));
        foreach (var col in targets)
        {
            // A target counts when it lies under either the sprite's centre or the pointer, so the
            // drop still lands when the grab offset puts one of them off the target.
            if (Array.IndexOf(atSprite, col) >= 0 || Array.IndexOf(atPointer, col) >= 0)
            {
                onHoverTarget.Invoke(gameObject, col.gameObject);
                return;
            }
        }
    }
}

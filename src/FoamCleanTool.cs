using UnityEngine;
using UnityEngine.Events;

// The brush: scrubbing the dish for cleanTime seconds washes the foam away.
public class FoamCleanTool : CollisionTriggerTool
{
    public UnityEvent onCleanComplete = new UnityEvent();
    public GameObject foam;
    public float cleanTime = 0.8f;

    private float _time;
    private bool _done;

    protected override void OnHover()
    {
        _time += Time.deltaTime;
        if (_done || _time < cleanTime)
            return;
        _done = true;
        foam.SetActive(false);
        onCleanComplete.Invoke();
    }
}

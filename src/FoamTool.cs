using UnityEngine;
using UnityEngine.Events;

// The soap: rubbed on the dish for addTime seconds, it leaves foam there.
public class FoamTool : CollisionTriggerTool
{
    public UnityEvent onAddComplete = new UnityEvent();
    public GameObject foam;
    public float addTime = 0.5f;

    private float _time;
    private bool _done;

    protected override void OnHover()
    {
        _time += Time.deltaTime;
        if (_done || _time < addTime)
            return;
        _done = true;
        foam.SetActive(true);
        onAddComplete.Invoke();
    }
}

using UnityEngine;

// Completion flag of a level tool; the level enables its tools one after another.
public class UIToolCompleteCheck : MonoBehaviour
{
    public bool Complete;
    // A click tool is tapped (UITouchScale), not dragged, until the level switches it to dragging.
    public bool clickTool;

    void OnComplete()
    {
        Complete = true;
    }

    public void SetTouchEnable(bool enable)
    {
        var touch = GetComponent<UITouchScale>();
        if (touch)
            touch.enabled = enable && clickTool;
        var tool = GetComponent<CollisionTriggerTool>();
        if (tool)
        {
            tool.enabled = enable && !clickTool;
            tool.SetDragEnable(enable && !clickTool);
        }
    }
}

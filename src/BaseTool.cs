using UnityEngine;

// A tool or icon that stays locked until its purchase unlocks it; a locked tool refuses use.
public class BaseTool : MonoBehaviour
{
    public IapPopUp.IapShopType iapShopType;
    public bool isLock;
    public GameObject lockIcon;

    public void Unlock()
    {
        isLock = false;
        if (lockIcon)
            lockIcon.SetActive(false);
    }

    public static bool IsLocked(GameObject go)
    {
        var tool = go.GetComponent<BaseTool>();
        return tool != null && tool.isLock;
    }
}

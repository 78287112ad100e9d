using UnityEngine;

// Shows one of its children at a time.
public class DisplayGameObjects : MonoBehaviour
{
    public void ChangeDisplayWithIndex(int index)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == index);
        }
    }

    public static int GetIndexInParent(GameObject go)
    {
        return go.GetIndexInParent();
    }
}

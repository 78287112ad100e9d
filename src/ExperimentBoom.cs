using UnityEngine;

/// <summary>
/// Turns on all its children the first frame the target object is active.
/// </summary>
public class ExperimentBoom : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Boom()
    {
        // Clearing the target makes this fire once; later Updates skip the check.
        target = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // activeSelf checks only the target's own flag, not whether its parents are active.
        if (null != target && target.activeSelf)
        {
            Boom();
        }
    }
}

using System;
using System.Collections;
using UnityEngine;

// Mia's body where the potion is poured: behind a mask the fish body turns into the normal one.
public class MermaidTouchBody : MonoBehaviour
{
    public event Action OnMermaidNormalBodyChangeDone;

    public GameObject mask;
    public GameObject fishBody;
    public GameObject normalBody;
    public float maskTime = 0.5f;

    public void ChangeToNormalBody()
    {
        StartCoroutine(Change());
    }

    IEnumerator Change()
    {
        mask.SetActive(true);
        yield return new WaitForSeconds(maskTime);
        fishBody.SetActive(false);
        normalBody.SetActive(true);
        yield return new WaitForSeconds(maskTime);
        mask.SetActive(false);
        if (OnMermaidNormalBodyChangeDone != null)
            OnMermaidNormalBodyChangeDone();
    }
}

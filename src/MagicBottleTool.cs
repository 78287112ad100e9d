using DG.Tweening;
using UnityEngine;

// The potion bottle: pours a drop onto a point.
public class MagicBottleTool : MonoBehaviour
{
    public Transform drop;
    public float pourTime = 1f;

    public void PourTo(Vector3 worldPos)
    {
        drop.gameObject.SetActive(true);
        drop.DOMove(worldPos, pourTime).OnComplete(() => drop.gameObject.SetActive(false));
    }
}

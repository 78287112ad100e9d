using DG.Tweening;
using UnityEngine;

// Reveals the masked sprite by growing the mask from startScale to its authored scale.
public class SpriteMaskTweener : MonoBehaviour
{
    public Vector3 startScale = new Vector3(1, 0, 1);
    public float during = 1f;

    public void play()
    {
        Vector3 endScale = transform.localScale;
        transform.localScale = startScale;
        gameObject.SetActive(true);
        transform.DOScale(endScale, during).SetEase(Ease.OutSine);
    }
}

/*
 * Each Play restarts the burst: the object grows from nothing to its first-seen scale, then a
 * coroutine hides it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

// A sprite burst: pops in where it is placed, then hides after duration.
public class Particle2DSystem : MonoBehaviour
{
    public float duration = 1f;
    private Vector3 _scale = Vector3.zero;

    public void Play()
    {
        // Captured on the first play only, because a replay mid-tween would otherwise read a
        // half-grown scale.
        if (_scale == Vector3.zero)
            _scale = transform.localScale;
        gameObject.SetActive(true);
        StopAllCoroutines();
        transform.DOKill();
        transform.localScale = Vector3.zero;
        // Grows over 30% of duration, so a 1 s burst takes 0.3 s to reach full size.
        transform.DOScale(_scale, duration * 0.3f).SetEase(Ease.OutBack);
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}

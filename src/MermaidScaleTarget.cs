using DG.Tweening;
using UnityEngine;

// A scale on Mia's face: under the spray it fades out and leaves a scar.
public class MermaidScaleTarget : MonoBehaviour
{
    // A separate object (not a child): it stays after the scale is removed.
    public SpriteRenderer scar;

    public void ShowScar(float seconds)
    {
        GetComponent<SpriteRenderer>().DOFade(0, seconds);
        Color c = scar.color;
        c.a = 0;
        scar.color = c;
        scar.gameObject.SetActive(true);
        scar.DOFade(1, seconds);
    }
}

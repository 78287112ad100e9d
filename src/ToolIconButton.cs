using DG.Tweening;
using UnityEngine;

public class ToolIconButton : BaseTool
{
    public void Unlock(bool animate)
    {
        Unlock();
        if (animate)
        {
            var scale = transform.localScale;
            transform.localScale = scale * 1.2f;
            transform.DOScale(scale, 0.3f).SetEase(Ease.OutBack);
        }
    }
}

using System;
using DG.Tweening;
using UnityEngine;

// The plate the plucked scales are laid on: it pops up, takes the scale from the tweezer, hides.
public class TweezerPlate : MonoBehaviour
{
    // Children shown one by one as scales are added.
    public Transform items;
    private int _count;

    public void Show(Action onShown)
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() => onShown());
    }

    public void AddToPlateAndHide(RectTransform tool, Action onDone)
    {
        tool.DOMove(transform.position, 0.4f).OnComplete(() =>
        {
            var logic = tool.GetComponentInChildren<TweezerLogic>();
            var item = items.GetChild(_count).GetComponent<SpriteRenderer>();
            _count++;
            item.sprite = logic.item;
            item.gameObject.SetActive(true);
            logic.ClearItem();
            transform.DOScale(Vector3.zero, 0.3f).SetDelay(0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
                onDone();
            });
        });
    }
}

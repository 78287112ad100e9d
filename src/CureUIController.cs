using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Level 5 UI: the Cleanup tool bars. SecondIcons[0] holds the ice bags and SecondIcons[1] the
/// patches (both under FragranceIcons, so UnlockToolsAndDecoras unlocks them). A tap on an icon
/// closes its bar; when the first bar is back, the ice-bag rub or the stitch starts.
/// </summary>
public class CureUIController : CleanupUIController
{
	public RectTransform[] SecondIcons;

	void Start()
	{
		var view = CurePageManager.Instance.gameViewController;
		CloseOnChoice(SecondIcons[0], view.StartIceBagAnimation);
		CloseOnChoice(SecondIcons[1], view.StartNeedleAnimation);
	}

	void CloseOnChoice(RectTransform bar, Action onClosed)
	{
		foreach (var icon in bar.GetComponentsInChildren<UITouchScale>(true))
		{
			icon.onTouchClick.AddListener(() => CloseSecondBar(onClosed));
		}
	}

	public void ShowSecondBar(int index)
	{
		ShowSecondBar(SecondIcons[index]);
	}

	public void ShowBandagePopup(Transform from)
	{
		BasePopUp.Show<BandagePopupController>("BandagePopup", from);
	}

	// As HideSecondBar, but going on to onClosed.
	void CloseSecondBar(Action onClosed)
	{
		BlockLayer.Show("BlockLayer2");
		secondBar.DOKill(false);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
		secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => {
			secondBar.gameObject.SetActive(false);
		});
		firstBar.gameObject.SetActive(true);
		firstBar.DOKill(false);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.9f);
		firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() => {
			BlockLayer.Remove();
			onClosed();
		});
	}
}

using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Level 5 UI: the Cleanup tool bars. SecondIcons[0] holds the ice bags and SecondIcons[1] the
/// patches (both under FragranceIcons, so UnlockToolsAndDecoras unlocks them). When the second
/// bar is closed, the ice-bag rub or the stitch starts, whichever bar it showed.
/// </summary>
public class CureUIController : CleanupUIController
{
	public RectTransform[] SecondIcons;

	public void ShowSecondBar(int index)
	{
		ShowSecondBar(SecondIcons[index]);
	}

	public void ShowBandagePopup(Transform from)
	{
		BasePopUp.Show<BandagePopupController>("BandagePopup", from);
	}

	/// <summary>
	/// As CleanupUIController.HideSecondBar, but going on to this level's next step.
	/// </summary>
	public new void HideSecondBar()
	{
		var view = CurePageManager.Instance.gameViewController;
		Action onClosed = SecondIcons[0].gameObject.activeInHierarchy ? (Action) view.StartIceBagAnimation : view.StartNeedleAnimation;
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

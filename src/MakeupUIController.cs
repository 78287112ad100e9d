using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Level 1 UI: the Cleanup tool bars, with the ointment bottles as FragranceIcons. The first tool
/// opens once the bar is in. A tap on the ointment tool brings up the bottles; when their bar has
/// gone the ointment tool is hinted.
/// </summary>
public class MakeupUIController : CleanupUIController
{
	private MakeupGameViewController GameView
	{
		get { return MakeupPageManager.Instance.gameViewController; }
	}

	void Start()
	{
		GameView.tools[3].GetComponent<UITouchScale>().onTouchClick.AddListener(() => ShowSecondBar(FragranceIcons));
	}

	/// <summary>
	/// The bar slides in as on the other levels; then the tools open one at a time, in the order
	/// of the tools array, starting with the first.
	/// </summary>
	public new IEnumerator ShowUI(float delay = 0f)
	{
		var show = base.ShowUI(delay);
		while (show.MoveNext())
		{
			yield return show.Current;
		}
		foreach (var tool in GameView.tools)
		{
			tool.SetTouchEnable(false);
		}
		GameView.tools[0].SetTouchEnable(true);
	}

	/// <summary>
	/// As CleanupUIController.HideSecondBar: the bottles leave, the first bar returns, then the
	/// ointment tool is hinted.
	/// </summary>
	public new void HideSecondBar()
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
			GameView.ShowOintmentToolDrag();
		});
	}
}

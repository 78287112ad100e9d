/*
 * Controls the level's on-screen UI, which is the bottom panel with the home, store and more-games
 * buttons, plus a looping hand-gesture hint. ShowUI is the last step of the intro: it slides the
 * UI in while input is blocked and then starts the game.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PackupUIController : MonoBehaviour
{
	public RectTransform btnHome;
	public RectTransform btnStore;
	public RectTransform btnMoregame;
	public RectTransform bottomUI;

	public RectTransform handTip;
	/// <summary>
	/// Holds the hand-tip loop; every show or hide kills it first, so only one loop runs at a time.
	/// </summary>
	Sequence m_HandTipQue;

	#region Unity Method

	private void Awake()
	{
	}

	#endregion
	
	#region Unlock tools

	public void UnlockToolsAndDecoras()
	{
	}

	private void UnlockToolIcons(Transform icons)
	{
	}

	public void UnlockLevels()
	{
	}
	#endregion

	#region Hand tips

	public void HideHandTip()
	{
		m_HandTipQue.Kill(false);
		handTip.gameObject.SetActive(false);
	}

	public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
	{
		// Killing without completing leaves the hand where the previous loop stopped, so it is
		// then moved to startPos.
		m_HandTipQue.Kill(false);
		handTip.gameObject.SetActive(true);
		handTip.GetComponentInChildren<Image>().color = Color.white;
		handTip.position = startPos;
		handTip.transform.SetAsLastSibling();
		m_HandTipQue = DOTween.Sequence();
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
		m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
		m_HandTipQue.AppendInterval(0.2f);
		// A loop count of -1 repeats until the sequence is killed; with during set to 1, each
		// cycle lasts 0.2 + 1 + 0.2 + 0.2 = 1.6 s.
		m_HandTipQue.SetLoops(-1, LoopType.Restart);
		m_HandTipQue.Play();
	}
	#endregion

	#region show or hide ui

	public IEnumerator ShowUI(float delay = 0)
	{
		BlockLayer.Show("BlockLayer2");
		bottomUI.gameObject.SetActive(true);
		// The panel is pushed 450 below its laid-out position and then tweened up by the same 450,
		// so it ends where it started.
		var anchor = bottomUI.anchoredPosition;
		anchor.y -= 450;
		bottomUI.anchoredPosition = anchor;
		yield return new WaitForSeconds(0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		yield return bottomUI.DOAnchorPosY(450, 0.4f).SetRelative().SetEase(Ease.OutBack).WaitForCompletion();
		// Input is unblocked once the panel lands, before the buttons drop to y -60 at 0.1 s
		// intervals.
		BlockLayer.Remove();
		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
		yield return new WaitForSeconds(0.1f);
		// Starting the game here means touch input is enabled only after the whole UI sequence has
		// finished.
		PackupPageManager.Instance.gameViewController.StartGame();
	}
	#endregion

	#region Popups

	public void ShowProgressPopup(Transform btn)
	{
		BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup", btn);
	}
	#endregion
}

/*
 * Page manager for this level, reached through the static Instance that is set in Awake. After
 * loading, it shows the scene lock and then StartPackup, which activates the game view and
 * preloads it behind a block layer. Once the view is preloaded, it plays the story and then the
 * bottom UI. SetLevelComplete records progress and then moves on to the map or a present popup.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PackupPageManager : GamePageManager
{
	public static PackupPageManager Instance;

	#region View

	[Space] public PackupUIController uiController;
	public PackupGameViewController gameViewController;
	public ParticleSystem toolDoneParticle;

	#endregion

	#region PageManager Method

	private void Awake()
	{
		Instance = this;
	}

	protected override void Init()
	{
	}

	protected override void OnLoadingRemoved()
	{
		ShowSceneLock("Level2", () => { StartPackup(); });
	}

	#endregion

	#region Method

	public void StartPackup()
	{
		BlockLayer.Show("BlockLayer2");
		gameViewController.gameObject.SetActive(true);
		// The handler is attached before StartPreLoad, so a completion raised during that call is
		// still handled.
		gameViewController.OnPreloaded += () =>
		{
			BlockLayer.Remove();
			gameViewController.ShowStory(() => { uiController.StartCoroutine(uiController.ShowUI(0.7f));});
		};
		gameViewController.StartPreLoad();
	}
	#endregion

	#region Unlock tools

	protected override void OnUnlockContents()
	{
		uiController.UnlockToolsAndDecoras();
	}

	protected override void OnUnlockLevels()
	{
		uiController.UnlockLevels();
	}

	#endregion

	#region End level

	public void SetLevelComplete()
	{
		StartCoroutine(ShowLevelComplete());
	}

	private IEnumerator ShowLevelComplete()
	{
		// The unlocked map level is only ever raised: a stored 5 stays 5, and a stored 1 becomes
		// 3.
		if (UnlockManager.instance.GetUnlockMapLevel() < 3)
		{
			BasePageManager.sharedData["UnlockedMap"] = 3;
			UnlockManager.instance.SetMapLevel(3);
		}
		UnlockManager.instance.SaveLvCompleteCount();
		AudioManager.Instance.PlaySoundEffect("UI/all_done");
		levelfinishParticle.Play();
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(2);
		BlockLayer.Remove();
		// Goes to the map when everything is unlocked or all presents are collected; otherwise the
		// present popup is shown.
		if (UnlockManager.instance.GetUnlockAllContent() ||
		    UnlockManager.instance.GetUnlockFullVersion() ||
		    PresentPopupController.AllPresentGot)
		{
			Loading.Create("MapPage", 0.5f);
		}
		else
		{
			BasePopUp.Show<PresentPopupController>("PresentPopup");
		}
	}

	#endregion
}

/*
 * Drives the cleanup level page and exposes itself through the static Instance set in Awake, which
 * the game view uses for shared particles, sounds and UI. Once loading is removed and the scene
 * lock passes, StartCleanup preloads the game view, plays its story and then shows the UI.
 * SetLevelComplete records progress and leaves for the map or a present popup.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CleanupPageManager : GamePageManager
{
	public static CleanupPageManager Instance;


	[Space(10)]
	public CleanupUIController uiController;
	public CleanupGameViewController gameViewController;

	public ParticleSystem toolDoneParticle;

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
	}

	protected override void Init()
	{

	}

	protected override void OnLoadingRemoved ()
	{
		ShowSceneLock("Level3",()=>{
			StartCleanup();
		});
	}


	public void StartCleanup ()
	{
		BlockLayer.Show("BlockLayer2");

		gameViewController.gameObject.SetActive(true);

		// The handler is attached before StartPreLoad so it is in place when preloading finishes.
		gameViewController.OnPreloaded += ()=> {

			BlockLayer.Remove();

			gameViewController.ShowStory(()=>{
				uiController.StartCoroutine(uiController.ShowUI(2));
			});
		};

		gameViewController.StartPreLoad();

	}

	protected override void  OnUnlockContents()
	{
		uiController.UnlockToolsAndDecoras();
	}

	protected override void  OnUnlockLevels()
	{
		uiController.UnlockLevels();
	}

	public void SetLevelComplete()
	{
		StartCoroutine(ShowLevelComplete());
	}

	private IEnumerator ShowLevelComplete()
	{
		// Raises the unlocked map level to 4 but never lowers a higher one.
		if (UnlockManager.instance.GetUnlockMapLevel() < 4)
		{
			CT.EnhancedFramework.BasePageManager.sharedData["UnlockedMap"] = 4;
			UnlockManager.instance.SetMapLevel(4);
		}
		
		UnlockManager.instance.SaveLvCompleteCount();

		AudioManager.Instance.PlaySoundEffect("UI/all_done");

		levelfinishParticle.Play();

		BlockLayer.Show("BlockLayer2");

		// Input stays blocked for two seconds while the finish effects play.
		yield return new WaitForSeconds(2);
		BlockLayer.Remove();

		if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
		{
			Loading.Create("MapPage", 0.5f);
		}
		else
		{
			CT.EnhancedFramework.BasePopUp.Show<PresentPopupController>("PresentPopup", null);
		}
	}
}

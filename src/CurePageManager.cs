/*
 * Drives the level's page flow: after loading, a scene lock leads into StartCure, which blocks
 * input, preloads the game view, then plays its story, the character entrance and the UI. When the
 * view reports completion, ShowLevelComplete records progress, celebrates for two seconds and
 * moves on to the map or a present popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ScoreMergeTools;
using Bone2D;
using DG.Tweening;

public class CurePageManager : GamePageManager {

    /// <summary>
    /// Set in Awake; the game view reaches the UI controller and particles through it.
    /// </summary>
    public static CurePageManager Instance;

	[Space]
	public CureUIController uiController;

    public CureGameViewController gameViewController;

    public ParticleSystem toolDoneParticle;

    void Awake () {
        Instance = this;
    }


	protected override void Init () {

	}

	protected override void OnLoadingRemoved () {

		ShowSceneLock ("Level5", () => {
			StartCure();
		});

	}

	public void StartCure() {
		BlockLayer.Show ("BlockLayer2");

		gameViewController.gameObject.SetActive (true);

		// Subscribed before StartPreLoad so the handler is in place whenever preloading completes.
		gameViewController.OnPreloaded += () => {
			BlockLayer.Remove (0);
			gameViewController.ShowStory(delegate {
				gameViewController.ShowMia();
				uiController.StartCoroutine(uiController.ShowUI(1));
			});
		};

		gameViewController.StartPreLoad ();
	}

	protected override void OnUnlockContents () {
		uiController.UnlockToolsAndDecoras ();
	}

	protected override void OnUnlockLevels () {
		uiController.UnlockLevels ();
	}

	public void SetLevelComplete () {
		StartCoroutine (ShowLevelComplete ());
	}

	IEnumerator ShowLevelComplete () {
		// Only raises the unlocked map level to 6, never lowers it.
		if (UnlockManager.instance.GetUnlockMapLevel () < 6) {
			BasePageManager.sharedData ["UnlockedMap"] = 6;
			UnlockManager.instance.SetMapLevel (6);
		}

		UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/all_done", 1, 0);
        levelfinishParticle.Play();
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (2f);
		BlockLayer.Remove(0);

        // The map opens directly when content is unlocked or all presents are collected; otherwise
        // the present popup is shown.
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            Loading.Create("MapPage", 0.5f);
        }
        else
        {
            BasePopUp.Show<PresentPopupController>("PresentPopup");
        }
    }
}

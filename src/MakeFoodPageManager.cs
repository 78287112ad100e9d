/*
 * Drives the level page. Awake publishes Instance for the game view, and once the scene lock
 * finishes, StartMakeFood preloads the game view, runs its story and then shows the UI. Unlock
 * events go to the UI controller, and SetLevelComplete records progress before opening the map or
 * the present popup.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MakeFoodPageManager : GamePageManager
{
    public static MakeFoodPageManager Instance;
    [Space]
    public MakeFoodUIController uiController;
    public MakeFoodGameViewController gameViewController;

    public ParticleSystem toolDoneParticle;

    void Awake()
    {
        // The last Awake to run wins; other scripts reach the manager through this static.
        Instance = this;
    }

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ShowSceneLock("Level4", () =>
        {
            StartMakeFood();
        });
    }

    public void StartMakeFood()
    {
        BlockLayer.Show("BlockLayer2");
        this.gameViewController.gameObject.SetActive(true);
        // Subscribed before StartPreLoad so the handler is already in place when loading
        // completes; the input block stays up until then.
        this.gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove();
            this.gameViewController.ShowStory(() =>
            {
                // The coroutine runs on uiController, so it is tied to that object's lifetime.
                this.uiController.StartCoroutine(this.uiController.ShowUI(2));
            });
        };

        this.gameViewController.StartPreLoad();
    }

    protected override void OnUnlockContents()
    {
        this.uiController.UnlockToolsAndDecoras();
    }

    protected override void OnUnlockLevels()
    {
        this.uiController.UnlockLevels();
    }

    public void SetLevelComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }

    IEnumerator ShowLevelComplete()
    {
        // Raises the map unlock to 5 only when it is lower, so it is never lowered.
        if (UnlockManager.instance.GetUnlockMapLevel() < 5)
        {
            BasePageManager.sharedData["UnlockedMap"] = 5;
            UnlockManager.instance.SetMapLevel(5);
        }

        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove();
        // After a 2 s blocked wait, the map opens if all content, the full version or every
        // present is unlocked; otherwise the present popup opens.
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            Loading.Create("MapPage");
        }
        else
        {
            BasePopUp.Show<PresentPopupController>("PresentPopup");
        }
    }
}

/*
 * Owns the level's page flow. Awake publishes the instance as a static so the game view can reach
 * it. Once loading is removed, the game view is activated and preloaded, the story plays, and the
 * UI is shown. SetLevelComplete records progress, plays the finish effects, and after a two-second
 * block either loads the map page or shows the present popup.
 */
using UnityEngine;
using System.Collections;

public class MakeupPageManager : GamePageManager
{
    /// <summary>
    /// Set in Awake with no check, so the last manager to wake is the one the game view calls.
    /// </summary>
    public static MakeupPageManager Instance;

    [Space]
    public MakeupUIController uiController;
    public MakeupGameViewController gameViewController;

    public ParticleSystem toolDoneParticle;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {

    }

    protected override void OnLoadingRemoved()
    {
        StartMakeup();
    }

    public void StartMakeup()
    {
        BlockLayer.Show("BlockLayer2");
        gameViewController.gameObject.SetActive(true);

        // The handler is added before StartPreLoad, so it is in place whenever preloading raises
        // the event.
        gameViewController.OnPreloaded += () =>
        {
            BlockLayer.Remove(0);

            gameViewController.ShowStory(() =>
            {
                // The UI coroutine runs on the UI controller, so its lifetime is tied to that
                // component.
                uiController.StartCoroutine(uiController.ShowUI(0.7f));
            });
        };

        gameViewController.StartPreLoad();
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    public void SetLevelComplete()
    {
        StartCoroutine(ShowLevelComplete());
    }


    IEnumerator ShowLevelComplete()
    {
        // The unlocked map level is only raised to 2, never lowered; the value is also written to
        // sharedData.
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }
        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/all_done");
        levelfinishParticle.Play();

        // The block layer holds for the 2 s finish effect before the next screen is chosen.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove(0);

        // The map page loads when all content or the full version is unlocked, or every present is
        // already got; otherwise the present popup shows.
        if (UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion() || PresentPopupController.AllPresentGot)
        {
            Loading.Create("MapPage", 0.5f);
        }
        else
        {
            BasePopUp.Show<PresentPopupController>("PresentPopup", null);
        }
    }
}

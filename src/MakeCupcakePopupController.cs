/*
 * Runs a cupcake-making popup as a chain of tweens and animation callbacks. Dropping the bowl tool
 * on the cupcake plays the pour, slides the oven in and then enables the cupcake tool. Dropping
 * that tool on the oven starts a timed bake coroutine, which swaps in the finished cupcake, sends
 * the oven away and shows the cream icon bar. Picking a cream sets the done button's display index
 * to 1, and that index decides whether closing refreshes the cupcake display in the game view.
 */
using Bone2D;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class MakeCupcakePopupController : BasePopUp
{
    public RectTransform handTip;
    public Armature oven;

    public Armature cupcakeBake;
    public Armature cupcakeDone;
    public Armature bowl;

    public Transform toolCupcakeBake;

    public RectTransform secondContent;
    public RectTransform creamIcons;

    public RectTransform bottomUI;

    public SpriteRenderer cupcakeCream;

    /// <summary>
    /// displayIndex 0 means no cream has been chosen yet; ChangeCream sets it to 1 and OnClickClose
    /// reads it.
    /// </summary>
    public DisplaySpriteFrames doneButton;

    private void Awake()
    {
        // The cream icons stay hidden until the bake ends and ShowSecondBar moves them into the
        // bar.
        creamIcons.gameObject.SetActive(false);
    }

    protected override IEnumerator Start()
    {
        // Set before the base Start coroutine runs so that it sees this controller.
        checkViewLoaded = MakeFoodPageManager.Instance.gameViewController;
        return base.Start();
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(creamIcons);
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    void ClearSecondBarContent()
    {
        // Only the first child is removed. Since ShowSecondBar always clears first, the bar holds
        // at most one child. The old child is parked off-screen under the popup and deactivated so
        // it can be shown again later.
        if (secondContent.childCount > 0)
        {
            var child = secondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void ShowSecondBar(RectTransform bar)
    {
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The bar starts shifted right by 30% of its width (a 400-wide bar starts at x=120), then
        // slides to 0 after 0.1s with an OutBack overshoot.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        // Killing earlier tweens stops a previous slide from fighting this one over
        // anchoredPosition.
        bar.DOKill();
        bar.DOAnchorPosX(0, 1f).SetDelay(0.1f).SetEase(Ease.OutBack);
    }




    public void OnBowlHoverCupcake(CollisionTriggerTool tool)
    {
        handTip.gameObject.SetActive(false);

        // Turning off the trigger and dragging keeps the sequence from starting twice while it
        // runs.
        tool.enabled = false;
        tool.SetDragEnable(false);

        var bowlTransform = tool.currentCollider.transform;

        tool.transform.DOMove(bowlTransform.position + new Vector3(0.5f, 2.2f, 0), 0.5f).OnComplete(() =>
        {
            bowl.PlayAnimationByIndex(1);

            // The dough loop starts half a second into the bowl animation and is stopped when the
            // cupcake's animation index 2 completes.
            StartCoroutine(delayCallFunc(0.5f, () =>
            {
                AudioManager.Instance.PlayMusic("Sounds/LV4/dough", volume: 1, loop: true);
            }));

            cupcakeBake.PlayAnimationByIndex(2, () =>
            {
                AudioManager.Instance.StopMusicByPath("Sounds/LV4/dough");

                cupcakeBake.transform.DOScale(Vector3.one * 1.1f, 0.3f).OnComplete(() =>
                {
                    cupcakeBake.transform.DOScale(Vector3.one, 0.2f);

                    // The bowl slides off 7.68 units to the right and is destroyed, so the tool
                    // reference is dead afterwards.
                    tool.transform.DOMoveX(7.68f, 0.5f).SetRelative().SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(tool.gameObject);
                    });

                    toolCupcakeBake.DOMoveY(-0.3f, 0.3f).SetRelative();

                    oven.gameObject.SetActive(true);

                    // The oven slides in 768 units left. The cupcake tool becomes draggable only
                    // once the oven has arrived, so it can't be dropped early.
                    oven.transform.DOLocalMoveX(-768f, 0.5f).SetRelative().SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        toolCupcakeBake.GetComponent<CollisionTriggerTool>().enabled = true;
                        toolCupcakeBake.GetComponent<UGUIDrag>().enabled = true;

                        handTip.gameObject.SetActive(true);
                        handTip.transform.position = toolCupcakeBake.transform.position;
                        // The hint bobs up 180 units four times, then hides.
                        handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(0, 180), 1f).SetLoops(4).OnComplete(() =>
                            {
                                handTip.gameObject.SetActive(false);
                            });
                    });
                });
            });
        });

    }

    public void OnCupcakeToolHoverOven(CollisionTriggerTool tool)
    {
        handTip.gameObject.SetActive(false);

        tool.enabled = false;
        tool.SetDragEnable(false);

        var ovenPanTransform = tool.currentCollider.transform;

        // The tool's first child is the treat. Parenting it to the oven pan makes it follow the
        // pan, while DOJump still targets a world position.
        var treatTransform = tool.transform.GetChild(0);

        treatTransform.parent = ovenPanTransform;
        treatTransform.DOScale(Vector3.one * 0.8f, 0.5f);
        treatTransform.DOJump(new Vector3(-0.2f, 0.2f, 0f), 1.2f, 1, 0.75f).OnComplete(() =>
        {
            StartCoroutine(StartOven());
        });
    }

    /// <summary>
    /// Timeline after the drop: 1s, oven works with its loop sound; 4s later the bake animation
    /// plays; 5s later the sound stops with a ding and particles; 1s later the cupcakes swap, about
    /// 11s in all.
    /// </summary>
    IEnumerator StartOven()
    {
        yield return new WaitForSeconds(1f);
        oven.animator.Play("work");
        AudioManager.Instance.PlayMusic("Sounds/LV4/ovenbake", volume: 1, loop: true);

        yield return new WaitForSeconds(4f);

        cupcakeBake.animator.Play("cupcake_bake_bake");

        yield return new WaitForSeconds(5f);
        AudioManager.Instance.StopMusicByPath("Sounds/LV4/ovenbake");

        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/ding", volume: 1, delay: 0);

        MakeFoodPageManager.Instance.quanpingsmallParticle.transform.position = cupcakeBake.transform.position;
        MakeFoodPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", volume: 1, delay: 0);
        yield return new WaitForSeconds(1f);


        cupcakeBake.gameObject.SetActive(false);
        cupcakeDone.gameObject.SetActive(true);
        cupcakeDone.transform.parent = oven.transform.parent;

        cupcakeDone.transform.DOJump(Vector3.zero, 2F, 1, 0.5f);
        cupcakeDone.transform.DOScale(cupcakeDone.transform.localScale * 1.3f, 0.5f);


        // The +768 slide undoes the earlier -768. The cream bar appears and the oven is destroyed
        // only after the oven has left.
        oven.transform.DOLocalMoveX(768f, 0.5f).SetRelative().SetEase(Ease.InBack).OnComplete(() =>
        {
            ShowCreamIconBottomUI();
            Destroy(oven.gameObject);
        });




    }


    void ShowCreamIconBottomUI()
    {
        bottomUI.gameObject.SetActive(true);
        ShowSecondBar(creamIcons);
    }

    public void ChangeCream(GameObject go)
    {

        doneButton.displayIndex = 1;
        // The text after the last underscore picks the sprite, so "icon_3" loads
        // "Level4/cream/cream_3.png". With no underscore, LastIndexOf returns -1 and the whole
        // name is used.
        var num = go.name.Substring(go.name.LastIndexOf("_") + 1);

        var creamPath = "Level4/cream/cream_" + num + ".png";
        StartCoroutine(LoadSpriteAndReplace(creamPath, cupcakeCream, null));
        GamePageManager.gamePageInstance.SetSounds(new string[] { "Vo/45", "Vo/46", "Vo/47" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void OnCupcakeToolTouchBegin()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/ovenopen", volume: 1, delay: 0);
        oven.animator.Play("open_door");
    }

    public void OnCupcakeToolTouchEnd()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/ovenopen", volume: 1, delay: 0);
        oven.animator.Play("close_door");
    }

    IEnumerator delayCallFunc(float delay, System.Action callBack)
    {
        yield return new WaitForSeconds(delay);
        callBack.Invoke();
    }

    protected override void OnShow()
    {
        base.OnShow();
        handTip.transform.position = bowl.transform.position;
        handTip.gameObject.SetActive(true);
        // The hint moves from the bowl toward the cupcake four times to show the first drag.
        handTip.transform.DOMove(cupcakeBake.transform.position + new Vector3(0f, 0.1f, 0), 1f).SetLoops(4).OnComplete(() =>
        {
            handTip.gameObject.SetActive(false);
        });
    }



    public void OnClickClose()
    {
        // Index 0 means no cream was picked, so the popup closes without refreshing the game view.
        if (doneButton.displayIndex == 0)
        {
            Close();
        }
        else
        {
            MakeFoodPageManager.Instance.gameViewController.RefreshCupcakeDisplay(this);
            Close();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

}

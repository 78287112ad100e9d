/*
 * A salad popup that runs in ordered drag steps. The knife cuts the cucumber, the cucumber goes
 * into the bowl, the knife cuts the tomato and the tomato goes into the bowl. Then a salad tool is
 * dropped on the bowl, and the spoon stirs and closes the popup. Each drop handler shows
 * BlockLayer first and removes it once the next input is allowed, and each step reveals the next
 * item with the same -768 relative slide. Every bowl drop advances the target's
 * DisplaySpriteFrames index by one. ShowBowl and HideBowl slide the bowl in and out by the same
 * distance between the cutting steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Bone2D;

public class MakeSaladPopupController : BasePopUp
{

    public RectTransform handTip;
    public Transform cuke;
    public Transform tomato;
    public Transform toolKnife;
    public Transform toolSalad;
    public Transform toolSpoon;
    public Transform bowl;
    public Transform cutBoard;
    public DOTweenPath saladPath;
    // Use this for initialization
    void Awake()
    {
    }
    protected override IEnumerator Start()
    {
        checkViewLoaded = MakeFoodPageManager.Instance.gameViewController;
        return base.Start();
    }
    protected override void OnUnlockContents()
    {
    }
    protected override void OnStart()
    {
        base.OnStart();


    }

    IEnumerator delayCallFunc(float delay, System.Action callBack)
    {

        yield return new WaitForSeconds(delay);
        callBack.Invoke();
    }

    protected override void OnShow()
    {
        base.OnShow();


        toolKnife.gameObject.SetActive(true);
        cuke.gameObject.SetActive(true);

        // The cucumber slides in first, and the knife follows only when that has finished.
        cuke.DOLocalMoveX(-1024 + 256, 0.5f).SetRelative().SetEase(Ease.OutBack).OnComplete(() =>
        {
 
            toolKnife.DOLocalMoveX(-1024 + 256, 0.5f).SetRelative().SetEase(Ease.OutBack).OnComplete(() =>
            {

                

            });
        });
    }

    /// <summary>
    /// Handles the knife being dropped on a cuttable item, telling the two cases apart by the
    /// collider's armature name. With any other name nothing else runs, so BlockLayer stays shown
    /// and the knife stays hidden.
    /// </summary>
    public void OnToolHover(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");


        tool.enabled = false;
        tool.SetDragEnable(false);

        tool.gameObject.SetActive(false);
        // The collider must carry an Armature, or the name check throws.
        Armature cutArmature = tool.currentCollider.GetComponent<Armature>();

        if (cutArmature.name == "cuke_cut")
        {
            AudioManager.Instance.PlaySoundEffect("Vo/48");
            // The cucumber gets 11 chops with animation index 0, the tomato 6 with index 1.
            StartCoroutine(PlayCutSound(11));

            cutArmature.PlayAnimationByIndex(0, () =>
            {
                BlockLayer.Remove();

                ShowBowl(() =>
                {
                    // The cut pieces are the armature's parent, which becomes draggable only once
                    // the bowl is in place.
                    cutArmature.transform.parent.GetComponent<UGUIDrag>().enabled = true;
                    handTip.transform.position = cuke.transform.position;
                    handTip.gameObject.SetActive(true);
                    // The hint travels from the ingredient to just above the bowl, looping four
                    // times.
                    handTip.transform.DOMove(bowl.transform.position + new Vector3(0, 0.1f, 0), 1.0f).SetLoops(4).OnComplete(() =>
                    {
                        handTip.gameObject.SetActive(false);
                    });


                });

            });
        }
        else if (cutArmature.name == "tomato_cut")
        {
            StartCoroutine(PlayCutSound(6));
            AudioManager.Instance.PlaySoundEffect("Vo/48");
            cutArmature.PlayAnimationByIndex(1, () =>
            {
                BlockLayer.Remove();

                ShowBowl(() =>
                {
                    cutArmature.transform.parent.GetComponent<UGUIDrag>().enabled = true;
                    handTip.transform.position = tomato.transform.position;
                    handTip.gameObject.SetActive(true);
                    handTip.transform.DOMove(bowl.transform.position + new Vector3(0, 0.1f, 0), 1.0f).SetLoops(4).OnComplete(() =>
                    {
                        handTip.gameObject.SetActive(false);
                    });


                });

            });
        }




    }
    /// <summary>
    /// Waits 0.5s, then plays count cut sounds 0.5s apart. For example, 11 gives sounds from 0.5s
    /// to 5.5s, and a count of zero or less plays none.
    /// </summary>
    IEnumerator PlayCutSound(int count)
    {

        yield return new WaitForSeconds(0.5f);

        while (count > 0)
        {
            count--;
            AudioManager.Instance.PlaySoundEffect("Sounds/LV4/cut");
            yield return new WaitForSeconds(0.5f);

        }


    }



    public void OnCukeHoverBowl(CollisionTriggerTool tool)
    {

        BlockLayer.Show("BlockLayer2");

        tool.enabled = false;
        tool.SetDragEnable(false);

        handTip.gameObject.SetActive(false);

        Transform currentTarget = tool.currentCollider.transform;



        tool.transform.DOScale(Vector3.one * 0.5f, 0.5f);
        // The target is captured before the tool is destroyed in the callback.
        tool.transform.DOJump(currentTarget.position, 1.5f, 1, 0.5f).OnComplete(() =>
        {
            Destroy(tool.gameObject);

            // Moves the target one display frame further per added ingredient.
            currentTarget.GetComponent<DisplaySpriteFrames>().displayIndex++;
            Vector3 baseScale = bowl.transform.localScale;
            // Pulses to 1.1x over 0.2s and back, restoring the scale captured just before.
            bowl.transform.DOScale(baseScale * 1.1f, 0.2f).OnComplete(() =>
            {
                bowl.transform.DOScale(baseScale, 0.2f);
            });
            // HideBowl waits 0.5s, then slides the bowl -768 back out. Only after that does the
            // tomato step begin.
            HideBowl(() =>
            {


                tomato.gameObject.SetActive(true);
                tomato.transform.DOLocalMoveX(-1024 + 256, 0.5f).SetRelative().SetEase(Ease.OutBack);


                // Brings back the knife that OnToolHover hid, so it can be dropped on the tomato.
                var knife = toolKnife.GetComponent<CollisionTriggerTool>();
                knife.gameObject.SetActive(true);
                knife.enabled = true;
                knife.SetDragEnable(true);
                knife.drager.BackPosition();
            });

            // Input is unblocked right away, while HideBowl is still delayed.
            BlockLayer.Remove();


        });

    }

    public void OnTomatoHoverBowl(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        tool.enabled = false;
        tool.SetDragEnable(false);


        handTip.gameObject.SetActive(false);
        Transform currentTarget = tool.currentCollider.transform;
        tool.transform.DOScale(Vector3.one * 0.5f, 0.5f);
        tool.transform.DOJump(currentTarget.position, 1.5f, 1, 0.5f).OnComplete(() =>
        {
            Destroy(tool.gameObject);
            currentTarget.GetComponent<DisplaySpriteFrames>().displayIndex++;
            Vector3 baseScale = bowl.transform.localScale;
            bowl.transform.DOScale(baseScale * 1.1f, 0.2f).OnComplete(() =>
            {
                bowl.transform.DOScale(baseScale, 0.2f).OnComplete(() =>
                {
                    // Parks the bowl at a fixed local spot for the salad and spoon steps.
                    bowl.transform.DOLocalMove(new Vector3(-74, 202, 0), 0.5f);
                });
            });


            


    
            toolSalad.gameObject.SetActive(true);
            toolSalad.DOLocalMoveX(-1024 + 256, 0.5f).SetRelative().SetEase(Ease.OutBack).OnComplete(() =>
            {

                // Kills any hint loop still running before moving the hint.
                handTip.transform.DOKill();
                handTip.transform.position = toolSalad.transform.position;
                handTip.gameObject.SetActive(true);
                handTip.transform.DOMove(bowl.transform.position + new Vector3(0, 0.1f, 0), 1.0f).SetLoops(4).OnComplete(() =>
                {
                    handTip.gameObject.SetActive(false);
                });


            });
            BlockLayer.Remove();

        });
    }



    public void OnSaladHoverBowl(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        tool.enabled = false;
        tool.SetDragEnable(false);
        // The drager is disabled too, so nothing can move the tool while it runs its scripted
        // path.
        tool.drager.enabled = false;

        handTip.transform.DOKill();
        handTip.gameObject.SetActive(false);

        Transform currentTarget = tool.currentCollider.transform;





        currentTarget.GetComponent<DisplaySpriteFrames>().displayIndex++;
        // Hides the target until the tossing ends, when it grows back to full scale over 0.5s.
        currentTarget.localScale = Vector3.zero;
        tool.transform.DOMove(currentTarget.position + new Vector3(0.5f, 1.9f), 0.5f).OnComplete(() =>
        {

            var sequence = DOTween.Sequence();
            // Four relative 0.4s moves make 1.6s of tossing. They add up to a net shift of (1.76,
            // -1.7) from the point above the target.
            sequence.Append(tool.transform.DOMove(new Vector3(-0.24f,-0.9f, 0), 0.4f).SetRelative().SetEase(Ease.InOutSine));
            sequence.Append(tool.transform.DOMove(new Vector3(1.5f, 0.5f, 0), 0.4f).SetRelative().SetEase(Ease.InOutSine));
            sequence.Append(tool.transform.DOMove(new Vector3(-0.9f, -1f, 0), 0.4f).SetRelative().SetEase(Ease.InOutSine));
            sequence.Append(tool.transform.DOMove(new Vector3(1.4f, -0.3f, 0), 0.4f).SetRelative().SetEase(Ease.InOutSine));
            sequence.OnComplete(() =>
            {

                tool.gameObject.SetActive(false);

                toolSpoon.gameObject.SetActive(true);
                BlockLayer.Remove();
                // The spoon's slide starts 0.2s late. BlockLayer is already removed, but the hint
                // appears only once the spoon arrives.
                toolSpoon.transform.DOLocalMoveX(-1024 + 256, 0.5f).SetRelative().SetEase(Ease.OutBack).SetDelay(0.2f).OnComplete(() =>
                {
                    handTip.transform.position = toolSpoon.transform.position;
                    handTip.gameObject.SetActive(true);
                    handTip.transform.DOMove(bowl.transform.position + new Vector3(0, 0.1f, 0), 1.0f).SetLoops(4).OnComplete(() =>
                    {
                        handTip.gameObject.SetActive(false);
                    });

                });
                currentTarget.DOScale(Vector3.one, 0.5f);


            });



        });

    }

    public void OnSpoonHoverBowl(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");

        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.drager.enabled = false;

        handTip.gameObject.SetActive(false);

        Transform currentTarget = tool.currentCollider.transform;


        tool.transform.DOMove(currentTarget.position + new Vector3(0, 1.9f), 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlayMusic("Sounds/LV4/stir");

            // The sideways sway loops forever. The vertical tween goes down 1 and back over 4s,
            // and when it completes it ends the stir.
            tool.transform.DOMoveX(1, 0.4f).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            tool.transform.DOMoveY(-1, 2f).SetRelative().SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {

                AudioManager.Instance.StopMusicByPath("Sounds/LV4/stir");
                // Kills the endless sway before sliding the spoon 7.68 units off to the right.
                tool.transform.DOKill();

                tool.transform.DOMoveX(7.68f, 0.5f).SetRelative().SetEase(Ease.InBack);

                currentTarget.GetComponent<DisplaySpriteFrames>().displayIndex++;
                MakeFoodPageManager.Instance.quanpingsmallParticle.transform.position = bowl.position;
                MakeFoodPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                BlockLayer.Remove(0.5f);
                // The game view is refreshed before the popup closes.
                MakeFoodPageManager.Instance.gameViewController.RefreshSaladDisplay(this);
                Close();



            });
        });


    }



    /// <summary>
    /// Slides the bowl +768 relative into view. The callback runs after the slide and may be null.
    /// </summary>
    void ShowBowl(System.Action callBack)
    {

        bowl.gameObject.SetActive(true);
        bowl.transform.DOLocalMoveX(1024 - 256, 0.5f).SetRelative().SetEase(Ease.OutBack).OnComplete(() =>
        {

            if (callBack != null) callBack();

        });
    }

    /// <summary>
    /// The exact reverse of ShowBowl's offset, so a show followed by a hide returns the bowl to
    /// where it started.
    /// </summary>
    void HideBowl(System.Action callBack)
    {

        bowl.transform.DOLocalMoveX(-1024 + 256, 0.5f).SetRelative().SetEase(Ease.InBack).OnComplete(() =>
        {

            if (callBack != null) callBack();

        }).SetDelay(0.5f);
    }
    protected override void OnClose()
    {
        base.OnClose();
    }



}

/*
 * A pizza popup that runs in two drag steps. In the first, the pizza is dropped on the tool and
 * the tool slides down. In the second, the tool is dropped on the oven, and StartOven bakes the
 * pizza, hands the result to the game view and closes the popup. The oven door opens and closes on
 * touch begin and end. The handTip hint is shared by every step and is repositioned and shown
 * again for each one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Bone2D;

public class MakePizzaPopupController : BasePopUp
{

    public RectTransform handTip;
  
    [Space]
    public Armature oven;
    public Transform pizzaTool;
    public Transform bottomBg;
    public Transform  pizzaToolPizza;
    // Use this for initialization
    void Awake()
    {
    }
    protected override IEnumerator Start()
    {
        // Set before base.Start's enumerator is returned, which Unity then runs as the Start
        // coroutine.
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

    public void OnPizzaHoverPizzaTool(CollisionTriggerTool tool)
    {

        // Stops the looping hint from OnShow so it cannot keep moving while hidden.
        handTip.DOKill();
        handTip.gameObject.SetActive(false);

        // Both flags are cleared so the pizza cannot be grabbed again during the jump.
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform currentTarget = tool.currentCollider.transform;

        AudioManager.Instance.PlaySoundEffect("Vo/49");
        // The scale and the jump both last 0.5s, so the pizza lands at half size.
        tool.transform.DOScale(Vector3.one * 0.5f, 0.5f);
        tool.transform.DOJump(currentTarget.position, 1.5f, 1, 0.5f).OnComplete(() =>
        {
            var display = tool.GetComponent<DisplaySpriteFrames>();
            tool.transform.DOScale(Vector3.one, 0.3f).OnComplete(() =>
            {
                tool.enabled = true;
                tool.SetDragEnable(true);
                // Needs at least two sprites in the list and children named Pizza and PizzaTop on
                // the target. Find returning null here would throw.
                currentTarget.Find("Pizza").GetComponent<SpriteRenderer>().sprite = display.displaySpriteList[0];
                currentTarget.Find("PizzaTop").GetComponent<SpriteRenderer>().sprite = display.displaySpriteList[1];
                // display was read above, so the sprites are copied before the tool is destroyed.
                Destroy(tool.gameObject);
                Destroy(bottomBg.gameObject);

                // Slides the tool 2.2 units down relative to where it is. Only then does it become
                // draggable toward the oven.
                pizzaTool.DOMoveY(-2.2f, 0.7f).SetRelative().OnComplete(() =>
                {
                    handTip.gameObject.SetActive(true);
                    handTip.transform.position = pizzaTool.transform.position;
                    // The hint rises 250 anchored units per 1s loop, four times, and hides after
                    // about 4s.
                    handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(0, 250f), 1.0f).SetLoops(4).OnComplete(() =>
                        {
                            handTip.gameObject.SetActive(false);
                        });

                    pizzaTool.GetComponent<CollisionTriggerTool>().enabled = true;
                    pizzaTool.GetComponent<UGUIDrag>().enabled = true;



                });


                oven.gameObject.SetActive(true);
                // -1024 + 256 = -768 local units, relative, so the oven slides in from the right
                // with an overshoot.
                oven.transform.DOLocalMoveX(-1024 + 256, 0.5f).SetRelative().SetEase(Ease.OutBack);
            });

        });


    }

    public void OnPizzaToolHoverOven(CollisionTriggerTool tool)
    {
        handTip.gameObject.SetActive(false);

        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform currentTarget = tool.currentCollider.transform;
        // Reparenting first means the local jump target below is in the oven's space.
        pizzaToolPizza.parent = currentTarget;

        pizzaToolPizza.DOScale(Vector3.one * 0.8f, 0.5f);
        pizzaToolPizza.DOLocalJump(new Vector3(-0.3f,0,0), 1.2f, 1, 0.75f).OnComplete(() =>
        {


            AudioManager.Instance.PlaySoundEffect("Vo/50");
            // Baking starts only after the 0.75s jump has landed.
            StartCoroutine(StartOven());
        });

    }


    /// <summary>
    /// Wait 1s, start the oven animation and the bake sound, then wait 4s. Next, fade the base and
    /// top sprites to full alpha over 5s and wait them out. Finish with the ding and the particle,
    /// then after 1s refresh the game view and close, about 11s in all.
    /// </summary>
    IEnumerator StartOven()
    {

        yield return new WaitForSeconds(1.0f);
        oven.animator.Play("work");
        AudioManager.Instance.PlayMusic("Sounds/LV4/ovenbake");
        yield return new WaitForSeconds(4.0f);

        pizzaToolPizza.Find("PizzaBase").GetComponent<SpriteRenderer>().DOFade(1,5.0f);
        pizzaToolPizza.Find("PizzaTop").GetComponent<SpriteRenderer>().DOFade(1, 5.0f);
        yield return new WaitForSeconds(5.0f);
        AudioManager.Instance.StopMusicByPath("Sounds/LV4/ovenbake");
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/ding");
        MakeFoodPageManager.Instance.quanpingsmallParticle.transform.position = pizzaToolPizza.position;
        MakeFoodPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        yield return new WaitForSeconds(1.0f);

        MakeFoodPageManager.Instance.gameViewController.RefreshPizzaDisplay(this);
        Close();
    }
    public  void OnPizzaToolTouchBegin()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/ovenopen");
        oven.animator.Play("open_door");
    }
    public void OnPizzaToolTouchEnd()
    {
        // The door uses the same sound for opening and closing.
        AudioManager.Instance.PlaySoundEffect("Sounds/LV4/ovenopen");
        oven.animator.Play("close_door");
    }



    /// <summary>
    /// Waits delay seconds, then invokes callBack; a null callBack throws when invoked.
    /// </summary>
    IEnumerator delayCallFunc(float delay, System.Action callBack)
    {

        yield return new WaitForSeconds(delay);
        callBack.Invoke();
    }
    protected override void OnShow()
    {
        base.OnShow();

        handTip.gameObject.SetActive(true);
        // The hint starts at bottomBg's first child and moves by (200, 280) anchored units per
        // loop.
        handTip.transform.position = bottomBg.GetChild(0).position;
        handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(200f, 280f), 1.0f).SetLoops(4).OnComplete(() =>
                  {
                      handTip.gameObject.SetActive(false);
                  });



    }
    protected override void OnClose()
    {
        base.OnClose();
    }

}

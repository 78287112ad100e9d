/*
 * Runs the food-making scene in two phases. First, five tools are completed, one stage each: index
 * 0 cleaning, 1 menu, 2 salad, 3 pizza and 4 cupcake. Each drop opens a popup, and the matching
 * Refresh method moves the popup's result into the scene and calls SetToolDone. Once five tools
 * report Complete, SetToolDone slides the menu away and plays the first finish animation.
 * OnToolHoverTarget then accepts dishes on the plates only at set values of _currentFinishStep,
 * and each accepted drop plays queued armature animations through FinishAnimation until the last
 * drop calls OnGameDone.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class MakeFoodGameViewController : BaseView
{
    [Space]
    public AudioClip bgm;
    public Level4Story story;
    public Bone2D.Armature mainArmature;

    [Space]
    public UIToolCompleteCheck[] tools;
    private int _currentFinishStep = 0;
    public bool debugTest;

    [Space]
    public Transform menu;
    public RenderTexturePainter menuPainter;
    public SpriteRenderer menuPattern;
    public Transform menuContainer;

    [Space]
    public FoamTool soapTool;
    public FoamCleanTool brushTool;

    public RenderTexturePainter dirtyPainter;

    [Space]
    public Transform saladParent;//沙拉Drop位置
    public Transform pizzaParent;//匹萨近drop位置
    public Transform cupcakeParent;//杯子蛋糕镶嵌parent

    [Space]
    public Transform girlPanzi;
    public Transform boyPanzi;

    public SpriteDrag cupcake;

    /// <summary>
    /// FinishAnimation pops one entry per call, paired by position with SoundNames. Both queues
    /// hold nine entries, one for each call from the menu slide-out through the last cupcake drop.
    /// </summary>
    List<int> AnimIndex = new List<int>() { 3, 8, 4, 10, 5, 6, 11, 7, 9 };
    List<string> SoundNames = new List<string>() {
        "Vo/54",
        "Vo/59",
        "Vo/55",
        "Vo/60",
        "Vo/56",
        "Vo/57_1",
        "Vo/57_2",
        "Vo/58",
        "Vo/60" };

    void Start()
    {
        SetupSoapTool();
    }

    public void ShowStory(System.Action callBack)
    {
        // The 0.1 s wait runs as a coroutine on this component, so it fires only while the object
        // is active. With debugTest set, callBack runs at once instead of the story, but the
        // OnStoryEnd handler is attached either way.
        StartCoroutine(DelayCallBack(0.1f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
            this.story.OnStoryEnd += () =>
            {
                callBack();
            };

            if (debugTest)
            {
                callBack();
            }
            else
            {
                this.story.StartStory();
            }
        }));
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    void SetupSoapTool()
    {
        // Cleaning is a hand-off between two tools: finishing the soap hides it, shows the brush
        // and points a hand tip from the brush to the dirty painter, which is hidden after 4 s.
        this.soapTool.onAddComplete.AddListener(() =>
        {
            Debug.Log("On Add Complete!!");
            this.soapTool.StopSounds();
            this.soapTool.enabled = false;
            this.soapTool.SetDragEnable(false);
            this.soapTool.gameObject.SetActive(false);
            this.brushTool.gameObject.SetActive(true);
            MakeFoodPageManager.Instance.uiController.ShowHandTip(this.brushTool.transform.position, this.dirtyPainter.transform.position, 1.5f);
            StartCoroutine(DelayCallBack(4, () =>
            {
                MakeFoodPageManager.Instance.uiController.HideHandTip();
            }));
        });

        this.brushTool.GetComponent<UGUIDrag>().OnDragAction += (arg1, arg2) =>
        {
            // The painter receives the screen position of the brush's trigger point rather than
            // the pointer, so strokes follow that point on the brush.
            this.dirtyPainter.Drawing(Camera.main.WorldToScreenPoint(this.brushTool.drager.triggerPos.position));
        };

        this.brushTool.GetComponent<UGUIDrag>().OnEndDragAction += (arg1, arg2) =>
        {
            this.dirtyPainter.EndDraw();
        };

        // When the brush reports clean, the soap returns and snaps straight to its start position,
        // the dirty layer is cleared, and stage 0 is marked done.
        this.brushTool.onCleanComplete.AddListener(() =>
        {
            Debug.Log("On Clean Complete!!");
            this.brushTool.StopSounds();
            this.brushTool.enabled = false;
            this.brushTool.SetDragEnable(false);
            this.brushTool.gameObject.SetActive(false);
            this.soapTool.gameObject.SetActive(true);
            this.soapTool.GetComponent<UGUIDrag>().backEffect = UGUIDrag.DragBackEffect.Immediately;
            this.soapTool.GetComponent<UGUIDrag>().BackPosition();
            this.dirtyPainter.ClearCanvas();
            SetToolDone(tools[0].gameObject);
            AudioManager.Instance.PlaySoundEffect("Vo/43", 1);
        });
    }

    public void OnSoapHoverTarget(CollisionTriggerTool tool)
    {
    }

    /// <summary>
    /// Two tweens run together. The 0.5 s jump lands above the target and opens the menu popup,
    /// while the 0.7 s shrink restores dragging, returns the tool and lifts the input block, so the
    /// block outlasts the popup's opening.
    /// </summary>
    public void OnMenuHoverTarget(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.transform.DOScale(Vector3.one * 0.5f, 0.7f).OnComplete(() =>
        {
            tool.enabled = true;
            tool.SetDragEnable(true);
            tool.drager.BackPosition();
            BlockLayer.Remove();
        });

        tool.transform.DOJump(tool.currentCollider.transform.position + new Vector3(0, 0.5f, 0), 1.5f, 1, 0.5f).OnComplete(() =>
        {
            MakeFoodPageManager.Instance.uiController.ShowMakeMenuPopup(tool.currentCollider.transform);
        });
    }

    public void RefreshMenuDisplay(MakeMenuPopupController controller)
    {
        // Initialised on first use so the painter's material exists before its texture is
        // replaced.
        if (!menuPainter.isInited)
        {
            menuPainter.Init();
        }

        menuPainter.canvasMat.mainTexture = controller.menuPaint.canvasMat.mainTexture;
        menuPattern.sprite = controller.pattern.sprite;

        // Children are collected first because DestroyImmediate detaches each one at once, which
        // would shift GetChild indices inside a single loop.
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < menuContainer.childCount; i++)
        {
            children.Add(menuContainer.GetChild(i).gameObject);
        }

        for (int i = 0; i < children.Count; i++)
        {
            DestroyImmediate(children[i]);
        }

        // The popup's menuContainer must have a child named Stickers. Its sticker renderers,
        // inactive ones included, are edited in place before cloning, so the copy has Default
        // sorting and no collider or SpriteDrag.
        Transform stickers = controller.menuContainer.Find("Stickers");
        SpriteRenderer[] srs = stickers.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var item in srs)
        {
            item.sortingLayerName = "Default";
            item.sortingOrder = 0;
            DestroyImmediate(item.GetComponent<Collider2D>());
            DestroyImmediate(item.GetComponent<SpriteDrag>());
        }

        // Assigning parent keeps the clone's world transform, so local scale and position are then
        // reset to centre it in menuContainer at unit scale.
        Transform stickersCopy = Instantiate<Transform>(stickers);
        stickersCopy.parent = menuContainer;
        stickersCopy.localScale = Vector3.one;
        stickersCopy.localPosition = Vector3.zero;

        SetToolDone(tools[1].gameObject);

        MakeFoodPageManager.Instance.quanpingsmallParticle.transform.position = menuContainer.position;
        MakeFoodPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// Unlike the menu, the popup opens and the tool is returned together when the 0.5 s jump
    /// lands.
    /// </summary>
    public void OnSaladHoverTarget(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.transform.DOJump(tool.currentCollider.transform.position, 1.5f, 1, 0.5f).OnComplete(() =>
        {
            MakeFoodPageManager.Instance.uiController.ShowMakeSaladPopup(tool.currentCollider.transform);
            tool.enabled = true;
            tool.SetDragEnable(true);
            tool.drager.BackPosition();
            BlockLayer.Remove();
        });
    }

    public void RefreshSaladDisplay(MakeSaladPopupController controller)
    {
        Transform bowl = controller.bowl;
        // The popup's bowl object itself moves into the scene, halving in scale and jumping to
        // saladParent's origin after 0.2 s. The sparkle, sound and sorting reset wait for the
        // landing, but SetToolDone runs at once.
        bowl.transform.parent = saladParent;
        bowl.DOScale(Vector3.one * 0.5f, 0.7f).SetDelay(0.2f);

        bowl.DOLocalJump(Vector3.zero, 2.5f, 1, 0.7f).SetDelay(0.2f).OnComplete(() =>
        {
            MakeFoodPageManager.Instance.quanpingsmallParticle.transform.position = saladParent.position;
            MakeFoodPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            ResetSortLayerToDefault(bowl);
        });
        SetToolDone(tools[2].gameObject);
    }


    /// <summary>
    /// Same jump-then-popup flow as the salad, opening the pizza popup.
    /// </summary>
    public void OnPizzaHoverTarget(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.transform.DOJump(tool.currentCollider.transform.position, 1.5f, 1, 0.5f).OnComplete(() =>
        {
            MakeFoodPageManager.Instance.uiController.ShowMakePizzaPopup(tool.currentCollider.transform);
            tool.enabled = true;
            tool.SetDragEnable(true);
            tool.drager.BackPosition();
            BlockLayer.Remove();
        });
    }

    /// <summary>
    /// The pizza lands at 0.8 scale after a 0.5 s delay, and its voice line plays together with the
    /// landing effects.
    /// </summary>
    public void RefreshPizzaDisplay(MakePizzaPopupController controller)
    {
        Transform pizza = controller.pizzaToolPizza;
        pizza.transform.parent = pizzaParent;
        pizza.DOScale(Vector3.one * 0.8f, 0.5f).SetDelay(0.5f);

        pizza.DOLocalJump(Vector3.zero, 2.5f, 1, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            MakeFoodPageManager.Instance.quanpingsmallParticle.transform.position = pizzaParent.position;
            MakeFoodPageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            ResetSortLayerToDefault(pizza);
            AudioManager.Instance.PlaySoundEffect("Vo/21", 1);
        });
        SetToolDone(tools[3].gameObject);
    }


    public void OnCupcakeHoverTarget(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.transform.DOJump(tool.currentCollider.transform.position, 1.5f, 1, 0.5f).OnComplete(() =>
        {
            MakeFoodPageManager.Instance.uiController.ShowMakeCupcakePopup(tool.currentCollider.transform);
            tool.enabled = true;
            tool.SetDragEnable(true);
            tool.drager.BackPosition();
            BlockLayer.Remove();
        });
    }

    /// <summary>
    /// Here the sparkle and shine sound play at once at cupcakeParent, before the 0.7 s jump ends;
    /// only the sorting reset and voice line wait for the landing.
    /// </summary>
    public void RefreshCupcakeDisplay(MakeCupcakePopupController controller)
    {
        Transform cupcake = controller.cupcakeDone.transform;
        cupcake.transform.parent = cupcakeParent;
        cupcake.DOScale(Vector3.one * 0.5f, 0.7f).SetDelay(0.2f);

        cupcake.DOLocalJump(Vector3.zero, 2.5f, 1, 0.7f).SetDelay(0.2f).OnComplete(() =>
        {
            ResetSortLayerToDefault(cupcake);
            AudioManager.Instance.PlaySoundEffect("Vo/53", 1);
        });
        SetToolDone(tools[4].gameObject);
        MakeFoodPageManager.Instance.quanpingsmallParticle.transform.position = cupcakeParent.position;
        MakeFoodPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }

    /// <summary>
    /// Only active child sprites are found, since inactive renderers are skipped, and only an
    /// Armature on parent itself is changed.
    /// </summary>
    void ResetSortLayerToDefault(Transform parent)
    {
        SpriteRenderer[] srs = parent.GetComponentsInChildren<SpriteRenderer>();
        foreach (var item in srs)
        {
            item.sortingLayerName = "Default";
        }

        var an = parent.GetComponent<Bone2D.Armature>();
        if (an != null)
        {
            an.sortingLayerName = "Default";
        }

    }

    /// <summary>
    /// Locks the tool's dragging and makes its Image a raycast target. The two delayed actions
    /// below are both set for 2 s and started in this order.
    /// </summary>
    void SetToolDone(GameObject t)
    {
        CollisionTriggerTool tool = t.GetComponent<CollisionTriggerTool>();
        if (tool)
        {
            tool.SetDragEnable(false);
        }
        Image image = t.GetComponent<Image>();
        if (image)
        {
            image.raycastTarget = true;
        }

        StartCoroutine(DelayCallBack(2, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/tool_done");

            // The star is loaded from Resources on every call. It stays where it spawns for 0.5 s,
            // flies for 0.5 s to 0.2 units right of the tool, then is destroyed.
            Transform StarAnim = Resources.Load<Transform>("StarAnimImage");
            Transform StarAnimImage = Instantiate<Transform>(StarAnim);
            StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f, 0, 0), 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                Destroy(StarAnimImage.gameObject);
            });
            MakeFoodPageManager.Instance.quanpingParticle.Play();
        }));

        StartCoroutine(DelayCallBack(2, () =>
        {
            // SendMessage lets the tool's own OnComplete run before Complete flags are counted,
            // and the count must equal exactly 5. When it does, after 3 s more the top bar hides
            // and the menu moves 7.68 units right of its current local x. The first
            // FinishAnimation call then sets the step to 1.
            t.SendMessage("OnComplete");
            int doneCount = 0;
            foreach (var item in tools)
            {
                if (item.Complete)
                {
                    doneCount++;
                }
            }
            Debug.Log("doneCount: " + doneCount);
            if (doneCount == 5)
            {
                StartCoroutine(DelayCallBack(3, () =>
                {
                    MakeFoodPageManager.Instance.uiController.HideFirstBar();


                    menu.DOLocalMoveX(7.68f, 0.5f).SetRelative().SetEase(Ease.InBack).OnComplete(() =>
                    {
                        FinishAnimation();
                    });
                }));

            }
        }));
    }

    /// <summary>
    /// Spawns the MagicParticle resource at its prefab transform with no parent and activates it;
    /// nothing here destroys it.
    /// </summary>
    void ShowMagicParticle()
    {
        Transform pre = Resources.Load<Transform>("MagicParticle");
        Transform g = GameObject.Instantiate<Transform>(pre);
        g.gameObject.SetActive(true);
    }

    public void OnGameDone()
    {
        MakeFoodPageManager.Instance.SetLevelComplete();
    }

    /// <summary>
    /// Dispatches on the dragged object's name and the current step. Any other name or step is
    /// ignored, so a dish dropped early or out of order does nothing.
    /// </summary>
    public void OnToolHoverTarget(GameObject tool, GameObject target)
    {
        string n = tool.name;
        Debug.Log(n);
        if (n == "Salad" && _currentFinishStep == 3)
        {
            // Removing the target from the listener and pausing drag keeps the drop from firing
            // again. The salad is reparented, halved and jumped to (-0.2, 0.1), then two
            // animations take the step from 3 to 5, with girlPanzi's first child destroyed between
            // them.
            SpriteDragHoverListener hl = tool.GetComponent<SpriteDragHoverListener>();
            hl.removeSpecifiedTarget(target);
            tool.GetComponent<SpriteDrag>().PauseDragState();

            tool.transform.parent = target.transform;
            tool.transform.DOScale(tool.transform.localScale * 0.5f, 0.5f);
            tool.transform.DOLocalJump(new Vector3(-0.2f, 0.1f, 0), 1.2f, 1, 0.5f).OnComplete(() =>
            {
                FinishAnimation(() =>
                {
                    Destroy(girlPanzi.GetChild(0).gameObject);
                    FinishAnimation(null);
                });
            });


        }
        else if (n == "Pizza" && _currentFinishStep == 1)
        {
            // The pizza follows the same pattern at step 1 but lands at the target's origin. Its
            // two animations take the step to 3, and boyPanzi's first child is destroyed between
            // them.
            SpriteDragHoverListener hl = tool.GetComponent<SpriteDragHoverListener>();
            hl.removeSpecifiedTarget(target);
            tool.GetComponent<SpriteDrag>().PauseDragState();

            tool.transform.parent = target.transform;
            tool.transform.DOScale(tool.transform.localScale * 0.5f, 0.5f);
            tool.transform.DOLocalJump(Vector3.zero, 1.2f, 1, 0.5f).OnComplete(() =>
            {
                FinishAnimation(() =>
                {
                    Destroy(boyPanzi.GetChild(0).gameObject);
                    FinishAnimation();
                });
            });
        }
        else if (n == "Cupcake" && _currentFinishStep == 5)
        {
            // The first cupcake drop also destroys the target's collider. After two animations
            // (step 7), the cupcake field's current position and scale become its return point,
            // dragging is reset, girlPanzi becomes its target and a hand tip points from boyPanzi
            // to girlPanzi.
            Destroy(target.GetComponent<Collider2D>());

            SpriteDragHoverListener hl = tool.GetComponent<SpriteDragHoverListener>();
            hl.removeSpecifiedTarget(target);
            tool.GetComponent<SpriteDrag>().PauseDragState();

            tool.transform.parent = target.transform;
            tool.transform.DOScale(tool.transform.localScale * 0.5f, 0.5f);
            tool.transform.DOLocalJump(Vector3.zero, 1.2f, 1, 0.5f).OnComplete(() =>
            {
                FinishAnimation(() =>
                {
                    FinishAnimation(() =>
                    {
                        MakeFoodPageManager.Instance.uiController.ShowHandTip(boyPanzi.position, girlPanzi.position, 2);
                        cupcake.cachePosition = cupcake.transform.position;
                        cupcake.cacheScale = cupcake.transform.localScale;
                        cupcake.ResetDragState();
                        cupcake.GetComponent<SpriteDragHoverListener>().addSpecifiedTarget(girlPanzi.GetComponent<Collider2D>());
                    });
                });
            });
        }
        else if (n == "Cupcake" && _currentFinishStep == 7)
        {
            // The second cupcake drop keeps its scale and lands at (0.4, 0) on the target. It
            // plays the last two animations (step 9) with a laugh between them, then ends the
            // level.
            SpriteDragHoverListener hl = tool.GetComponent<SpriteDragHoverListener>();
            hl.removeSpecifiedTarget(target);
            tool.GetComponent<SpriteDrag>().PauseDragState();

            tool.transform.parent = target.transform;
            MakeFoodPageManager.Instance.uiController.HideHandTip();

            tool.transform.DOLocalJump(new Vector3(0.4f, 0, 0), 1.2f, 1, 0.5f).OnComplete(() =>
            {
                FinishAnimation(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/laugh_shy");
                    FinishAnimation(() =>
                        {
                            OnGameDone();
                        });
                });
            });
        }
    }

    /// <summary>
    /// callBack is handed to the armature and runs when its animation completes. With both queues
    /// empty the call does nothing and callBack never runs.
    /// </summary>
    void FinishAnimation(System.Action callBack = null)
    {
        if (AnimIndex.Count > 0)
        {
            mainArmature.PlayAnimationByIndex(AnimIndex[0], () =>
            {
                if (callBack != null)
                    callBack();
            });
            // Count is read before removal, so 2.5 goes with the fifth call, when five entries
            // remain; that is the salad's second animation with Vo/56. Every other call passes
            // 0.5.
            if (AnimIndex.Count == 5)
                AudioManager.Instance.PlaySoundEffect(SoundNames[0], 1, 2.5f);
            else
                AudioManager.Instance.PlaySoundEffect(SoundNames[0], 1, 0.5f);
            AnimIndex.RemoveAt(0);
            SoundNames.RemoveAt(0);
            // _currentFinishStep counts played finish animations. OnToolHoverTarget accepts a
            // dish only at a matching count: pizza at 1, salad at 3, cupcake at 5 and then 7. Each
            // accepted drop plays two animations, which moves the count on to the next gate.
            _currentFinishStep++;
            // In the code shown, the plate colliders are switched on only here, on the first call,
            // so dish drops can be accepted from then on.
            if (_currentFinishStep == 1)
            {
                Debug.Log("===FinishAnimation===");
                pizzaParent.GetComponent<Collider2D>().enabled = true;
                cupcakeParent.GetComponent<Collider2D>().enabled = true;
                saladParent.GetComponent<Collider2D>().enabled = true;
            }
        }
    }

    /// <summary>
    /// WaitForSeconds waits in scaled time, and a null callBack is skipped.
    /// </summary>
    IEnumerator DelayCallBack(float delay, System.Action callBack)
    {
        yield return new WaitForSeconds(delay);
        if (callBack != null)
        {
            callBack();
        }
    }
}

/*
 * Runs the level's play scene. It plays the intro story, zooms a container in and out around the
 * character, and takes each drag tool through a timed run of moves, armature animations, sounds
 * and particles when the tool reaches its target. Tool handlers disable the tool and show a block
 * layer, then chain DOTween tweens with the DelayCallBack and PlayAnimation coroutines. At the end
 * they give the tool back, zoom out and remove the layer. A finished tool goes through
 * SetToolDone, which moves _currentToolIndex on to unlock the next entry of tools; once five tools
 * report Complete, it calls MakeupPageManager to end the level.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Bone2D;
using UnityEngine.UI;
using System;

public class MakeupGameViewController : BaseView
{
    [Space]
    public AudioClip bgm;

    public Animator miaAnimator;
    public Animator miaBigHeadAnimator;
    public Transform doneMiaAnim;
    [Space]
    public ParticleSystem miaAppearParticle;
    [Space]
    public Transform container;
    [Space]
    [Header("工具")]
    public Transform toolMagicBottleClick;
    public Transform toolMagicBottleDrag;
    public CollisionTriggerTool toolTweezer;
    /// <summary>
    /// Tools in play order: _currentToolIndex indexes this array to enable the next tool, and index
    /// 3 is expected to carry an OintmentDisplay.
    /// </summary>
    public UIToolCompleteCheck[] tools;
    /// <summary>
    /// Starts at 0 and goes up by one in each SetToolDone, so it points at the tool to unlock next.
    /// </summary>
    private int _currentToolIndex = 0;

    public Level1Story story;
    public bool debugTest = false;

    [Space]
    public TweezerPlate plate;

    public void ShowStory(Action callBack)
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        // The callback is hooked to the story's end event before the story starts; with debugTest
        // set, the story is skipped and the callback runs at once instead.
        story.OnStoryEnd += () =>
        {
            callBack.Invoke();
        };

        if (debugTest)
        {
            callBack.Invoke();
        }
        else
        {
            story.StartStory();
        }
    }


    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }


    // 换瓶盖 ui动画调用 选择哪个瓶子
    public void ChangeOintment(GameObject go)
    {
        // The chosen object's GetIndexInParent value selects which display slot the ointment tool
        // shows, and the tool then switches from click mode to touch.
        tools[3].GetComponent<OintmentDisplay>().displaySlot.displayIndex = go.GetIndexInParent();
        tools[3].clickTool = false;
        tools[3].SetTouchEnable(true);
    }

    public void ShowOintmentToolDrag()
    {
        // Points the hand tip from the ointment tool to 5 units above the character's position.
        MakeupPageManager.Instance.uiController.ShowHandTip(tools[3].transform.position, miaAnimator.GetComponent<MermaidMia>().transform.position + new Vector3(0, 5f, 0), 1.5f);
    }

    // 药水滴瓶子 ui动画调用
    public void ShowMagicBottleToolDrag(float delay)
    {
        // Removing the BaseTool component stops the click bottle from reacting while it shrinks to
        // zero and is hidden.
        Destroy(toolMagicBottleClick.GetComponent<BaseTool>());
        toolMagicBottleClick.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            toolMagicBottleClick.gameObject.SetActive(false);
        });

        // The drag bottle starts at zero scale, so after the delay it can grow in with OutBack;
        // the hand tip only appears once that growth is done.
        toolMagicBottleDrag.transform.localScale = Vector3.zero;

        StartCoroutine(DelayCallBack(delay, () =>
        {
            toolMagicBottleDrag.gameObject.SetActive(true);
            toolMagicBottleDrag.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                MakeupPageManager.Instance.uiController.ShowHandTip(toolMagicBottleDrag.transform.position, miaAnimator.GetComponent<MermaidMia>().touchBody.transform.position + new Vector3(0.5f, 0.5f, 0f), 1.5f);
            });

            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }));
    }


    //放大身体
    public void ZoomInBodyScales()
    {
        // Body zoom: scale 1.5 with the container moved to (-0.31, 2.64), both over 0.4 s so they
        // end together.
        container.DOScale(1.5f, 0.4f).SetEase(Ease.OutCubic);
        container.DOLocalMove(new Vector3(-0.31f, 2.64f, 0), 0.4f).SetEase(Ease.OutCubic);
    }


    //放大头
    public void ZoomInHead(Action callBack = null)
    {
        // Head zoom uses a larger scale, 1.8, and moves the container down to (-0.5, -2.6); the
        // optional callback runs when the move ends.
        container.DOScale(1.8f, 0.4f).SetEase(Ease.OutCubic);
        container.DOLocalMove(new Vector3(-0.5f, -2.6f, 0f), 0.4f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack.Invoke();
            }
        });
    }


    //回归状态
    public void ZoomOut(Action callBack = null)
    {
        // Restores the default animation along with scale 1 and position zero, undoing either
        // zoom.
        miaAnimator.Play("2default");
        container.DOScale(1f, 0.4f).SetEase(Ease.OutCubic);
        container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            if (callBack != null)
            {
                callBack.Invoke();
            }
        });
    }

    // 施药完成
    private void ShowMagicParticle()
    {
        var magicParticlePrefab = Resources.Load<Transform>("MagicParticle");
        var magicParticle = Instantiate<Transform>(magicParticlePrefab);
        magicParticle.gameObject.SetActive(true);
    }


    // tool 工具 开始触发
    public void OnToolTouchBegin(CollisionTriggerTool tool)
    {
        // Tools are told apart by their GameObject name; names other than these three do nothing.
        if (tool.name == "TweezerTool")
        {
            ZoomInBodyScales();
        }
        else if (tool.name == "OintmentTool" || tool.name == "LaserTool")
        {
            ZoomInHead();

            if (tool.name == "OintmentTool")
            {
                // Armature animation 1 is the ointment's in-use pose; OnToolTouchEnd puts it back
                // to 0.
                tool.transform.GetChild(0).GetComponent<Armature>().animIndex = 1;
            }
        }

    }

    public void OnToolTouchEnd(CollisionTriggerTool tool)
    {
        if (tool.name == "TweezerTool")
        {
            // Zoom-out only runs while the tool is still enabled; the hover handlers disable the
            // tool before their run, so releasing it mid-run does not undo their zoom, and they
            // call ZoomOut themselves.
            if (tool.enabled)
                ZoomOut();
        }
        else if (tool.name == "OintmentTool" || tool.name == "LaserTool")
        {
            if (tool.enabled)
            {
                ZoomOut();
                if (tool.name == "OintmentTool")
                {
                    tool.transform.GetChild(0).GetComponent<Armature>().animIndex = 0;
                }
            }
        }
    }

    // 施药水工具 触发到身体
    public void OnHoverBody(CollisionTriggerTool tool)
    {
        // The tool is disabled and made undraggable first, so no other touch can start while this
        // run plays.
        tool.enabled = false;
        tool.SetDragEnable(false);

        BlockLayer.Show("BlockLayer2");

        // Target is the collider's position at the tool's own depth, shifted 2 units left; a
        // collider at (4, 2, 5) with the tool at z 0 gives (2, 2, 0).
        var target = tool.currentCollider.transform.position;
        target.z = tool.transform.position.z;
        target += new Vector3(-2, 0, 0);
        tool.transform.DOMove(target, 0.5f).OnComplete(() =>
        {
            var arm = tool.transform.GetChild(0).GetComponent<Bone2D.Armature>();
            arm.animIndex = 1;
            AudioManager.Instance.PlaySoundEffect("Sounds/LV1/open_bottle");

            // Timeline from the end of the move: the pour starts at 2 s, the shake animation at
            // 2.5 s, and at 4 s the dragged bottle is destroyed and the click bottle shown again.
            StartCoroutine(DelayCallBack(2, () =>
            {
                StartCoroutine(DelayCallBack(0.5f, () =>
                {
                    miaAnimator.Play("4Shake");
                }));

                tool.GetComponent<MagicBottleTool>().PourTo(tool.currentCollider.transform.position - new Vector3(0, 3, 0));
            }));

            StartCoroutine(DelayCallBack(4, () =>
            {
                Destroy(tool.gameObject);

                toolMagicBottleClick.transform.localScale = Vector3.one * 0.5f;
                toolMagicBottleClick.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                toolMagicBottleClick.gameObject.SetActive(true);
                toolMagicBottleDrag.gameObject.SetActive(false);

                // Turns off the first persistent listener of the click bottle's touch-down event,
                // so touching the returned bottle no longer fires it.
                toolMagicBottleClick.GetComponent<UITouchScale>().onTouchDown.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);

                // 药水 显示遮罩 后替换
                miaAnimator.GetComponent<MermaidMia>().ShowTouchMia();
                // Finishing the tool waits for the body change event instead of a fixed delay, so
                // the block layer stays up until that change is done.
                miaAnimator.GetComponent<MermaidMia>().touchBody.OnMermaidNormalBodyChangeDone += () =>
                {
                    BlockLayer.Remove(0);
                    // 设置药水瓶done
                    SetToolDone(toolMagicBottleClick.gameObject);

                    // 显示魔法影雾
                    ShowMagicParticle();

                    miaAnimator.Play("5happy");
                    AudioManager.Instance.PlaySoundEffect("Vo/10");
                    AudioManager.Instance.PlaySoundEffect("Sounds/LV1/changetail");
                };
            }));
        });
    }

    // 放鳞片
    public void OnHoverScales(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        // A relative move by (collider minus trigger point) puts the drag trigger point on the
        // collider: with the collider at (3, 1) and the trigger point at (1, 0), the tool moves by
        // (2, 1).
        var target = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        target.z = 0;

        tool.transform.DOMove(target, 0.3f).SetRelative(true).OnComplete(() =>
        {
            // The sprite is read before RemoveCurrentCollider runs, so TweezerLogic can still be
            // given the picked scale's sprite.
            var render = tool.currentCollider.GetComponent<SpriteRenderer>();
            var arm = tool.transform.GetChild(0).GetComponent<Bone2D.Armature>();
            StartCoroutine(PlayAnimation(arm, 1, () =>
            {
                AudioManager.Instance.PlaySoundEffect("UI/tweezer");

                tool.RemoveCurrentCollider(() =>
                    {

                    }
                , true);

                // Checked right after RemoveCurrentCollider; the voice line plays when fewer than
                // two targets are counted.
                if (tool.targetColliderCount < 2)
                {
                    AudioManager.Instance.PlaySoundEffect("Vo/11");
                }
                TweezerLogic tweezerLogic = arm.GetComponent<TweezerLogic>();
                tweezerLogic.AddItem(render.sprite);

                plate.Show(() =>
                {
                    plate.AddToPlateAndHide(tool.GetComponent<RectTransform>(), () =>
                    {
                        BlockLayer.Remove(0);

                        tool.drager.backDuring = 0.0f;
                        // Unsubscribing before subscribing keeps exactly one handler on the drag's
                        // tween-over event, however many scales are picked.
                        tool.drager.OnTweenOverAction -= OnTweezerTweenOverAction;
                        tool.drager.OnTweenOverAction += OnTweezerTweenOverAction;
                        // BackPosition runs with backDuring at 0, and the value goes back to 0.5
                        // for later returns.
                        tool.drager.BackPosition();

                        tool.drager.backDuring = 0.5f;

                        tool.enabled = true;

                        tweezerLogic.ClearItem();
                        StartCoroutine(PlayAnimation(arm, 0));

                        ZoomOut();
                    });
                });
            }));
            // Shown when the move ends, while the pick animation is still playing; the plate
            // callback removes it after the tool is back.
            BlockLayer.Show("BlockLayer2");
        });
    }

    /// <summary>
    /// Runs when the tweezer's return tween ends: drag comes back on unless no targets are left, in
    /// which case the tool is marked done and stays locked.
    /// </summary>
    void OnTweezerTweenOverAction(UGUIDrag drager)
    {
        var tool = drager.GetComponent<CollisionTriggerTool>();
        tool.enabled = true;
        tool.SetDragEnable(true);

        if (tool.targetColliderCount == 0)
        {
            SetToolDone(tool.gameObject);
            tool.enabled = false;
            tool.SetDragEnable(false);
        }
    }

    /// <summary>
    /// Sets the armature's animation index, waits for the end of the frame so the change can reach
    /// the animator, then waits the length of the clip now playing on layer 0 before the optional
    /// callback.
    /// </summary>
    IEnumerator PlayAnimation(Armature armature, int index, Action callBack = null)
    {
        armature.animIndex = index;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(armature.animator.GetCurrentAnimatorClipInfo(0)[0].clip.length);
        if (callBack != null)
        {
            callBack.Invoke();
        }
    }

    // 放到脸上
    public void OnHoverFaceScale(CollisionTriggerTool tool)
    {
        var target = tool.currentCollider.GetComponent<MermaidScaleTarget>();

        tool.SetDragEnable(false);
        tool.enabled = false;

        // Same trigger-point alignment as the scales, plus an offset of 0.3 right and 0.1 up.
        var tarPos = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        tarPos.z = 0;
        tarPos.x += 0.3f;
        tarPos.y += 0.1f;
        tool.transform.DOMove(tarPos, 0.3f).SetRelative(true).OnComplete(() =>
        {
            // 顶光粒子撒鳞片
            AudioManager.Instance.PlayMusic("Sounds/LV1/spray", 1f, true, false);

            miaAnimator.Play("3pain");
            tool.hoverParticle.gameObject.SetActive(true);
            tool.hoverParticle.Play();

            target.ShowScar(3);

            var arm = tool.transform.GetChild(0).GetComponent<Armature>();

            StartCoroutine(PlayAnimation(arm, 1));

            // After 3 s the looping spray is stopped by its path, the particle and armature are
            // reset, and the tool is returned and re-enabled.
            StartCoroutine(DelayCallBack(3, () =>
            {
                AudioManager.Instance.StopMusicByPath("Sounds/LV1/spray");
                tool.hoverParticle.Stop();

                StartCoroutine(PlayAnimation(arm, 0));

                tool.RemoveCurrentCollider(() =>
                {
                    SetToolDone(tool.gameObject);
                }, true);

                // The voice line plays when one target is counted right after the removal.
                if (tool.targetColliderCount == 1)
                {
                    AudioManager.Instance.RandomPlaySoundEffect("Vo/12", 0.5f);
                }

                tool.enabled = true;
                tool.SetDragEnable(true);

                tool.drager.BackPosition();
                //回归
                ZoomOut();

                BlockLayer.Remove(0);

            }));

            BlockLayer.Show("BlockLayer2");
        });
    }


    // 放eyeCoversScar到脸上
    public void OnHoverScar(CollisionTriggerTool tool)
    {
        var targetRender = tool.currentCollider.GetComponent<SpriteRenderer>();

        tool.SetDragEnable(false);
        tool.enabled = false;

        var tarPos = tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position;
        tarPos.z = 0;
        tarPos.x += 0.1f;
        tool.transform.DOMove(tarPos, 0.3f).SetRelative(true).OnComplete(() =>
        {
            var arm = tool.transform.GetChild(0).GetComponent<Armature>();

            // Animation 2 is the armature's scar pose; it goes back to 0 at the 3 s mark.
            StartCoroutine(PlayAnimation(arm, 2));

            StartCoroutine(DelayCallBack(1f, () =>
            {

                // The fade starts at 1 s and lasts 2 s, so the scar is gone just as the 3 s
                // callback resets the tool.
                targetRender.DOFade(0, 2f);

                AudioManager.Instance.PlaySoundEffect("Sounds/LV1/magic");
            }));


            StartCoroutine(DelayCallBack(3, () =>
            {
                StartCoroutine(PlayAnimation(arm, 0));

                tool.RemoveCurrentCollider(() =>
                {
                    SetToolDone(tool.gameObject);
                    AudioManager.Instance.PlaySoundEffect("Vo/13");
                }, true);

                tool.enabled = true;

                // Drag comes back only while targets remain; when the count is 0 the tool stays
                // locked after it returns.
                if (tool.targetColliderCount != 0)
                {
                    tool.SetDragEnable(true);
                }
                else
                {
                    tool.SetDragEnable(false);
                }

                tool.drager.backDuring = 0.0f;
                tool.drager.BackPosition();
                tool.drager.backDuring = 0.5f;

                //回归
                ZoomOut();

                BlockLayer.Remove(0);

            }));

            BlockLayer.Show("BlockLayer2");
        });
    }


    //衣服盖到鱼身上
    public void OnClothHoverBody(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.enabled = false;

        var target = tool.currentCollider.transform.position;

        // Spin, shrink and jump all last 0.7 s, so the cloth vanishes into the target as the jump
        // lands.
        tool.transform.DORotate(new Vector3(0, 0, 360f), 0.7f).SetRelative();
        tool.transform.DOScale(Vector3.zero, 0.7f);
        tool.transform.DOJump(target, 1, 1, 0.7f).OnComplete(() =>
        {
            tool.drager.backDuring = 0.0f;
            tool.drager.BackPosition();
            tool.drager.backDuring = 0.5f;

            // The working character is swapped for the finished pose object.
            miaAnimator.gameObject.SetActive(false);
            doneMiaAnim.gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("Vo/15", 1f, 1f);

            BlockLayer.Remove(0);

            SetToolDone(tool.gameObject);
        });

        BlockLayer.Show("BlockLayer2");
    }


    /// <summary>
    /// Marks one tool finished. It locks drag after the next return tween, celebrates with sound,
    /// star image and particles, and after 1.8 s either ends the game or enables the next tool.
    /// </summary>
    private void SetToolDone(GameObject t)
    {
        var triggerTool = t.GetComponent<CollisionTriggerTool>();
        if (triggerTool)
        {
            triggerTool.drager.OnTweenOverAction += (obj) =>
            {
                triggerTool.SetDragEnable(false);
            };
        }

        var image = t.GetComponent<Image>();
        if (image)
        {
            // Keeps the finished tool's Image as a raycast target.
            image.raycastTarget = true;
        }


        StartCoroutine(DelayCallBack(1.5f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/tool_done");
            var starAnimImagePrefab = Resources.Load<Transform>("StarAnimImage");
            var StarAnimImage = Instantiate<Transform>(starAnimImagePrefab);
            // The star waits 0.5 s, then travels over 0.5 s to just right of the tool and is
            // destroyed on arrival.
            StarAnimImage.DOMove(t.transform.position + new Vector3(0.2f, 0, 0), 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                Destroy(StarAnimImage.gameObject);
            });
        }));

        MakeupPageManager.Instance.quanpingParticle.Play();

        StartCoroutine(DelayCallBack(1.8f, () =>
        {
            // SendMessage calls OnComplete on every script of the tool's GameObject.
            t.SendMessage("OnComplete");

            _currentToolIndex++;

            // Counts every tool whose Complete flag is set, rather than trusting _currentToolIndex
            // alone.
            int count = 0;
            foreach (var tool in tools)
            {
                if (tool.Complete)
                {
                    count++;
                }
            }

            if (count == 5)
            {
                OnGameDone();
            }
            else
            {
                tools[_currentToolIndex].SetTouchEnable(true);
            }
        }));
    }

    public void OnGameDone()
    {
        MakeupPageManager.Instance.SetLevelComplete();
    }


    /// <summary>
    /// Waits the given seconds of scaled time, then runs the callback if it is not null.
    /// </summary>
    IEnumerator DelayCallBack(float delay, Action callBack)
    {
        yield return new WaitForSeconds(delay);
        if (callBack != null)
        {
            callBack.Invoke();
        }
    }

}

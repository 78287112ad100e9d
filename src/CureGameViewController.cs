/*
 * Runs the interactive scene of a treatment level: it plays an intro story, slides the character
 * in, and reacts to draggable tools dropped on body targets. Hover handlers fade slot colors, or
 * block input while tweens play and open popups through CurePageManager.Instance.uiController.
 * Separate entry points (RefreshBandageDisplay, ChangeIceBag, ChangePatch, StartIceBagAnimation,
 * StartNeedleAnimation) finish those steps. Each finished tool goes through SetToolDone, which
 * after one second counts completed entries of tools and ends the level when exactly five are
 * done. Between ShowMia and completion, Update plays a pain sound every ten seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Bone2D;
using UnityEngine.UI;

public class CureGameViewController : BaseView {

	[Space]
	public AudioClip bgm;
	public Level5Story story;
	public Armature mainArmature;

	[Space]
	public GameObject xrayDisplay;


	[Space]
	public Transform container;
	[Space]
	public UIToolCompleteCheck[] tools;

	public bool debugTest;
    public ParticleSystem levelDone;

	#region xray variables

	public UGUIDrag xRayTool;

	#endregion

	#region band aid variables

	public UGUIDrag needleTool;

	#endregion

	[Space]
	public RenderTexturePainter bandagePainter;
	public Transform bandage;
	public Transform bandageContainer;
	public SpriteRenderer bandagePattern;

	public SpriteRenderer iceBagFly;

	/// <summary>
	/// Seconds since the last pain sound; Update resets it after it reaches 10.
	/// </summary>
	float _painfulTick;

	bool _isGameDone;
	bool _isGameStart;

	/// <summary>
	/// Hooks the x-ray and needle drag events and hides the x-ray display until ShowMia's slide-in
	/// ends.
	/// </summary>
	void Start() {
		SetupXRayTool();
		SetupNeedleTool();

		xrayDisplay.SetActive (false);
	}

	public void ShowStory(System.Action callBack) {

		// The 0.1 s delay runs on a coroutine, so this object must be active when ShowStory is
		// called.
		StartCoroutine (DelayCallBack (0.1f, () => {

            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);

            // Each call adds another handler, so after two calls one story end invokes both
            // callbacks.
            story.OnStoryEnd += () =>
            {
                callBack.Invoke();
            };
            // With debugTest the story never starts and callBack runs at once.
            if (debugTest)
            {
                callBack.Invoke();
            }
            else
            {
                story.StartStory();
            }
            
          

        }));
	}

	public void ShowMia() {

		// Setting this starts the pain-sound timer in Update.
		_isGameStart = true;

		mainArmature.gameObject.SetActive(true);

		// SetRelative makes -7.68 an offset from the current local x; the x-ray display appears
		// only after the 0.7 s OutBack slide ends.
		mainArmature.transform.DOLocalMoveX (-7.68f, 0.7f).SetRelative().SetEase (Ease.OutBack).OnComplete(()=>{

			xrayDisplay.SetActive (true);

		});
	}

	protected override void PreLoadComplete () {
		base.PreLoadComplete ();
	}

	#region xray

	/// <summary>
	/// Called repeatedly while the tool hovers a slot, fading it by 0.01 alpha per call. From alpha
	/// 1, about 90 calls reach the 0.1 cutoff, where the slot snaps to transparent and its collider
	/// is removed.
	/// </summary>
	public void OnPaperHoverTarget(CollisionTriggerTool tool) {

		Slot slot = tool.currentCollider.GetComponent<Slot> ();

		Color col = slot.color;

        col.a -= 0.01f;

        if (col.a <= 0.1f)

        {
            col.a = 0;

			// Once removal finishes, the tool is sent home and marked done only when that return
			// tween ends.
			tool.RemoveCurrentCollider (delegate {

                tool.StopSounds();
				tool.drager.BackPosition();

				tool.drager.OnTweenOverAction += (UGUIDrag obj) => {
                    
					SetToolDone (tool.gameObject);
                  
				};
            }, true );

            CurePageManager.Instance.quanpingsmallParticle.transform.position = slot.transform.GetChild(0).position;
            CurePageManager.Instance.quanpingsmallParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);



        }
        // Progress mirrors the fade: alpha 0.4 gives 0.6, and a cleared slot gives 1.
        float progress = 1 - (col.a / 1f);
        Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", tool.name, progress);

        // The color is written back last, so a cleared slot ends at alpha 0, not at the cutoff
        // value.
        slot.color = col;
	}

	/// <summary>
	/// Child 0 is shown only while the tool is dragged and hidden once it has tweened back.
	/// </summary>
	public void SetupXRayTool() {

		xRayTool.OnBeginDragAction += delegate(UGUIDrag arg1, UnityEngine.EventSystems.PointerEventData arg2) {

			xRayTool.transform.GetChild (0).gameObject.SetActive (true);
		};

		xRayTool.OnTweenOverAction += delegate(UGUIDrag obj) {

			xRayTool.transform.GetChild (0).gameObject.SetActive (false);

		};
	}

	/// <summary>
	/// Input stays blocked and the tool frozen for the whole scan; re-enabling and
	/// BlockLayer.Remove happen only in the innermost completion.
	/// </summary>
	public void OnXRayHoverTarget(CollisionTriggerTool tool) {
		BlockLayer.Show ("BlockLayer2");

		tool.enabled = false;
		tool.SetDragEnable (false);

		Transform currentTarget = tool.currentCollider.transform;

		Transform display = tool.transform.GetChild (0).GetChild (0);


		display.gameObject.SetActive (true);

        AudioManager.Instance.PlaySoundEffect("Sounds/LV5/detected", 1, 0);

        tool.transform.DOMove (currentTarget.GetChild(0).position + new Vector3 (-0.1f, 0.5f, 0), 0.5f).OnComplete(delegate {

            AudioManager.Instance.PlaySoundEffect("Vo/66", 1, 0);

            // Ten yoyo loops of 0.15 s give five grow-and-shrink pulses, about 1.5 s, before the
            // bandage popup opens for this target.
            tool.transform.DOScale(tool.transform.localScale * 1.1f,0.15f).SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine).OnComplete(delegate {

				CurePageManager.Instance.uiController.ShowBandagePopup(currentTarget);

				tool.enabled = true;

				tool.SetDragEnable (true);
				tool.drager.BackPosition();

				BlockLayer.Remove ();
			});
		});
	}

	/// <summary>
	/// Copies the finished bandage from the popup onto the body: painted texture, pattern sprite
	/// and a clone of the sticker set.
	/// </summary>
	public void RefreshBandageDisplay(BandagePopupController controller) {

		bandage.gameObject.SetActive (true);

		// Initialised lazily so canvasMat exists before its texture is assigned.
		if (!bandagePainter.isInited) {
			bandagePainter.Init ();
		}

		bandagePainter.canvasMat.mainTexture = controller.bandagePaint.canvasMat.mainTexture;
		bandagePattern.sprite = controller.pattern.sprite;

		// Children are gathered first because DestroyImmediate removes them at once and would
		// shift indices in a direct loop.
		List<GameObject> t = new List<GameObject> ();
		for (int i = 0; i < bandageContainer.childCount; i++) {
			t.Add (bandageContainer.GetChild (i).gameObject);
		}

		for (int i = 0; i < t.Count; i++) {
			DestroyImmediate (t [i]);
		}

		Transform donors = controller.stickerContainer;

		// The popup's own stickers, inactive ones included, are changed before cloning, so the
		// clone inherits default sorting and lacks Collider2D and SpriteDrag.
		foreach (SpriteRenderer sp in donors.GetComponentsInChildren<SpriteRenderer>(true)) {

			sp.sortingLayerName = "Default";
			sp.sortingOrder = 0;
			DestroyImmediate (sp.GetComponent<Collider2D> ());
			DestroyImmediate (sp.GetComponent<SpriteDrag> ());
		}

		// After parenting, scale and local position are reset and the clone is tilted 10.71
		// degrees about z.
		Transform donor = Instantiate (donors);
		donor.parent = bandageContainer;
		donor.localScale = Vector3.one;
		donor.localPosition = Vector3.zero;
		donor.eulerAngles = new Vector3 (0, 0, 10.71f);

		SetToolDone (tools [1].gameObject);
		CurePageManager.Instance.quanpingsmallParticle.transform.position = bandageContainer.position;
		CurePageManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
	}

	#endregion

	#region bag icon 

	/// <summary>
	/// The tool makes one 0.5-unit hop onto the target in 0.5 s, then the second bar opens with the
	/// first second icon; the tool is left disabled here.
	/// </summary>
	public void OnIceBagHoverTarget(CollisionTriggerTool tool) {
		BlockLayer.Show ("BlockLayer2");

        

		tool.enabled = false;
		tool.SetDragEnable (false);

		Transform currentTarget = tool.currentCollider.transform;

		tool.transform.DOJump (currentTarget.GetChild(0).position + new Vector3 (0, 0.2f, 0), 0.5f, 1, 0.5f).OnComplete(delegate {

			CurePageManager.Instance.uiController.ShowSecondBar(CurePageManager.Instance.uiController.SecondIcons[0]);

            BlockLayer.Remove(0.1f);
        });
	}

	/// <summary>
	/// DOKill stops a flight in progress so a quick second pick restarts from the new option.
	/// </summary>
	public void ChangeIceBag(GameObject go) {

		iceBagFly.transform.DOKill ();
		iceBagFly.sprite = go.transform.GetChild (1).GetComponent<Image> ().sprite;
		iceBagFly.transform.position = go.transform.position;
		iceBagFly.gameObject.SetActive (true);

		// The tool's own sprite changes only when the flying copy arrives.
		iceBagFly.transform.DOMove (tools [2].transform.position, 0.5f).OnComplete (delegate {
			tools [2].GetComponent<Image> ().sprite = go.transform.GetChild (1).GetComponent<Image> ().sprite;

			iceBagFly.transform.DOKill ();

			iceBagFly.gameObject.SetActive (false);
		});
	}

	public void StartIceBagAnimation() {
        CurePageManager.Instance.PlayRandomSoundImmediately();

		CollisionTriggerTool tool = tools [2].GetComponent<CollisionTriggerTool> ();
		BlockLayer.Show ("BlockLayer2");

        AudioManager.Instance.PlayMusic("Sounds/LV5/towel", 1, true);

		// Eight yoyo loops of 0.5 s rub the tool 0.2 right and back four times, about 4 s, while
		// the towel loop plays.
		tool.transform.DOMoveX (0.2f, 0.5f).SetRelative().SetLoops (8, LoopType.Yoyo).SetEase(Ease.InOutSine).OnComplete (delegate {

            AudioManager.Instance.StopMusicByPath("Sounds/LV5/towel");

            BlockLayer.Remove();

            // The callback is empty because completion is marked directly below rather than after
            // the return tween.
            tool.RemoveCurrentCollider (delegate {

			},true);
			tool.drager.BackPosition();

			SetToolDone (tool.gameObject);


            AudioManager.Instance.PlaySoundEffect("Vo/68", 1, 0.5f);
        });
	}

	#endregion

	#region wet towel

	/// <summary>
	/// Same fade as OnPaperHoverTarget, but the slot clears at alpha 0.2, about 80 calls from 1,
	/// and progress is sent only when a slot clears.
	/// </summary>
	public void OnTowlHoverTarget(CollisionTriggerTool tool) {

		Slot slot = tool.currentCollider.GetComponent<Slot> ();

		Color col = slot.color;

        col.a -= 0.01f;

        if (col.a <= 0.2f) {
            col.a = 0;

			tool.RemoveCurrentCollider (delegate {
                tool.StopSounds();
                tool.drager.BackPosition();
				tool.drager.OnTweenOverAction += (UGUIDrag obj) => {
					SetToolDone (tool.gameObject);
				};

                AudioManager.Instance.PlaySoundEffect("Vo/21", 1, 0.5f);
            }, true );

            // Counts colliders: a total of 4 and target count 3 give (4 - 3) / 4 = 0.25; the float
            // cast avoids integer division.
            float progress = (float)(tool.totalColliderCount - tool.targetColliderCount) / tool.totalColliderCount;
            Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", tool.name, progress);

            CurePageManager.Instance.quanpingsmallParticle.transform.position = slot.transform.GetChild(0).position;
            CurePageManager.Instance.quanpingsmallParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);



        }

        slot.color = col;
	}

	#endregion

	#region band aid 

	/// <summary>
	/// Dragging shows the needle armature, plays its animation 2 and zooms toward the body; the
	/// return tween hides it and zooms out.
	/// </summary>
	public void SetupNeedleTool() {

		needleTool.OnBeginDragAction += delegate(UGUIDrag arg1, UnityEngine.EventSystems.PointerEventData arg2) {

			needleTool.transform.GetChild (0).gameObject.SetActive (true);
			needleTool.transform.GetChild (0).GetComponent<Armature> ().PlayAnimationByIndex (2);

			ZoomInBody ();
		};

		needleTool.OnTweenOverAction += delegate(UGUIDrag obj) {

			needleTool.transform.GetChild (0).gameObject.SetActive (false);

			ZoomOut ();
		};
	}

	public void OnNeedleHoverTarget(CollisionTriggerTool tool) {
		BlockLayer.Show ("BlockLayer2");

		tool.enabled = false;
		tool.SetDragEnable (false);

		// The relative move is the gap from the trigger point to the collider, so the trigger
		// point lands on the collider in 0.2 s, the same time after which the block is lifted.
		tool.transform.DOMove(tool.currentCollider.transform.position - tool.drager.triggerPos.transform.position, 0.2f).SetRelative();

        CurePageManager.Instance.uiController.ShowSecondBar(1);


        BlockLayer.Remove(0.2f);
	}

	/// <summary>
	/// Reads tools[4]'s current collider, so it works only while the needle still holds the target
	/// from OnNeedleHoverTarget; the sprite goes on that target's third child.
	/// </summary>
	public void ChangePatch(GameObject go) {
		CollisionTriggerTool tool = tools [4].GetComponent<CollisionTriggerTool> ();

		tool.currentCollider.transform.GetChild (2).GetComponent<SpriteRenderer> ().sprite = go.transform.GetChild (1).GetComponent<Image> ().sprite;
	}

    public void StartNeedleAnimation()
    {
   

        BlockLayer.Show("BlockLayer2");

        AudioManager.Instance.PlayMusic("Sounds/LV5/needle", 1, true);

        CollisionTriggerTool tool = tools [4].GetComponent<CollisionTriggerTool>();
        // Turning child 0 off and on resets the armature before animation 1 plays.
        tool.transform.GetChild(0).gameObject.SetActive(false);
        tool.transform.GetChild(0).gameObject.SetActive(true);
		tool.transform.GetChild (0).GetComponent<Armature> ().PlayAnimationByIndex (1, delegate {

			Debug.Log("Animation Done");
            AudioManager.Instance.StopMusicByPath("Sounds/LV5/needle");
			// Captured before RemoveCurrentCollider so the Destroy calls and particle placement
			// below still refer to this target.
			Transform t = tool.currentCollider.transform;
			tool.RemoveCurrentCollider (delegate {
				
				SetToolDone (tool.gameObject);
                AudioManager.Instance.PlaySoundEffect("Vo/34", 1, 0);
            },false);

			// Destroy is deferred to the end of the frame, so GetChild(1) still names the original
			// second child.
			Destroy(t.transform.GetChild (0).gameObject);
			Destroy(t.transform.GetChild (1).gameObject);
			tool.enabled = true;
			tool.SetDragEnable (true);
			tool.drager.BackPosition();

            BlockLayer.Remove();


            CurePageManager.Instance.quanpingsmallParticle.transform.position = t.position;
            CurePageManager.Instance.quanpingsmallParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
        },0);
 	}

	/// <summary>
	/// The zoom methods share 0.4 s OutQuart scale and move tweens on container; only the move
	/// tween carries the optional callback.
	/// </summary>
	public void ZoomInBody () {
		container.DOScale (1.8f, 0.4f).SetEase (Ease.OutQuart);
		container.DOLocalMove (new Vector3 (-0.71f, -0.2f, 0), 0.4f).SetEase (Ease.OutQuart);
	}

	public void ZoomInHead (System.Action callBack = null) {
		container.DOScale (1.8f, 0.4f).SetEase (Ease.OutQuart);
		container.DOLocalMove (new Vector3 (-0.5f, -2.6f, 0), 0.4f).SetEase (Ease.OutQuart).OnComplete(delegate {
			if(callBack != null) {
				callBack();
			}
		});
	}

	/// <summary>
	/// Restores scale 1 and the local origin, undoing either zoom.
	/// </summary>
	public void ZoomOut (System.Action callBack = null) {
		container.DOScale (1f, 0.4f).SetEase (Ease.OutQuart);
		container.DOLocalMove (Vector3.zero, 0.4f).SetEase (Ease.OutQuart).OnComplete(delegate {
			if(callBack != null) {
				callBack();
			}
		});
	}

	#endregion


	/// <summary>
	/// Freezes the tool now, then stages completion: star and particles at 0.7 s, the OnComplete
	/// message and completion check at 1 s.
	/// </summary>
	void SetToolDone(GameObject t) {

		CollisionTriggerTool c = t.GetComponent<CollisionTriggerTool> ();
		if (c) {
			c.SetDragEnable (false);
		}

		Image i = t.GetComponent<Image> ();
		if (i) {
			i.raycastTarget = true;
		}

		StartCoroutine (DelayCallBack (0.7f, () => {

            AudioManager.Instance.PlaySoundEffect("UI/tool_done", 1, 0);

			Transform star = Resources.Load<Transform> ("StarAnimImage");

			Transform StarAnimImage = Instantiate (star);
			StarAnimImage.DOMove (t.transform.position + new Vector3(0.2f, 0, 0), 0.5f).SetDelay(0.5f).OnComplete (delegate {
				Destroy (StarAnimImage.gameObject);
			});


            CurePageManager.Instance.quanpingParticle.Play();
        })); 
		

		StartCoroutine (DelayCallBack (1f, () => {
			// SendMessage runs synchronously, so any OnComplete receiver has run before the
			// Complete flags are counted.
			t.SendMessage("OnComplete");



			int doneCount = 0;
			foreach (UIToolCompleteCheck check in tools) {
				if (check.Complete == true) {
					doneCount += 1;
				}
			}
			Debug.Log ("doneCount: " + doneCount);


			// Equality, not at least: the level ends only on a check that sees exactly five done
			// tools.
			if (doneCount == 5) {
				OnGameDone ();
			}
		}));
	}

	/// <summary>
	/// The instance spawned from Resources is never destroyed here.
	/// </summary>
	void ShowMagicParticle() {
		Transform t = Resources.Load<Transform> ("MagicParticle");

		Transform obj = Instantiate (t);

		obj.gameObject.SetActive (true);
	}


	public void OnGameDone() {

		_isGameDone = true;

		CurePageManager.Instance.SetLevelComplete ();
	}


	/// <summary>
	/// The timer runs only between ShowMia and OnGameDone; resetting to 0 drops any overshoot past
	/// 10 s.
	/// </summary>
	public void Update() {

		if (_isGameDone) {
			return;
		}

		if (!_isGameStart) {
			return;
		}

		_painfulTick += Time.deltaTime;
		if (_painfulTick >= 10) {
			_painfulTick = 0;
            AudioManager.Instance.PlaySoundEffect("Sounds/LV5/painful", 1, 0);
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so changing Time.timeScale stretches every delay here.
	/// </summary>
	IEnumerator DelayCallBack(float delay, System.Action callBack) {

		yield return new WaitForSeconds (delay);

		if (callBack != null) {
			callBack ();
		}
	}
}

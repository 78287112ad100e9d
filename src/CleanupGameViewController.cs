/*
 * Runs the cleanup level's play area, where each draggable tool reports hovering over a target
 * through one of the On...HoverTarget handlers. Most handlers wear the target down a step per call
 * (fewer particles, lower alpha, a nudge) until a threshold, then play a sparkle and pass the tool
 * to SetToolDone. SetToolDone turns dragging off and, after timed delays, shows a star, tells the
 * tool it is complete, counts the completed entries in tools and calls OnGameDone at five.
 * Finishing the blower reveals the fragrance tool; placing it opens the icon bar, and
 * ChangeFragrance and OnChangeFragranceDone finish that step. Shared particles and UI are reached
 * through CleanupPageManager.Instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Bone2D;
using System;
using System.Collections.Generic;
using DG.Tweening;
using CT.EnhancedFramework;

public class CleanupGameViewController : BaseView
{
	[Space(10)]
	public AudioClip bgm;

	public Level3Story story;
	public Armature miaArmature;
	public GameObject fragranceTool;
	public Transform fragranceTarget;

	public DisplayGameObjects tableDirty;
	public DisplayGameObjects glassStick;
	
	public ParticleSystem blinblin;

	[Space(10)]
	public UIToolCompleteCheck[] tools;
	
	/// <summary>
	/// When true, ShowStory calls its callback at once instead of starting the story.
	/// </summary>
	public bool debugTest;

	public ParticleSystem levelDone;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Waits 0.1 s, then either plays the story and runs callBack when it raises OnStoryEnd, or,
	/// with debugTest set, runs callBack straight away.
	/// </summary>
	public void ShowStory(Action callBack)
	{
		StartCoroutine(DelayCallBack(0.1f,()=>{
			AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0);
			
			// A new handler is added on each call and none is removed here, so every earlier
			// callBack also runs when a later story ends.
			story.OnStoryEnd += () => {
				callBack();
			};

			if(debugTest){
				callBack();	
			}else{
				story.StartStory();
			}
		}));
	}

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

	/// <summary>
	/// Each hover lowers the fat particle system's maxParticles by 3; once the lowered value would
	/// be 10 or less the fire is stopped and the tool returns and is marked done. Starting from 40,
	/// the values 37, 34, ... 13 are stored over nine hovers, and the tenth, reaching 10, finishes
	/// without storing it.
	/// </summary>
	public void OnExtinguisherHoverTarget(CollisionTriggerTool tool)
	{
		Transform target = tool.currentCollider.transform;
		// The particle system sits on the collider's parent, not on the collider itself.
		var fatParticle =  tool.currentCollider.transform.parent.GetComponent<ParticleSystem>();
		var main = fatParticle.main;
		
		int currentCount = main.maxParticles - 3;		
		if(currentCount <= 10)
		{
			tool.StopSounds();
			fatParticle.Stop();
			tool.dragingParticle.Stop();
			CleanupPageManager.Instance.quanpingsmallParticle.transform.position = target.position;
			CleanupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny",1);
			
			tool.drager.BackPosition();
			// SetToolDone waits until the tool's return tween has finished.
			tool.drager.OnTweenOverAction += (UGUIDrag obj) => {
				SetToolDone(tool.gameObject);
			};
		}
		else
		{
			main.maxParticles = currentCount;
		}
	}
	
	
	/// <summary>
	/// Each hover takes 0.03 off the alpha of the hovered slot's colour, so a slot at full alpha
	/// takes roughly 34 hovers. At zero its collider is removed with an action that sends the tool
	/// home and marks it done, progress is reported and a sparkle plays.
	/// </summary>
	public void OnTowelHoverTarget(CollisionTriggerTool tool)
	{
		var slot = tool.currentCollider.GetComponent<Slot>();
		
		Color color = slot.color;
		color.a -= 0.03f;
		if(color.a <= 0){
			color.a = 0;

			tool.RemoveCurrentCollider(() => {
				tool.drager.BackPosition();
				tool.drager.OnTweenOverAction += (UGUIDrag obj) => {
					SetToolDone(tool.gameObject);
					tool.StopSounds();
				};
			},true);

			// The cast keeps the division in floats: with 4 colliders in total and 1 still
			// targeted, progress is 3/4 = 0.75.
			var progress = (float)(tool.totalColliderCount - tool.targetColliderCount)/tool.totalColliderCount;
			Messenger.DispatchEvent<string, float>("event_set_progress_indicator_progress", tool.name, progress);
			CleanupPageManager.Instance.quanpingsmallParticle.transform.position = slot.transform.position;
			CleanupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny",1);
		}

		// The colour is written back in every case, clamped to 0 on the last hover.
		slot.color = color;
	}

	/// <summary>
	/// Works like the extinguisher but on the hovered collider's own particles with a threshold of
	/// 20, and each hover also fades tableDirty's slot alpha by 0.01. On finishing, the dirt is
	/// cleared, the tool is disabled and slides 768 units right before being hidden, and the
	/// fragrance tool appears with a hand hint after half a second.
	/// </summary>
	public void OnBlowerHoverTarget(CollisionTriggerTool tool)
	{
		Transform target = tool.currentCollider.transform;
		var slot = tableDirty.GetComponent<Slot>();
		var particle =  tool.currentCollider.transform.GetComponent<ParticleSystem>();
		var main = particle.main;

		int currentCount = main.maxParticles - 3;
		if(currentCount <= 20)
		{
			slot.color = Color.clear;
			tool.StopSounds();
			tool.dragingParticle.Stop();
			particle.Stop();
			tool.enabled = false;
			tool.SetDragEnable(false);
			CleanupPageManager.Instance.quanpingsmallParticle.transform.position = target.position;
			CleanupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny",1);

			tool.transform.DOLocalMoveX(768,0.5f).SetRelative().SetEase(Ease.InBack).OnComplete(()=>{
				tool.gameObject.SetActive(false);
				ShowFragranceToolDrag(0.5f);
				fragranceTool.gameObject.SetActive(true);
			});
		}
		else
		{
			main.maxParticles = currentCount;

			Color color = slot.color;
			color.a -= 0.01f;
			slot.color = color;
		}

	}

	/// <summary>
	/// Locks the tool and covers input with BlockLayer2 while the hovered object, now shown, hops
	/// back to its spot; when the hop ends the fragrance icon bar opens, the block is removed and a
	/// voice line plays.
	/// </summary>
	public void  OnFragranceHoverTarget(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);

		BlockLayer.Show("BlockLayer2");
		
		var sprRender = tool.currentCollider.GetComponent<SpriteRenderer>();
		sprRender.enabled = true;

		Vector3 orgPos = tool.currentCollider.transform.position;
		// With backDuring at 0 the return uses no duration; 0.5 is restored afterwards for later
		// returns.
		tool.drager.backDuring = 0;
		tool.drager.BackPosition();
		tool.drager.backDuring = 0.5f;
		tool.currentCollider.transform.DOJump(orgPos,1,1,0.5f).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("Sounds/LV3/place");
			CleanupPageManager.Instance.quanpingsmallParticle.transform.position = fragranceTarget.transform.position;
			CleanupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny",1);
			CleanupPageManager.Instance.uiController.ShowSecondBar(CleanupPageManager.Instance.uiController.FragranceIcons);

			BlockLayer.Remove(0.1f);

			AudioManager.Instance.PlaySoundEffect("Vo/20",1,0.3f);
		});
	}

	public void ShowFragranceToolDrag(float delay)
	{
		StartCoroutine(DelayCallBack(delay,()=>{
			CleanupPageManager.Instance.uiController.ShowHandTip(fragranceTool.transform.position,fragranceTarget.position,1.5f);
		}));
	}

	/// <summary>
	/// go must hold the icon Image as its second child. The icon sprite goes onto the fragrance
	/// tool at once, while a copy flies from go to the target's first child over 0.5 s and only
	/// then replaces the target's own sprite.
	/// </summary>
	public void ChangeFragrance(GameObject go)
	{
		var iconImage = go.transform.GetChild(1).GetComponent<Image>();
		var sprRender = fragranceTarget.GetComponent<SpriteRenderer>();
		
		var moveSprRender = fragranceTarget.GetChild(0).GetComponent<SpriteRenderer>();

		fragranceTool.transform.GetChild(0).GetComponent<Image>().sprite = iconImage.sprite;
		moveSprRender.sprite = iconImage.sprite;
		moveSprRender.transform.position = go.transform.position;
		moveSprRender.enabled = true;
		
		// DOKill stops a flight still running from an earlier pick, so a quick second choice
		// restarts from go and the old flight's completion never runs.
		moveSprRender.transform.DOKill();
		moveSprRender.transform.DOLocalMove(Vector3.zero,0.5f).OnComplete(()=>{
			sprRender.sprite = iconImage.sprite;
			CleanupPageManager.Instance.quanpingsmallParticle.transform.position = fragranceTarget.position;
			CleanupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny",1f);	
			
			moveSprRender.enabled = false;
		});
	}
	
	/// <summary>
	/// Plays the particles on the target's second child and marks tools[2] done, so the fragrance
	/// step is counted through that array slot.
	/// </summary>
	public void OnChangeFragranceDone()
	{
		var particle = fragranceTarget.transform.GetChild(1).GetComponent<ParticleSystem>();
		particle.Play();
		
		CleanupPageManager.Instance.quanpingsmallParticle.transform.position = fragranceTarget.position;
		CleanupPageManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny",1f);
		
		SetToolDone(tools[2].gameObject);
	}
	
	public void OnBroomTouchBegin(CollisionTriggerTool tool)
	{
	}

	public void OnBroomTouchEnd(CollisionTriggerTool tool)
	{
	}
	
	/// <summary>
	/// Each hover pushes the target 0.15 units left. Once its local x is below -3 it slides a
	/// further unit and is destroyed, and its collider is taken off the tool with an action that
	/// sends the tool home and marks it done.
	/// </summary>
	public void OnBroomHoverTarget(CollisionTriggerTool tool)
	{
		var col = tool.currentCollider;
		Transform target = tool.currentCollider.transform;
		
		if(target.localPosition.x < -3)
		{
			target.DOKill();
			
			target.DOLocalMoveX(-1,0.5f).SetRelative().SetEase(Ease.InBack).OnComplete(()=>{
				GameObject.Destroy(target.gameObject);
			});


			tool.RemoveTargetCollider(col,()=>{
				Debug.Log("OnSweepDone!!!" );
				CleanupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0,-4,0);
				CleanupPageManager.Instance.quanpingsmallParticle.Play();
				AudioManager.Instance.PlaySoundEffect("UI/shiny",1);
				
				tool.drager.BackPosition();
				tool.drager.OnTweenOverAction += (UGUIDrag obj) => {
					SetToolDone(tool.gameObject);
					tool.enabled = false;
					tool.SetDragEnable(false);
				};	
				
			},false);

			// Only the collider component is removed here, so the target can no longer be hit
			// while its GameObject finishes the slide and is destroyed in the tween callback.
			GameObject.Destroy(col);
		}
		else
		{
			target.DOLocalMoveX(-0.15f,0.3f).SetRelative();
		}

		// The relative 0.05 scale bump followed by a tween back to one gives a short pulse on
		// every hover.
		target.DOScale(Vector3.one*0.05f,0.2f).SetRelative().OnComplete(()=>{
			target.transform.DOScale(Vector3.one,0.1f);
		});
	}

	/// <summary>
	/// Locks the tool while it hops to half a unit below the target; the landing swaps the target's
	/// children, starts its mask tween and returns the tool, allowing dragging again only while
	/// targets remain.
	/// </summary>
	public void OnBottleHoverTarget(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);

		var col = tool.currentCollider;

		tool.transform.DOJump(tool.currentCollider.transform.position - new Vector3(0,0.5f,0),1,1,0.7f).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("Sounds/LV3/place");
			CleanupPageManager.Instance.PlayRandomSoundImmediately();
			
			CleanupPageManager.Instance.quanpingsmallParticle.transform.position = col.transform.position;
			CleanupPageManager.Instance.quanpingsmallParticle.Play();
			AudioManager.Instance.PlaySoundEffect("UI/shiny",1);
			
			GameObject.Destroy(tool.currentCollider.transform.GetChild(2).gameObject);
			// Unity defers Destroy to the end of the frame, so the lines below can still reach the
			// collider's transform.
			GameObject.Destroy(tool.currentCollider);
			tool.currentCollider.transform.GetChild(0).gameObject.SetActive(true);
			tool.currentCollider.transform.GetChild(1).gameObject.SetActive(false);
			
			tool.currentCollider.transform.GetComponentInChildren<SpriteMaskTweener>().play();

			tool.enabled = true;
			tool.SetDragEnable(tool.targetColliderCount > 0);
			
			tool.drager.backDuring = 0;
			tool.drager.BackPosition();
			tool.drager.backDuring =0.5f;
		});

		tool.RemoveTargetCollider(col,()=>{
			tool.enabled = true;
			tool.SetDragEnable(true);

			glassStick.ChangeDisplayWithIndex(0);
			SetToolDone(tool.gameObject);
		},false);		
	}





	/// <summary>
	/// Turns dragging off and sets raycastTarget on the tool's Image, then schedules two timed
	/// steps.
	/// </summary>
	void SetToolDone(GameObject t)
	{
		var comp = t.GetComponent<CollisionTriggerTool>();
		if(comp)
		{
			comp.SetDragEnable(false);
		}

		var img = t.GetComponent<Image>();
		if(img)
		{
			img.raycastTarget = true;
		}


		// At 1.5 s a star prefab loaded from Resources flies to just right of the tool and is
		// destroyed on arrival.
		StartCoroutine(DelayCallBack(1.5f,()=>{
			AudioManager.Instance.PlaySoundEffect("UI/tool_done",1);
			var StarAnimImagePrefab = Resources.Load<Transform>("StarAnimImage");
			Transform StarAnimImage = GameObject.Instantiate(StarAnimImagePrefab);
			StarAnimImage.DOMove(t.transform.position+new Vector3(0.2f,0,0),0.5f).SetDelay(0.5f).OnComplete(()=>{
				GameObject.Destroy(StarAnimImage.gameObject);
			});
			CleanupPageManager.Instance.quanpingParticle.Play();
		}));

		StartCoroutine(DelayCallBack(1.8f,()=>{

			// OnComplete is sent before counting, so any handler it reaches has run by the time
			// Complete is read.
			t.SendMessage("OnComplete");

			int doneCount = 0;
			foreach (var item in tools)
			{
				if(item.Complete)
				{
					doneCount ++;
				}
			}

			Debug.Log("doneCount: "+doneCount);

			// Only an exact count of five ends the game; any other count does nothing here.
			if(doneCount == 5)
			{
				OnGameDone();	
			}
		}));
	}
	
	void ShowMagicParticle()
	{
		var magicParticlePrefab = Resources.Load<Transform>("MagicParticle");
		Transform  magicParticle = GameObject.Instantiate(magicParticlePrefab);
		magicParticle.gameObject.SetActive(true);
	}
	
	public void OnGameDone()
	{
		miaArmature.PlayAnimationByIndex(6);
		blinblin.Play();
		
		CleanupPageManager.Instance.SetLevelComplete();
	}
	
	
	/// <summary>
	/// Runs callBack after delay seconds of scaled time; a null callBack is skipped.
	/// </summary>
	IEnumerator DelayCallBack(float delay,Action callBack)
	{
		yield return new WaitForSeconds(delay);
		
		if(callBack!=null)
		{
			callBack();
		}
	}
	
}

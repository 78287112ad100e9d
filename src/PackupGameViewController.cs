/*
 * Drives the level's game view from intro to completion. ShowStory runs the opening story, or with
 * debugTest goes straight to the callback, and StartGame turns on touch input. When the
 * hidden-item panel reports everything found, ShowBigBag starts a chain of timed callbacks: the
 * bag appears and animates, the girl walks in and the bag jumps to her, and she walks off. The end
 * story then plays its three voice clips before OnGameDone hands off to the page manager's
 * level-complete flow.
 */
using System.Collections;
using System.Collections.Generic;
using Bone2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PackupGameViewController : BaseView
{
	[Space]
	public AudioClip bgm;
	public Level2Story story;
	public bool debugTest;

	public HiddenSelectUI hiddenSelecUI;

	public Armature bigBag;
	public Armature miaArmature;

	[Space]
	public GameObject endStory;
	public SpriteRenderer endStoryBg;
	public Armature endArmature;

	public ParticleSystem levelDone;
	
	#region Unity Method

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start()
	{
		hiddenSelecUI.OnAllFinished += ShowBigBag;
	}
	#endregion

	public void ShowStory(System.Action callBack)
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Each call adds another handler; the callback runs when the story raises OnStoryEnd.
		story.OnStoryEnd += () => { callBack(); };
		if (debugTest)
		{
			callBack();
		}
		else
		{
			story.StartStory();
		}

	}

	public void StartGame()
	{
		// Input is switched on here, which is reached from the end of PackupUIController.ShowUI.
		GetComponent<SpriteLayerInputManager>().enabled = true;
		PackupPageManager.Instance.ShowFingerTip();
	}
	
	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();
	}

	private void ShowMagicParticle()
	{
		var magic = Resources.Load<Transform>("MagicParticle");
		var particle = Instantiate(magic);
		particle.gameObject.SetActive(true);
	}

	private void ShowBigBag()
	{
		AudioManager.Instance.PlaySoundEffect( "UI/shiny");
		// The bag appears 2 s after the shiny sound. Its first animation, a 0.5 s slide of 2 units
		// left and the girl's finish animation then run in sequence.
		StartCoroutine(DelayCallBack(2, () =>
		{
			bigBag.gameObject.SetActive(true);
			bigBag.PlayAnimationByIndex(0, () =>
			{
				bigBag.transform.DOLocalMoveX(-2, duration: 0.5f).SetRelative().OnComplete(() =>
				{
					ShowMiaFinishAnimation();
				});
			});

			StartCoroutine(PlaySwooshes());
		}));
	}

	private IEnumerator PlaySwooshes()
	{
		yield return new WaitForSeconds(0.5f);
		// Eight swooshes 0.7 s apart, starting 0.5 s in, so the last one plays about 5.4 s after
		// the bag appears.
		var count = 8;
		while (count>=1)
		{
			AudioManager.Instance.PlaySoundEffect( "UI/swoosh");
			yield return new WaitForSeconds(0.7f);
			count--;
		}
	}
	private void ShowMiaFinishAnimation()
	{
		miaArmature.PlayAnimationByIndex(0);
		miaArmature.transform.DOLocalMove(new Vector3(0,-4.44f,-2), duration: 0.5f).SetDelay(0.1f).OnComplete(() =>
		{
			AudioManager.Instance.PlaySoundEffect("Vo/22");
			bigBag.transform.DOScale(Vector3.one*0.5f, 0.5f);
			// The bag's parent jumps to an offset of 3, 5 and 12 from the girl's world position,
			// in one hop of height 3 over 0.7 s, while the bag itself shrinks to half size.
			bigBag.transform.parent.DOJump(miaArmature.transform.position + new Vector3(3, 5, 12), 3, 1, 0.7f).OnComplete(
				() =>
				{
					bigBag.gameObject.SetActive(false);
					// Animation 5 plays for 3 s before she walks 7.68 units left and the end story
					// starts.
					miaArmature.PlayAnimationByIndex(5);
					
					StartCoroutine(DelayCallBack(3, () =>
					{
						miaArmature.transform.DOLocalMoveX(-7.68f, 1).SetRelative().OnComplete(() =>
						{
							StartEndStory();
						});
						
					}));
				});

		});
	}

	private void StartEndStory()
	{
		endStory.gameObject.SetActive(true);
		// The background is loaded from StreamingAssets in a coroutine and assigned when it is
		// ready, so the dialog can begin before the image appears.
		StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "Level2/bj.jpg",
			(spr) =>
			{
				endStoryBg.sprite = spr;
			}));

		StartCoroutine(StartEndDialog());
	}

	private IEnumerator StartEndDialog()
	{
		// Voice clips start 0.6 s in and are spaced 2.7 s and 4.8 s apart; OnGameDone follows 5.3
		// s after the last one, 13.4 s after this coroutine starts.
		yield return new WaitForSeconds(0.1f);
		endArmature.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		
		endArmature.animator.speed = 1;
		
		AudioManager.Instance.PlaySoundEffect("Sounds/LV2/lv2_1");
		yield return new WaitForSeconds(2.7f);
		AudioManager.Instance.PlaySoundEffect("Sounds/LV2/lv2_2");
		yield return new WaitForSeconds(4.8f);
		AudioManager.Instance.PlaySoundEffect("Sounds/LV2/lv2_3");
		yield return new WaitForSeconds(5.3f);
		
		OnGameDone();
	}

	public void OnGameDone()
	{
		PackupPageManager.Instance.SetLevelComplete();
	}
	
	private IEnumerator DelayCallBack(float delay, System.Action callBack)
	{
		yield return new WaitForSeconds(delay);
		callBack?.Invoke();
	}
}

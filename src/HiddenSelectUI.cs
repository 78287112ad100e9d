/*
 * Runs a find-the-hidden-items panel in which the children of hiddContent are checklist icons and
 * the children of targetHiddContent are the matching scene objects, paired by child order. Start
 * takes a snapshot of both child lists. A found item goes through OnClick and ClickDone, which
 * remove the pair at the same index from both lists so the pairing stays aligned. The prompt
 * button highlights a random remaining target, then stays grey and unclickable until Update has
 * counted promptInterval seconds. When the last target is removed, OnAllFinished is raised and the
 * panel slides away and destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HiddenSelectUI : MonoBehaviour
{
	public Image btnPrompt;
	private float _promptTimeDelta;
	public Transform hiddContent;
	/// <summary>
	/// Shrinks as items are found; entry i here pairs with entry i in targetHiddContentList.
	/// </summary>
	private List<Transform> hiddContentList;
	public Transform targetHiddContent;
	private List<Transform> targetHiddContentList;
	public Particle2DSystem hintParticle;
	public Text countText;
	public Text totalText;
	/// <summary>
	/// Fixed at the starting target count; the found count shown is this minus the targets that
	/// remain.
	/// </summary>
	private int _totalCount;

	public float promptInterval = 5;
	public event Action OnAllFinished;

	void Start()
	{
		btnPrompt.GetComponent<UITouchScale>().onTouchClick.AddListener(OnPromptClick);

		hiddContentList = new List<Transform>();
		for (int i = 0; i < hiddContent.childCount; i++)
		{
			hiddContentList.Add(hiddContent.GetChild(i));
		}

		targetHiddContentList = new List<Transform>();
		for (int i = 0; i < targetHiddContent.childCount; i++)
		{
			targetHiddContentList.Add(targetHiddContent.GetChild(i));
		}

		_totalCount = targetHiddContentList.Count;
		totalText.text = _totalCount.ToString();
	}

	public void OnPromptClick()
	{
		// Turning raycasts off both blocks further taps and is the flag Update watches to run the
		// cooldown.
		btnPrompt.raycastTarget = false;
		btnPrompt.color = Color.gray;
		OnPrompt();
	}


	void OnPrompt()
	{
		if (hiddContentList.Count == 0) return;
		// The int overload excludes the upper bound, so with 3 items left the index is 0, 1 or 2.
		var index = UnityEngine.Random.Range(0, hiddContentList.Count);
		var target = targetHiddContentList[index];

		PromptAnimation(target, false);
	}

	/// <summary>
	/// Pulses the target from scale one to 1.2 and back over 0.5 s. With disable set, it then
	/// shrinks to zero and is destroyed. The hint particle moves to the target in both cases.
	/// </summary>
	void PromptAnimation(Transform target, bool disable = false)
	{
		var pulse = 0.2f;
		var originScale = Vector3.one;
		var duration = 0.5f;
		var seq = DOTween.Sequence();
		seq.Append(target.DOScale(originScale * (1 + pulse), duration / 2));
		seq.Append(target.DOScale(new Vector3(originScale.x, originScale.y, 1), duration / 2));
		if (disable)
		{
			seq.Append(target.DOScale(Vector3.zero, duration / 2));
			seq.OnComplete(() => { Destroy(target.gameObject); });
		}

		seq.Play();

		hintParticle.transform.position = target.position;
		hintParticle.Play();
	}

	void Update()
	{
		if (!btnPrompt.raycastTarget)
		{
			// With promptInterval 5, the button re-enables on the first frame after more than 5 s
			// have built up, and then the timer resets.
			_promptTimeDelta += Time.deltaTime;
			if (_promptTimeDelta > promptInterval)
			{
				btnPrompt.raycastTarget = true;
				_promptTimeDelta = 0;
				btnPrompt.color = Color.white;
			}
		}
	}

	void ClickDone(int index)
	{
		var icon = hiddContentList[index];
		var foundMark = icon.GetChild(0);
		foundMark.DOScale(Vector3.one, duration: 0.5f);

		var target = targetHiddContentList[index];
		var spriteFrames = target.GetComponent<DisplaySpriteFrames>();
		spriteFrames.displayIndex++;
		target.DOLocalMoveZ(-2, 0.1f).SetRelative();
		target.DORotate(new Vector3(0, 0, 360), 0.5f).SetRelative();
		PromptAnimation(target, true);

		hiddContentList.Remove(icon);
		targetHiddContentList.Remove(target);
		// With 5 targets and 2 left, this shows 3.
		countText.text = (_totalCount - targetHiddContentList.Count).ToString();
		totalText.text = _totalCount.ToString();

		PackupPageManager.Instance.HideFingerTip();
		if (targetHiddContentList.Count == 0)
		{
			// Raised before Dismiss, which waits 1 s, slides the panel down 450 and then destroys
			// it.
			OnAllFinished();
			Dismiss(1);
		}
	}


	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		print("OnClick " + evt.pointerOnObject.name);
		// The index is looked up before the object is detached from its parent, and its collider
		// is destroyed so it cannot be hit again.
		var index = DisplayGameObjects.GetIndexInParent(evt.pointerOnObject);
		Destroy(evt.pointerOnObject.GetComponent<Collider2D>());
		evt.pointerOnObject.transform.parent = null;
		ClickDone(index);
		AudioManager.Instance.PlaySoundEffect("Sounds/LV2/correct");
		PackupPageManager.Instance.PlayRandomSound();
	}

	void OnClickNone(SpriteLayerInputManager.TouchEvent evt)
	{
		print("OnClickNone ");
		AudioManager.Instance.PlaySoundEffect("Vo/17");
	}

	void OnDown(SpriteLayerInputManager.TouchEvent evt)
	{
	}

	void OnUp(SpriteLayerInputManager.TouchEvent evt)
	{
	}

	private void Dismiss(float delay)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		var rectTransform = GetComponent<RectTransform>();
		rectTransform.DOAnchorPosY(-450, 0.4f)
			.SetRelative()
			.SetEase(Ease.InBack)
			.OnComplete(() => { Destroy(gameObject); })
			.SetDelay(delay);
	}
}

/*
 * Plays the level's opening conversation between the two characters. Voiced lines are read from
 * dialogueCsv into a queue, and each line's text is shown with a speaker icon in bottomText.
 * StartStory slides the girl in and starts StartDialogue, which plays one queued line. Each
 * further line is started by Skip, which is hooked to bottomText's next button, and Skip calls
 * OnFinish once the queue is empty. OnFinish slides the backgrounds out, destroys them and raises
 * OnStoryEnd; the PlaySound and MiaAnimationCallBack path plays the same queue in a self-chaining
 * mode and alternates speakers by play count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Level2Story : MonoBehaviour
{
	public Transform upBg;
	public Transform downBg;
	public Bone2D.Armature momArmature;
	public Bone2D.Armature miaArmature;
	public SpriteRenderer talkBg;
	public BottomText bottomText;
	public TextAsset dialogueCsv;
	public Sprite[] headIcons;

	/// <summary>
	/// Values are animation indexes on the armature; Doubt is pinned to 2, so Speak, Listen and Bag
	/// are 3, 4 and 5.
	/// </summary>
	private enum MiaAnimation
	{
		MoveIn,
		Doubt = 2,
		Speak,
		Listen,
		Bag,
	}

	private enum MomAnimation
	{
		Listen,
		Speak,
	}

	/// <summary>
	/// Counts PlaySound calls; its parity picks the speaker.
	/// </summary>
	int _soundPlayCount;
	SoundTimeLinePlayer.TimeLineData _currentTimeData;
	List<SoundTimeLinePlayer.TimeLineData> _datas;
	int _totalDialogueCount;
	/// <summary>
	/// One flag per line, taken from the front together with each StartDialogue line.
	/// </summary>
	List<bool> _direction;
	/// <summary>
	/// Set by SkipAll so that a line-completion callback that still fires does not play the ring
	/// sound.
	/// </summary>
	private bool _isSkipAll;
	public event System.Action OnStoryEnd;

	// Use this for initialization
	void Start()
	{
		// Skip handles the next button, so each tap advances to the next line.
		bottomText.OnNextClick += Skip;
		ReadData();
	}

	public void StartStory()
	{
		StartAnimation();
	}

	void MiaAnimationCallBack(int index)
	{
		if (index == (int) MiaAnimation.MoveIn)
		{
			miaArmature.PlayAnimationByIndex((int) MiaAnimation.Doubt, () => { MiaAnimationCallBack(index); });
			// The first queued line is played 3 s after the move-in finishes.
			StartCoroutine(DelayCall(3, () => { PlaySound(); }));
		}
		else if (index == (int) MiaAnimation.Doubt)
		{
			// Acts only when exactly one line has been played: the queue then continues in
			// continuous mode, the girl moves to her talking spot and the backgrounds slide in.
			if (_soundPlayCount == 1)
			{
				StartDialog();
				miaArmature.PlayAnimationByIndex((int) MiaAnimation.Listen, () => { MiaAnimationCallBack(index); });
				miaArmature.transform.DOLocalMove(new Vector3(1.8f, -7, -2), duration: 0.5f);
				// upBg moves down 9 and downBg moves up 8; OnFinish applies the opposite offsets
				// to send them back.
				upBg.transform.DOLocalMoveY(-9, 0.3f).SetRelative().OnComplete(() => { });
				downBg.transform.DOLocalMoveY(8, 0.2f).SetRelative();
			}
		}
	}

	private void MiaSay(float time)
	{
		Debug.Log("MiaSay");
		StopCoroutine("momSay");
		momArmature.PlayAnimationByIndex((int) MomAnimation.Listen);
		StartCoroutine(miaSay(time));
	}

	void MomSay(float time)
	{
		Debug.Log("MomSay");
		StopCoroutine("miaSay");
		miaArmature.PlayAnimationByIndex((int) MiaAnimation.Listen);
		StartCoroutine(momSay(time));
	}

	IEnumerator miaSay(float time)
	{
		miaArmature.PlayAnimationByIndex((int) MiaAnimation.Speak);
		yield return new WaitForSeconds((time));
		miaArmature.PlayAnimationByIndex((int) MiaAnimation.Listen);
	}

	IEnumerator momSay(float time)
	{
		momArmature.PlayAnimationByIndex((int) MomAnimation.Speak);
		yield return new WaitForSeconds((time));
		momArmature.PlayAnimationByIndex((int) MomAnimation.Listen);
	}

	IEnumerator DelayCall(float delay, System.Action callback)
	{
		yield return new WaitForSeconds(delay);
		callback();
	}

	private void StartDialog()
	{
		PlaySound(true);
	}

	/// <summary>
	/// Plays the head of the queue, which is removed only in the completion callback, so
	/// _currentTimeData stays set while a line is playing. With continuous true, each completion
	/// plays the next line until the queue is empty and OnFinish runs. Count 1 shows headIcons[0]
	/// with no speak animation, count 2 makes the mother speak with headIcons[1], count 3 makes the
	/// girl speak, and so on.
	/// </summary>
	void PlaySound(bool continuous = false)
	{
		_soundPlayCount++;

		if (_datas.Count == 0)
		{
			OnFinish();
			return;
		}

		_currentTimeData = _datas[0];
		var playSound = AudioHelper.Instance.PlaySoundEffectWithText(_currentTimeData.filePath, _currentTimeData.text,
			true, () =>
			{
				_datas.RemoveAt(0);
				_currentTimeData = null;
				if (continuous) PlaySound(continuous);
			});

		if (_soundPlayCount % 2 == 1)
		{
			if (_soundPlayCount == 1)
			{
			}
			else
			{
				MiaSay(playSound);
			}

			bottomText.headIcon.sprite = headIcons[0];
		}
		else
		{
			MomSay(playSound);
			bottomText.headIcon.sprite = headIcons[1];
		}
	}

	private void OnFinish()
	{
		// Found by name when the story finishes; if no object has that name, hiding is skipped.
		var skipBtn = GameObject.Find("SkipBtn");
		if(skipBtn != null)
		{
			skipBtn.SetActive(false);
		}
		upBg.transform.DOLocalMoveY(9, 0.3f).SetRelative().OnComplete(() =>
		{
			Destroy(upBg.gameObject);
			// Raised only after the top background has finished sliding out.
			OnStoryEnd();
		});
		downBg.transform.DOLocalMoveY(-8, 0.2f).SetRelative().OnComplete(() => { Destroy(downBg.gameObject); });
		miaArmature.transform.DOLocalMove(new Vector3(6, -4.44f, -2), 0.2f);
		// Destroyed at once, while the background tweens are still running.
		Destroy(talkBg.gameObject);
	}

	private void StartAnimation()
	{
		// The slide takes 1 s, and talkBg and the Doubt pose appear only when it ends; the
		// dialogue coroutine starts its first line after 0.2 s.
		miaArmature.transform.DOLocalMoveX(-6, 1).SetRelative().OnComplete(() =>
		{
			talkBg.gameObject.SetActive(true);
			miaArmature.PlayAnimationByIndex((int) MiaAnimation.Doubt);
		});
		miaArmature.PlayAnimationByIndex((int) MiaAnimation.MoveIn);

		StartCoroutine(StartDialogue());
	}

	private void ReadData()
	{
		// read file
		_datas = SoundTimeLinePlayer.Instance.ReadVoiceData(dialogueCsv.ToString()).ToList();
		_totalDialogueCount = _datas.Count;
		// Alternating per-line flag passed to PlaySoundEffectWithText, with ten entries and true
		// first.
		var dir = new[] {true, false, true, false, true, false, true, false, true, false};
		_direction = dir.ToList();
	}

	IEnumerator StartDialogue()
	{
		yield return new WaitForSeconds(0.2f);
		var data = _datas[0];
		_datas.RemoveAt(0);
		CheckRoleAnimation(data);
		var dir = _direction[0];
		_direction.RemoveAt(0);
		// Number of lines taken so far, so the first line gives 1; with 6 lines, the third call
		// gives 6 - 3 = 3.
		var soundIndex = _totalDialogueCount - _datas.Count;

		// The first line is held a further 3 s, so it starts 3.2 s after StartStory.
		if (soundIndex == 1)
		{
			yield return new WaitForSeconds(3);
		}

		var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir,
			() =>
			{
				if (soundIndex == 1)
				{
					if (!_isSkipAll)
					{
						AudioManager.Instance.PlaySoundEffect("Sounds/LV2/ring", 1, 0.5f);
					}
				}
				else if ((soundIndex % 2) == 0)
				{
					momArmature.PlayAnimationByIndex((int) MomAnimation.Listen);
				}
				else
				{
					miaArmature.PlayAnimationByIndex((int) MiaAnimation.Listen);
				}
			});

		// Holds the coroutine for the clip length plus 0.5 s; Skip stops it with StopAllCoroutines
		// before starting the next line.
		yield return new WaitForSeconds(time + 0.5f);
	}

	void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
	{
		int index = _totalDialogueCount - _datas.Count;

		Debug.Log("index: " + index);
		switch (index)
		{
			case 2:
				miaArmature.transform.DOLocalMove(new Vector3(1.8f, -7, -2), duration: 0.5f);
				upBg.transform.DOLocalMoveY(-9, 0.3f).SetRelative();
				downBg.transform.DOLocalMoveY(8, 0.2f).SetRelative();
				
				momArmature.PlayAnimationByIndex((int) MomAnimation.Speak);
				miaArmature.PlayAnimationByIndex((int) MiaAnimation.Listen);
				break;
			case 3:
				momArmature.PlayAnimationByIndex((int) MomAnimation.Listen);
				miaArmature.PlayAnimationByIndex((int) MiaAnimation.Speak);
				break;
			case 4:
				momArmature.PlayAnimationByIndex((int) MomAnimation.Speak);
				miaArmature.PlayAnimationByIndex((int) MiaAnimation.Listen);
				break;
			case 5:
				momArmature.PlayAnimationByIndex((int) MomAnimation.Listen);
				miaArmature.PlayAnimationByIndex((int) MiaAnimation.Speak);
				break;
		}

		// timeLine is used as a one-based icon number, so 1 picks headIcons[0]; 0 or a value past
		// the end of the array keeps the current icon.
		var headIconIndex = (int)data.timeLine-1;
		Debug.Log("headIconIndex: " + headIconIndex);
		if (headIconIndex >= 0 && headIconIndex < headIcons.Length)
		{
			bottomText.headIcon.sprite = headIcons[headIconIndex];
		}
	}

	public void Skip()
	{
		// Stopping first cuts off the current line's wait before the next line starts.
		StopAllCoroutines();
		if (_datas.Count == 0)
		{
			OnFinish();
		}
		else
		{
			StartCoroutine(StartDialogue());
		}
	}

	public void SkipAll()
	{
		// Set before finishing so that pending callbacks see it.
		_isSkipAll = true;
		StopAllCoroutines();
		bottomText.HideText();
		Messenger.DispatchEvent("EVENT_SKIP_TEXT");
		OnFinish();
	}
}

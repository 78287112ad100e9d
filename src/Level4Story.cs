/*
 * Plays a single-character voiced dialogue from a CSV, advancing one line per BottomText
 * next-click through Skip. Each line pops the head of the voice queue and of a parallel direction
 * list, sets the armature pose for the first three lines, updates the head icon and plays the
 * audio with text. When the queue runs out, or SkipAll is called, the skip button is hidden and
 * OnStoryEnd is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Level4Story : MonoBehaviour
{
    public BottomText bottomText;

    public TextAsset dialogueCsv;
    public Sprite[] headIcons;
    
    private int _totalDialogueCount;

    public Bone2D.Armature mainArmature;

    public event Action OnStoryEnd;

    private List<SoundTimeLinePlayer.TimeLineData> _datas;

    //true: bot false:player
    private List<bool> _direction;

    void Start()
    {
        bottomText.OnNextClick += Skip;
        ReadData();
    }

    public void StartStory()
    {
        StartAnimation();
    }

    private void StartAnimation()
    {
        StartCoroutine(StartDialogue());
    }


    private void ReadData()
    {
        _datas = SoundTimeLinePlayer.Instance.ReadVoiceData(dialogueCsv.ToString()).ToList();
        _totalDialogueCount = _datas.Count;
        // Ten direction flags are consumed in step with the lines, one per line.
        var direction = new[] { false, true, false, false, true, false, true, false, true, false };
        _direction = direction.ToList();
    }

    private IEnumerator StartDialogue()
    {
        yield return new WaitForSeconds(0.3f);
        var data = _datas[0];
        _datas.RemoveAt(0);

        CheckRoleAnimation(data);

        var dir = _direction[0];
        _direction.RemoveAt(0);
        var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () =>
        {
            
        });
        // The coroutine stops after the line plus 0.5 s; the next line waits for Skip.
        yield return new WaitForSeconds(time + 0.5f);
    }

    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        // Lines are popped before this runs, so the first line gives index 1 (for example, 10
        // total minus 9 remaining).
        var index = _totalDialogueCount - _datas.Count;
        Debug.Log("index: " + index);
        if (index == 1)
        {
            mainArmature.PlayAnimationByIndex(0);
        }
        else if (index == 2)
        {
            mainArmature.PlayAnimationByIndex(1);
        }
        else if (index == 3)
        {
            mainArmature.PlayAnimationByIndex(2);
        }

        var headIconIndex = (int)data.timeLine - 1;
        if (headIconIndex >= 0 && headIconIndex < headIcons.Length)
            bottomText.headIcon.sprite = headIcons[headIconIndex];
    }

    public void Skip()
    {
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
        StopAllCoroutines();
        bottomText.HideText();
        Messenger.DispatchEvent("EVENT_SKIP_TEXT");
        mainArmature.PlayAnimationByIndex(2);
        OnFinish();
    }

    private void OnFinish()
    {
        var skipBtn = GameObject.Find("SkipBtn");
        if (skipBtn != null)
        {
            skipBtn.SetActive(false);
        }
        // Raised both when the lines run out and from SkipAll.
        OnStoryEnd.Invoke();
    }

    private IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback.Invoke();
    }
}

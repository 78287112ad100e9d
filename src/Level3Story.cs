/*
 * Plays a scripted multi-character dialogue from a CSV that is read once at Start into a queue of
 * voice lines plus a parallel list of speaker-direction flags. Each StartDialogue call pops one
 * line, switches which armature is visible and which animation it plays by line number, then
 * speaks the line and stops. The next line starts only when Skip runs, which it does on each
 * BottomText next-click. When the queue is empty, or SkipAll is called, OnFinish removes two
 * characters and raises OnStoryEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Level3Story : MonoBehaviour
{
    public BottomText bottomText;

    public TextAsset dialogueCsv;
    public Sprite[] headIcons;

    /// <summary>
    /// Number of lines at load time, used to turn the remaining count into the current line number.
    /// </summary>
    private int _totalDialogueCount;

    public Bone2D.Armature teacherArmature;
    public Bone2D.Armature alanArmature;
    public Bone2D.Armature miaArmature;

    public GameObject rubbishes;
    public event Action OnStoryEnd;

    private List<SoundTimeLinePlayer.TimeLineData> _datas;

    //true: bot false:player
    private List<bool> _direction;

    void Start()
    {
        // Every next-click advances the story through Skip.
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
        // Ten flags are consumed one per line, in step with _datas, so the CSV needs at most ten
        // lines.
        var direction = new[] { false, false, true, false, true, false, true, false, true, false};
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

        // A count of 1 after the pop means this is the second-to-last line. The text hides, Vo/lab
        // plays at 6 s, and the line itself starts 13.5 s later.
        if (_datas.Count == 1)
        {
            bottomText.HideTextDelay(0.5f);
            yield return new WaitForSeconds(6f);
            AudioManager.Instance.PlaySoundEffect("Vo/lab");
            yield return new WaitForSeconds(7.5f);
        }
        
        var time = AudioHelper.Instance.PlaySoundEffectWithText(data.filePath, data.text, dir, () =>
        {
            
        });
        // The coroutine ends here; nothing advances until Skip starts the next line.
        yield return new WaitForSeconds(time + 0.5f);
    }

    private void CheckRoleAnimation(SoundTimeLinePlayer.TimeLineData data)
    {
        // Lines are popped before this runs. With 10 lines, the first call leaves 9, so the index
        // is 1; index 0 never occurs.
        var index = _totalDialogueCount - _datas.Count;
        Debug.Log("index: " + index);
        if (index < 5)
        {
            teacherArmature.PlayAnimationByIndex(index);
        }

        else if (index == 5)
        {
            // The teacher is frozen and hidden while Alan speaks, then speed is restored at index
            // 6.
            teacherArmature.animator.speed = 0;
            teacherArmature.gameObject.SetActive(false);
            alanArmature.gameObject.SetActive(true);
            alanArmature.PlayAnimationByIndex(0);
        }
        else if (index == 6)
        {
            alanArmature.gameObject.SetActive(false);
            teacherArmature.animator.speed = 1;
            teacherArmature.gameObject.SetActive(true);
            teacherArmature.PlayAnimationByIndex(5);
        }
        else if (index == 7)
        {
            teacherArmature.gameObject.SetActive(false);
            alanArmature.gameObject.SetActive(true);
            alanArmature.PlayAnimationByIndex(1);
        }
        else if (index == 8)
        {
            teacherArmature.gameObject.SetActive(true);
            alanArmature.gameObject.SetActive(false);
            teacherArmature.PlayAnimationByIndex(6);
        }
        else if (index == 9)
        {
            teacherArmature.gameObject.SetActive(false);
            miaArmature.gameObject.SetActive(true);
            miaArmature.PlayAnimationByIndex(2);
        }
        else if (index == 10)
        {
            miaArmature.PlayAnimationByIndex(3);
        }


        // For example, timeLine 2 selects headIcons[1]; out-of-range values keep the current icon.
        var headIconIndex = (int)data.timeLine - 1;
        if (headIconIndex >= 0 && headIconIndex < headIcons.Length)
            bottomText.headIcon.sprite = headIcons[headIconIndex];
    }

    public void Skip()
    {
        StopAllCoroutines();

        // An empty queue here means the last line was already spoken, so this click ends the
        // story.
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
        OnFinish();
    }

    private void OnFinish()
    {
        // Both references are nulled after destroying, and Mia is left showing animation 5.
        Destroy(alanArmature.gameObject);
        Destroy(teacherArmature.gameObject);
        alanArmature = null;
        teacherArmature = null;
        miaArmature.gameObject.SetActive(true);
        miaArmature.PlayAnimationByIndex(5);

        var skipBtn = GameObject.Find("SkipBtn");
        if (skipBtn != null)
        {
            skipBtn.SetActive(false);
        }

        OnStoryEnd.Invoke();
    }

    private IEnumerator DelayCall(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback.Invoke();
    }
}

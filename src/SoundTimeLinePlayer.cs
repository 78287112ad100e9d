/*
 * Plays scripted voice lines from CSV timelines. Each CSV row becomes a TimeLineData, and each
 * PlayTimeLine call wraps the parsed rows in a TimeLineScheduler. Update ticks every scheduler
 * once per frame until it reports done. A scheduler fires one entry at a time: it plays the clip
 * through AudioManager and broadcasts the row's text through Messenger. Skip only sets a flag,
 * which the next Update applies to the oldest scheduler.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundTimeLinePlayer : MonoBehaviour
{
    [System.Serializable]
    public class TimeLineData
    {
        public float timeLine;
        public string filePath;
        public string text;
        public string loop;
    }

    private static SoundTimeLinePlayer m_instance;
    private bool _needSkip;
    private List<TimeLineScheduler> _schedulers = new List<TimeLineScheduler>();

    /// <summary>
    /// Collects finished schedulers during Update so they are removed after the loop, because
    /// removing from _schedulers while enumerating it would throw.
    /// </summary>
    private List<TimeLineScheduler> tempList = new List<TimeLineScheduler>();

    public static SoundTimeLinePlayer Instance
    {
        get
        {
            // AddComponent runs Awake at once, which stores the new component in m_instance, so
            // later calls reuse it.
            if (m_instance == null)
            {
                var go = new GameObject();
                return go.AddComponent<SoundTimeLinePlayer>();
            }

            return m_instance;
        }
    }

    private void Awake()
    {
        m_instance = this;
        name = "[SoundTimeLinePlayer]";
    }

    public void PlayTimeLine(TextAsset csvText)
    {
        StartVoiceTimeLine(ReadVoiceData(csvText.ToString()));
    }

    public void Skip()
    {
        _needSkip = true;
    }

    public TimeLineData[] ReadVoiceData(string csvString)
    {
        TimeLineData[] retDatas;


        var arrData = CSV.Decode(csvString);
        // The first CSV row is treated as a header and skipped, so the array has one slot fewer
        // than the decoded rows. Column 0 is the start time in seconds, and columns 1 and 2 are
        // the resource path and the text.
        retDatas = new TimeLineData[arrData.Count - 1];
        //parameters							
        for (int i = 1; i < arrData.Count; i++)
        {
            var row = arrData[i];
            var timeLineData = new TimeLineData();
            timeLineData.timeLine = float.Parse(row[0]);
            timeLineData.filePath = row[1];
            timeLineData.text = row[2];

            retDatas[i - 1] = timeLineData;
        }

        return retDatas;
    }

    private void StartVoiceTimeLine(TimeLineData[] datas)
    {
        var timeLineSchedule = new TimeLineScheduler(datas);
        _schedulers.Add(timeLineSchedule);
        Debug.Log("_schedulers: " + _schedulers.Count);

        foreach (var data in datas)
        {
        }
    }

    private void Update()
    {
        var deltaOffset = 0f;
        // Only the first scheduler in the list is skipped. The offset it returns is added to the
        // clock of every scheduler ticked this frame, but the skipped one returns done before
        // using it.
        if (_needSkip && _schedulers.Count > 0)
        {
            deltaOffset = _schedulers[0].Skip();
            _needSkip = false;
        }

        foreach (var scheduler in _schedulers)
        {
            var isDone = scheduler.Tick(deltaOffset);
            if (isDone)
                tempList.Add(scheduler);
        }

        foreach (var record in tempList)
        {
            _schedulers.Remove(record);
            Debug.Log("_schedulers.Remove (scheduler);");
        }

        tempList.Clear();
    }

    public class TimeLineScheduler
    {
        private readonly Queue<TimeLineData> _timeLineQueue = new Queue<TimeLineData>();
        protected TimeLineData[] datas;
        private bool _isSkip;
        private TimeLineData _nowData;
        protected float timeTick;

        public TimeLineScheduler(TimeLineData[] datas)
        {
            foreach (var voiceData in datas)
                _timeLineQueue.Enqueue(voiceData);
        }

        /// <summary>
        /// Returns true when finished, either after Skip or once the queue is empty and no entry is
        /// pending. timeTick accumulates frame time plus any offset.
        /// </summary>
        public bool Tick(float delta = 0f)
        {
            if (_isSkip)
            {
                return true;
            }

            timeTick += Time.deltaTime + delta;
            if (_nowData == null && _timeLineQueue.Count > 0)
            {
                _nowData = _timeLineQueue.Dequeue();
                Debug.Log("time line: " + _nowData.timeLine + " " + _nowData.filePath);
            }

            if (_nowData != null)
            {
                // An entry fires on the first frame that passes its start time by more than 0.1 s;
                // for example, timeLine 2.0 fires once timeTick exceeds 2.1. That frame still
                // returns false, so the next entry is dequeued a frame later.
                if (timeTick - _nowData.timeLine > 0.1f)
                {
                    var audio = Resources.Load<AudioClip>(_nowData.filePath);
                    var length = 0f;
                    if (audio)
                    {
                        AudioManager.Instance.PlaySoundEffect(audio);

                        length = audio.length;
                    }
                    else
                    {
                        Debug.LogError("can not find sound with path: " + _nowData.filePath);
                    }

                    //播放剧本​
                    if (_nowData.text != string.Empty)
                    {
                        // The text is given the clip length minus 0.2 s as its duration. With no
                        // clip the length stays 0, which gives -0.2.
                        Messenger.DispatchEvent("EVENT_SHOW_TIMELINE_TEXT", _nowData.text, length - 0.2f);
                    }

                    _nowData = null;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The offset runs to the pending entry, or to the next one queued; 0 when none is left.
        /// </summary>
        public float Skip()
        {
            _isSkip = true;
            // Example: a pending entry at 5.0 with timeTick at 3.2 gives an offset of 1.8.
            var next = _nowData ?? (_timeLineQueue.Count > 0 ? _timeLineQueue.Peek() : null);
            var offset = next != null ? next.timeLine - timeTick : 0f;
            Debug.Log("Skip: " + offset);
            return offset;
        }
    }
}

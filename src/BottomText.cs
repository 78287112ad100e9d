using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialogue bar: shows the lines AudioHelper and the story timelines send, and hides on the
/// skip and hide events. The next button (under textBar) hides the bar and raises OnNextClick.
/// </summary>
public class BottomText : MonoBehaviour
{
	public GameObject textBar;
	public Text txtContent;
	public Image headIcon;

	public event Action OnNextClick;

	void Awake()
	{
		textBar.SetActive(false);
		Messenger.AddEventListener<string, bool>("EVENT_SHOW_TEXT", ShowText);
		Messenger.AddEventListener<string, float>("EVENT_SHOW_TIMELINE_TEXT", ShowTimeLineText);
		Messenger.AddEventListener("EVENT_HIDE_TIMELINE_TEXT", HideText);
		Messenger.AddEventListener("EVENT_SKIP_TEXT", HideText);
	}

	void OnDestroy()
	{
		Messenger.RemoveEventListener<string, bool>("EVENT_SHOW_TEXT", ShowText);
		Messenger.RemoveEventListener<string, float>("EVENT_SHOW_TIMELINE_TEXT", ShowTimeLineText);
		Messenger.RemoveEventListener("EVENT_HIDE_TIMELINE_TEXT", HideText);
		Messenger.RemoveEventListener("EVENT_SKIP_TEXT", HideText);
	}

	// direction true puts the head icon on the left, false on the right.
	void ShowText(string text, bool direction)
	{
		var pos = headIcon.transform.localPosition;
		pos.x = direction ? -Mathf.Abs(pos.x) : Mathf.Abs(pos.x);
		headIcon.transform.localPosition = pos;
		Show(text);
	}

	void ShowTimeLineText(string text, float seconds)
	{
		Show(text);
		HideTextDelay(seconds);
	}

	private void Show(string text)
	{
		// A pending delayed hide belongs to the previous line.
		StopAllCoroutines();
		txtContent.text = text;
		textBar.SetActive(true);
	}

	public void HideText()
	{
		StopAllCoroutines();
		textBar.SetActive(false);
	}

	public void HideTextDelay(float delay)
	{
		StopAllCoroutines();
		StartCoroutine(HideAfter(delay));
	}

	IEnumerator HideAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		textBar.SetActive(false);
	}

	public void OnClickNext()
	{
		HideText();
		if (OnNextClick != null)
		{
			OnNextClick();
		}
	}
}

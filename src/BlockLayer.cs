using System.Collections;
using UnityEngine;

/// <summary>
/// One full-screen input blocker, a GameObject named after the Show argument. Show while it is up
/// keeps it (and cancels a delayed Remove); Remove with nothing shown does nothing.
/// </summary>
public class BlockLayer : MonoBehaviour
{
	private static BlockLayer m_Current;

	public static void Show(string name)
	{
		if (m_Current == null)
		{
			m_Current = new GameObject(name).AddComponent<BlockLayer>();
		}
		else
		{
			m_Current.StopAllCoroutines();
		}
	}

	public static void Remove(float delay = 0f)
	{
		if (m_Current == null)
		{
			return;
		}
		if (delay > 0)
		{
			m_Current.StopAllCoroutines();
			m_Current.StartCoroutine(m_Current.RemoveAfter(delay));
		}
		else
		{
			Destroy(m_Current.gameObject);
			m_Current = null;
		}
	}

	IEnumerator RemoveAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		Remove();
	}
}

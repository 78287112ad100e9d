using System.Collections;
using UnityEngine;

/// <summary>
/// One full-screen input blocker, a GameObject named after the first Show argument. Each Show is
/// matched by a Remove (after its delay); the layer goes when the last is removed. Remove with
/// nothing shown does nothing.
/// </summary>
public class BlockLayer : MonoBehaviour
{
	private static BlockLayer m_Current;
	private static int m_Count;

	public static void Show(string name)
	{
		if (m_Current == null)
		{
			m_Current = new GameObject(name).AddComponent<BlockLayer>();
			m_Count = 0;
		}
		m_Count++;
	}

	public static void Remove(float delay = 0f)
	{
		if (m_Current == null)
		{
			return;
		}
		if (delay > 0)
		{
			m_Current.StartCoroutine(m_Current.RemoveAfter(delay));
		}
		else if (--m_Count <= 0)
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

using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading overlay: Create shows it and loads the scene after the delay; the load ends it with
/// the rest of the scene. Remove takes it away at once.
/// </summary>
public class Loading : MonoBehaviour
{
	private static Loading m_Current;

	public static void Create(string sceneName, float delay = 0f)
	{
		// A load already under way is not started twice.
		if (m_Current != null)
		{
			return;
		}
		m_Current = new GameObject("Loading").AddComponent<Loading>();
		m_Current.StartCoroutine(m_Current.Load(sceneName, delay));
	}

	public static void Remove()
	{
		if (m_Current != null)
		{
			Destroy(m_Current.gameObject);
			m_Current = null;
		}
	}

	IEnumerator Load(string sceneName, float delay)
	{
		yield return new WaitForSeconds(delay);
		SceneManager.LoadScene(sceneName);
	}
}

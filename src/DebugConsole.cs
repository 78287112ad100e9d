/*
 * Passes messages through to Unity's console log without change.
 */
using UnityEngine;

public static class DebugConsole
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}

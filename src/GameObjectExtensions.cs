/*
 * Gives an object's position among its parent's children, counting from zero.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static int GetIndexInParent(this GameObject go)
	{
		return go.transform.GetSiblingIndex();
	}
}

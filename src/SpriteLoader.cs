using System;
using System.Collections;
using UnityEngine;

public static class SpriteLoader
{
	public enum ResourceType
	{
		StreamingAssets,
	}

	/// <summary>
	/// Loads the image into a Sprite (pivot at its centre) and hands it to onLoaded, or null when
	/// the file cannot be read.
	/// </summary>
	public static IEnumerator LoadTexture(ResourceType type, string path, Action<Sprite> onLoaded)
	{
		var www = new WWW(ResManager.streamingAssetPath + path);
		yield return www;
		Sprite sprite = null;
		if (string.IsNullOrEmpty(www.error))
		{
			var texture = www.textureNonReadable;
			texture.name = path;
			sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
		else
		{
			Debug.LogError("Load failed: " + path);
		}
		www.Dispose();
		onLoaded(sprite);
	}
}

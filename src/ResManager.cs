using UnityEngine;

public static class ResManager
{
	// A WWW URL prefix for StreamingAssets, ending in "/".
	public static string streamingAssetPath
	{
		get { return "file://" + Application.streamingAssetsPath + "/"; }
	}
}

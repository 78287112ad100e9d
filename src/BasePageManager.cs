using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CT.EnhancedFramework
{
	/// <summary>
	/// Page start: Init, the preload of preLoadTextures from StreamingAssets, PreLoadComplete, then
	/// OnLoadingRemoved once the loading overlay is gone. Runs from Start, since pages keep Awake.
	/// </summary>
	public class BasePageManager : MonoBehaviour
	{
		public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

		// Paths relative to StreamingAssets, also the keys of loadedTexture2D.
		public string[] preLoadTextures;
		protected Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

		protected virtual IEnumerator Start()
		{
			Init();

			if (UnlockManager.instance.GetUnlockAllContent())
			{
				OnUnlockContents();
			}
			if (UnlockManager.instance.GetUnlockFullVersion())
			{
				OnUnlockLevels();
			}

			if (preLoadTextures != null)
			{
				foreach (var path in preLoadTextures)
				{
					var www = new WWW(ResManager.streamingAssetPath + path);
					yield return www;
					if (string.IsNullOrEmpty(www.error))
					{
						loadedTexture2D[path] = www.textureNonReadable;
					}
					else
					{
						Debug.LogError("Preload failed: " + path);
					}
					www.Dispose();
				}
			}
			PreLoadComplete();

			Loading.Remove();
			OnLoadingRemoved();
		}

		protected virtual void Init()
		{
		}

		protected virtual void PreLoadComplete()
		{
		}

		protected virtual void OnLoadingRemoved()
		{
		}

		protected virtual void OnUnlockContents()
		{
		}

		protected virtual void OnUnlockLevels()
		{
		}

		protected virtual void OnDestroy()
		{
			foreach (var tex in loadedTexture2D.Values)
			{
				if (tex)
				{
					Destroy(tex);
				}
			}
			loadedTexture2D.Clear();
		}
	}
}

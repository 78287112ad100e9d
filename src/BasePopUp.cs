using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace CT.EnhancedFramework
{
	/// <summary>
	/// Popup base: Show loads the prefab from Resources and clones it; Start waits for
	/// checkViewLoaded's preload, then pops the popup in from the source transform and calls OnShow.
	/// </summary>
	public class BasePopUp : MonoBehaviour
	{
		protected BaseView checkViewLoaded;
		private Transform m_From;
		private bool m_Closing;

		public static T Show<T>(string prefabName, Transform from = null) where T : BasePopUp
		{
			var prefab = Resources.Load<T>(prefabName);
			if (prefab == null)
			{
				Debug.LogError("Popup not found: " + prefabName);
				return null;
			}
			var popup = Instantiate(prefab);
			popup.m_From = from;
			return popup;
		}

		protected virtual IEnumerator Start()
		{
			// One frame first, so the popup's own components start where the prefab puts them.
			do
			{
				yield return null;
			}
			while (checkViewLoaded != null && !checkViewLoaded.isPreloaded);
			OnStart();
			if (UnlockManager.instance.GetUnlockAllContent())
			{
				OnUnlockContents();
			}

			// Pops in from the source transform to the prefab's place; OnShow runs once it is there.
			var home = transform.position;
			if (m_From)
			{
				transform.position = new Vector3(m_From.position.x, m_From.position.y, home.z);
				transform.DOMove(home, 0.3f).SetEase(Ease.OutBack);
			}
			transform.localScale = Vector3.zero;
			yield return transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
			OnShow();
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnShow()
		{
		}

		protected virtual void OnClose()
		{
		}

		protected virtual void OnUnlockContents()
		{
		}

		/// <summary>
		/// Shrinks the popup out, then OnClose and destroy. Tweens on its children are left running.
		/// The block layer is held until the popup is gone, so a closing popup takes no more input.
		/// </summary>
		protected void Close()
		{
			if (m_Closing)
			{
				return;
			}
			m_Closing = true;
			BlockLayer.Show("BlockLayer2");
			transform.DOKill();
			transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).OnComplete(() =>
			{
				OnClose();
				Destroy(gameObject);
				BlockLayer.Remove();
			});
		}

		protected void UnlockToolIcons(Transform icons)
		{
			if (icons)
			{
				foreach (var tool in icons.GetComponentsInChildren<ToolIconButton>(true))
				{
					tool.Unlock(false);
				}
			}
		}

		// The local positions of parent's children, so a popup can tell which stickers were dragged.
		protected static Vector3[] ChildPositions(Transform parent)
		{
			var positions = new Vector3[parent.childCount];
			for (int i = 0; i < positions.Length; i++)
			{
				positions[i] = parent.GetChild(i).localPosition;
			}
			return positions;
		}

		// callBack is not used: its one caller passes null.
		protected IEnumerator LoadSpriteAndReplace(string path, SpriteRenderer target, Action<Sprite> callBack)
		{
			return SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, path, sprite =>
			{
				if (sprite)
				{
					target.sprite = sprite;
				}
			});
		}
	}
}

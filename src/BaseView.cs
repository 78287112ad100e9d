using System;
using System.Collections;
using UnityEngine;

namespace CT.EnhancedFramework
{
	/// <summary>
	/// Game view base. The preload lasts at least one frame, so the view's own Start and its
	/// children's have run before OnPreloaded is raised.
	/// </summary>
	public class BaseView : MonoBehaviour
	{
		public event Action OnPreloaded;
		public bool isPreloaded { get; private set; }

		public void StartPreLoad()
		{
			StartCoroutine(PreLoad());
		}

		IEnumerator PreLoad()
		{
			yield return null;
			PreLoadComplete();
		}

		protected virtual void PreLoadComplete()
		{
			isPreloaded = true;
			if (OnPreloaded != null)
			{
				OnPreloaded();
			}
		}
	}
}

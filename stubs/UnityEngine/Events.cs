// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and host-added persistent (inspector) listeners
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// Unity also has EditorAndRuntime; here only Off and RuntimeOnly exist.
	/// </summary>
	public enum UnityEventCallState { Off, RuntimeOnly }

	[Serializable]
	public abstract class UnityEventBase {
		readonly List<Delegate> persistent = new List<Delegate>();
		readonly List<UnityEventCallState> states = new List<UnityEventCallState>();
		readonly List<Delegate> calls = new List<Delegate>();

		public void SetPersistentListenerState(int index, UnityEventCallState state) => states[index] = state;
		protected void Add(Delegate d) => calls.Add(d);
		protected void AddPersistent(Delegate d) { persistent.Add(d); states.Add(UnityEventCallState.RuntimeOnly); }
		protected List<Delegate> Listeners() => persistent.Where((d, i) => states[i] != UnityEventCallState.Off).Concat(calls).ToList();

		// Instantiate: persistent listeners come along, retargeted to the clone; runtime ones do not.
		internal UnityEventBase Clone(Dictionary<Object, Object> map) {
			var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			for (int i = 0; i < persistent.Count; i++) {
				var d = persistent[i];
				e.persistent.Add(d.Target is Object o && map.TryGetValue(o, out var c) ? Delegate.CreateDelegate(d.GetType(), c, d.Method) : d);
				e.states.Add(states[i]);
			}
			return e;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		/// <summary>
		/// There is no RemoveListener or RemoveAllListeners here, unlike Unity's UnityEvent.
		/// </summary>
		public void AddListener(UnityAction call) => Add(call);
		public void AddPersistentListener(UnityAction call) => AddPersistent(call);
		public void Invoke() { foreach (UnityAction a in Listeners()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners()) a(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase {
		public void AddPersistentListener(UnityAction<T0, T1> call) => AddPersistent(call);
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Listeners()) a(arg0, arg1); }
	}
}

/*
 * Keeps one combined delegate per event name. Adding a handler chains it, removing one unchains
 * it, and a dispatch calls the chain only when the chain's type matches the call.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Event bus by name. A listener must take the same argument types the event is sent with.
/// </summary>
public static class Messenger
{
	private static Dictionary<string, Delegate> m_Events = new Dictionary<string, Delegate>();

	public static void AddEventListener(string eventName, Action handler)
	{
		Add(eventName, handler);
	}

	public static void AddEventListener<T1, T2>(string eventName, Action<T1, T2> handler)
	{
		Add(eventName, handler);
	}

	public static void RemoveEventListener(string eventName, Action handler)
	{
		Remove(eventName, handler);
	}

	public static void RemoveEventListener<T1, T2>(string eventName, Action<T1, T2> handler)
	{
		Remove(eventName, handler);
	}

	public static void DispatchEvent(string eventName)
	{
		Delegate d;
		// A chain of another delegate type is skipped silently, so a listener added with two
		// arguments never hears this no-argument dispatch.
		if (m_Events.TryGetValue(eventName, out d) && d is Action)
		{
			((Action)d)();
		}
	}

	public static void DispatchEvent<T1, T2>(string eventName, T1 arg1, T2 arg2)
	{
		Delegate d;
		if (m_Events.TryGetValue(eventName, out d) && d is Action<T1, T2>)
		{
			((Action<T1, T2>)d)(arg1, arg2);
		}
	}

	private static void Add(string eventName, Delegate handler)
	{
		Delegate d;
		m_Events.TryGetValue(eventName, out d);
		// Combining with a missing entry (null) just stores the handler; adding the same handler
		// twice makes it run twice.
		m_Events[eventName] = Delegate.Combine(d, handler);
	}

	private static void Remove(string eventName, Delegate handler)
	{
		Delegate d;
		if (m_Events.TryGetValue(eventName, out d))
		{
			d = Delegate.Remove(d, handler);
			// The name is dropped once its last handler is gone.
			if (d == null)
			{
				m_Events.Remove(eventName);
			}
			else
			{
				m_Events[eventName] = d;
			}
		}
	}
}

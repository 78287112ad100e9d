using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using CT.EnhancedFramework;

// The host's part of a Unity player: builds a page's objects the way its scene holds them, runs frames on the
// simulated clock and takes commands (wait, drag, click, load, quit), printing what the game does.
public class Player
{
	public readonly TextWriter output;
	public string scene;
	readonly HashSet<object> shownPopups = new HashSet<object>();
	bool blocked;

	public Player(TextWriter output)
	{
		this.output = output;
		EngineHost.trace = line => output.WriteLine(line);
		EngineHost.onSceneLoad = name => {
			scene = name;
			output.WriteLine("scene " + name + " loaded");
			if (name == "MapPage") {
				// Loading a scene ends the current one (its objects are destroyed at the end of this frame), as in Unity.
				foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
					if (t.parent == null) UnityEngine.Object.Destroy(t.gameObject);
				output.WriteLine("the map page is not part of this game: say load <Page>");
			}
			else if (Page(name) != null)
				Load(name);
		};
	}

	public static void Run(string page, TextReader input, TextWriter output)
	{
		var player = new Player(output);
		player.Load(page);
		string line;
		while ((line = input.ReadLine()) != null && player.Execute(line)) { }
	}

	static MethodInfo Page(string name)
	{
		return typeof(Pages).GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
	}

	public void Load(string page)
	{
		var build = Page(page);
		if (build == null) {
			output.WriteLine("no page " + page);
			return;
		}
		EngineHost.Reset();
		shownPopups.Clear();
		blocked = false;
		scene = page;
		output.WriteLine("page " + page);
		var root = new GameObject(page);
		root.SetActive(false);
		build.Invoke(null, new object[] { root.transform });
		root.SetActive(true);
		Frame();
	}

	public bool Execute(string line)
	{
		var words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		float seconds;
		switch (words[0]) {
		case "quit":
			return false;
		case "wait":
			Wait(words.Length > 1 && float.TryParse(words[1], out seconds) ? seconds : 1);
			break;
		case "load":
			if (words.Length > 1) Load(words[1]);
			break;
		case "click":
			if (words.Length > 1) Click(words[1]);
			break;
		case "drag":
			if (words.Length > 2) Drag(words[1], words[2], words.Length > 3 && float.TryParse(words[3], out seconds) ? seconds : 1);
			break;
		default:
			output.WriteLine("unknown command " + words[0]);
			break;
		}
		return true;
	}

	public void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f; t += EngineHost.frameTime)
			Frame();
	}

	void Frame()
	{
		EngineHost.Step();
		var popups = UnityEngine.Object.FindObjectsOfType<BasePopUp>();
		foreach (var p in popups)
			if (shownPopups.Add(p)) output.WriteLine("popup " + p.name + " shown");
		foreach (var p in shownPopups.Where(p => !popups.Contains(p)).ToList()) {
			shownPopups.Remove(p);
			output.WriteLine("popup " + ((UnityEngine.Object) p).name + " closed");
		}
		bool nowBlocked = UnityEngine.Object.FindObjectOfType<BlockLayer>() != null;
		if (nowBlocked != blocked)
			output.WriteLine(nowBlocked ? "block layer shown" : "block layer removed");
		blocked = nowBlocked;
	}

	GameObject Find(string name)
	{
		var go = GameObject.Find(name);
		if (go == null)
			output.WriteLine("no object " + name);
		return go;
	}

	// taker: the component that takes this input (UITouchScale for a click, UGUIDrag for a drag), if any.
	bool Refused(GameObject go, Behaviour taker)
	{
		var image = go.GetComponent<Image>();
		string why = blocked ? "input is blocked" : BehindPopup(go) ? "a popup is over it"
			: image != null && !image.raycastTarget ? "it takes no touch"
			: taker != null && !taker.enabled ? "it is not enabled" : null;
		if (why != null)
			output.WriteLine(go.name + " not taken: " + why);
		return why != null;
	}

	// In the scenes each popup lies over the whole screen: while one is shown, only its own objects take input.
	bool BehindPopup(GameObject go)
	{
		for (var t = go.transform; t != null; t = t.parent)
			if (t.GetComponent<BasePopUp>() != null) return false;
		return shownPopups.Count > 0;
	}

	static Vector2 Screen(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	public void Click(string name)
	{
		var go = Find(name);
		if (go == null || Refused(go, go.GetComponent<UITouchScale>()))
			return;
		bool ui = go.GetComponent<UITouchScale>() != null || go.GetComponent<RectTransform>() != null;
		var at = Screen(go.transform.position);
		EngineHost.PointerDown(ui ? go : null, at);
		Frame();
		EngineHost.PointerUp(at);
		Frame();
	}

	public void Drag(string name, string targetName, float hold)
	{
		var go = Find(name);
		var target = go == null ? null : Find(targetName);
		if (target == null || Refused(go, go.GetComponent<UGUIDrag>()))
			return;
		var drag = go.GetComponent<UGUIDrag>();
		var trigger = drag != null && drag.triggerPos != null ? drag.triggerPos : go.transform;
		// The pointer is steered each frame, since a target can move while the tool is dragged.
		Vector3 pointer = go.transform.position;
		EngineHost.PointerDown(drag != null ? go : null, Screen(pointer));
		Frame();
		const int steps = 10;
		for (int i = 0; i < steps || hold > 0; i++) {
			if (drag == null || drag.enabled)
				pointer += (target.transform.position - trigger.position) / Math.Max(1, steps - i);
			EngineHost.PointerMove(Screen(pointer));
			Frame();
			if (i >= steps) hold -= EngineHost.frameTime;
		}
		EngineHost.PointerUp(Screen(pointer));
		Frame();
	}

	static void Main(string[] args)
	{
		Run(args.Length > 0 ? args[0] : "StoryPage", Console.In, Console.Out);
	}
}

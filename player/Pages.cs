using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// One static method a page, named after it (StoryPage, Level1 ... Level5), builds that page's scene under root.
// This part holds what every level's scene has in common.
public static partial class Pages
{
	// The page manager with its effects, and the prefabs the level code loads by name.
	static T Manager<T>(Transform root) where T : GamePageManager
	{
		var pm = Scene.Add<T>("PageManager", root);
		pm.quanpingParticle = Scene.Add<ParticleSystem>("QuanpingParticle", root);
		pm.quanpingsmallParticle = Scene.Add<ParticleSystem>("QuanpingSmallParticle", root);
		pm.levelfinishParticle = Scene.Add<ParticleSystem>("LevelFinishParticle", root);
		pm.fingerTip = Scene.Inactive(Scene.Ui("FingerTip", root)).gameObject;
		EngineHost.RegisterPrefab("StarAnimImage", () => Scene.Ui("StarAnimImage", null).gameObject);
		EngineHost.RegisterPrefab("MagicParticle", () => Scene.Add<ParticleSystem>("MagicParticle", null).gameObject);
		EngineHost.RegisterPrefab("PresentPopup", () => {
			var popup = Scene.Add<PresentPopupController>("PresentPopup", null);
			Button("PresentCloseBtn", popup.transform, 0, 0, popup.OnClickClose);
			return popup.gameObject;
		});
		EngineHost.RegisterPrefab("MakeupChecklistPopup", () => {
			var popup = Scene.Add<CheckListPopup>("MakeupChecklistPopup", null);
			Button("ChecklistCloseBtn", popup.transform, 0, 0, popup.OnClickClose);
			return popup.gameObject;
		});
		return pm;
	}

	// A UI button: an Image with a UITouchScale whose click the scene wires to handler.
	static UITouchScale Button(string name, Transform parent, float x, float y, UnityAction handler = null)
	{
		var rt = Scene.Ui(name, parent, x, y);
		rt.gameObject.AddComponent<Image>().sprite = Scene.Blank(name);
		var touch = rt.gameObject.AddComponent<UITouchScale>();
		if (handler != null)
			touch.onTouchClick.AddPersistentListener(handler);
		return touch;
	}

	// The dialogue bar, with its next button ("NextBtn").
	static BottomText BottomText(Transform root)
	{
		var bottom = Scene.Add<BottomText>("BottomText", root, 0, -4);
		bottom.textBar = Scene.Ui("TextBar", bottom.transform).gameObject;
		bottom.txtContent = Scene.Ui("TxtContent", bottom.textBar.transform).gameObject.AddComponent<Text>();
		bottom.headIcon = Scene.Ui("HeadIcon", bottom.textBar.transform, -6, 0).gameObject.AddComponent<Image>();
		Button("NextBtn", bottom.textBar.transform, 6, 0, bottom.OnClickNext);
		return bottom;
	}

	// The tool bars every Cleanup-style level UI has: a canvas in pixels (0.01 world units each), the top buttons, the
	// hand tip, the first bar and the second bar with its scroll content.
	static T ToolBars<T>(Transform root) where T : CleanupUIController
	{
		var canvas = Scene.Ui("Canvas", root);
		canvas.localScale = Vector3.one * 0.01f;
		var ui = canvas.gameObject.AddComponent<T>();
		var top = Scene.Ui("Top", canvas, 0, 540);
		ui.btnHome = Scene.Ui("BtnHome", top, -860, 100);
		ui.btnStore = Scene.Ui("BtnStore", top, 860, 100);
		ui.btnMoregame = Scene.Ui("BtnMoregame", top, 720, 100);
		ui.handTip = Scene.Inactive(Scene.Ui("HandTip", canvas));
		ui.handTip.gameObject.AddComponent<Image>();
		var left = Scene.Ui("Left", canvas, -960, 0);
		ui.firstBar = Scene.Ui("FirstBar", left, -90, 0);
		Scene.Ui("FirstBarBg", ui.firstBar);
		ui.secondBar = Scene.Ui("SecondBar", left, -120, 0);
		Scene.Ui("Content", Scene.Ui("Viewport", Scene.Ui("ScrollBar", ui.secondBar)));
		return ui;
	}

	static TextAsset Text(string path)
	{
		return Resources.Load<TextAsset>(path);
	}

	static Sprite[] Sprites(int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = Scene.Blank("sprite" + i);
		return sprites;
	}

	// An inspector call inside a popup prefab (a method by name, given the icon itself or nothing): a component, so
	// Instantiate points it at the clone as it does the scene's persistent calls.
	public class PrefabCall : MonoBehaviour
	{
		public MonoBehaviour receiver;
		public string method;
		public bool passSelf;

		public static PrefabCall Add(GameObject go, MonoBehaviour receiver, string method)
		{
			var call = go.AddComponent<PrefabCall>();
			call.receiver = receiver;
			call.method = method;
			return call;
		}

		public void Call()
		{
			receiver.SendMessage(method, passSelf ? gameObject : null);
		}

		public void Call(CollisionTriggerTool tool)
		{
			Call();
		}
	}
}

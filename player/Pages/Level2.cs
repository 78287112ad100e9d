/*
 * Builds the hidden-items level: a canvas with only the top buttons, a bottom item panel, a game
 * view with the room and four items, the Mom and Mia story, and the bag and end scene. One
 * HiddenSelectUI, on the panel, is shared: the view holds it, and the view's input manager names
 * the panel as its receiver. The view is handed to the page manager only at the end, after its
 * fields are set.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

public static partial class Pages
{
	// Packup: the room with the hidden items, the story (Mia and Mom), the item panel and the end scene.
	static void Level2(Transform root)
	{
		var pm = Manager<PackupPageManager>(root);
		// This is the same canvas, scale and top buttons as ToolBars, but without the tool bars.
		var canvas = Scene.Ui("Canvas", root);
		canvas.localScale = Vector3.one * 0.01f;
		var ui = pm.uiController = canvas.gameObject.AddComponent<PackupUIController>();
		var top = Scene.Ui("Top", canvas, 0, 540);
		ui.btnHome = Scene.Ui("BtnHome", top, -860, 100);
		ui.btnStore = Scene.Ui("BtnStore", top, 860, 100);
		ui.btnMoregame = Scene.Ui("BtnMoregame", top, 720, 100);

		var panel = Scene.Inactive(Scene.Ui("ItemPanel", canvas, 0, -440));
		ui.bottomUI = panel;
		var hidden = panel.gameObject.AddComponent<HiddenSelectUI>();
		hidden.btnPrompt = Button("HintBtn", panel, 800, 0).GetComponent<Image>();
		hidden.countText = Scene.Ui("CountText", panel, -800, 0).gameObject.AddComponent<Text>();
		hidden.totalText = Scene.Ui("TotalText", panel, -700, 0).gameObject.AddComponent<Text>();
		hidden.hiddContent = Scene.Add<IconManager>("Icons", panel).transform;

		var gvc = Scene.Inactive(Scene.Add<PackupGameViewController>("PackupGVC", root));
		var input = gvc.gameObject.AddComponent<SpriteLayerInputManager>();
		input.enabled = false;
		input.receiver = panel.gameObject;
		gvc.hiddenSelecUI = hidden;
		Scene.Add<SpriteRenderer>("Room", gvc.transform).sprite = Scene.Blank("room");
		hidden.targetHiddContent = Scene.Obj("Items", gvc.transform).transform;
		// There is one entry per hidden item. Item i sits at spots[i] in the room, and icon i sits
		// in the panel at x -450 + 150i, giving -450, -300, -150 and 0.
		var spots = new[] { new Vector2(-5, 2), new Vector2(4, 3), new Vector2(-3, -1.5f), new Vector2(6, -1) };
		for (int i = 0; i < spots.Length; i++) {
			var icon = Scene.Ui("Icon" + i, hidden.hiddContent, -450 + 150 * i, 0);
			Scene.Ui("Icon" + i + "Found", icon).localScale = Vector3.zero;
			// Only the first icon gets a DisplayIcon.
			if (i == 0) icon.gameObject.AddComponent<DisplayIcon>();
			var item = Scene.Add<SpriteRenderer>("Item" + i, hidden.targetHiddContent, spots[i].x, spots[i].y);
			item.sprite = Scene.Blank("item" + i);
			// Order 1 puts the items above the room sprite, whose order is not set in this method.
			item.sortingOrder = 1;
			// A default-size box makes each item a collider of its own.
			Scene.Box(item.gameObject);
			item.gameObject.AddComponent<DisplaySpriteFrames>().displaySpriteList.AddRange(Sprites(2));
		}
		hidden.hintParticle = Scene.Inactive(Scene.Add<Particle2DSystem>("HintParticle", gvc.transform));

		// The story goes under the game view here, unlike Level1, where it sits under root.
		var story = gvc.story = Scene.Add<Level2Story>("Story", gvc.transform);
		story.upBg = Scene.Add<SpriteRenderer>("UpBg", story.transform, 0, 9).transform;
		story.downBg = Scene.Add<SpriteRenderer>("DownBg", story.transform, 0, -8).transform;
		story.talkBg = Scene.Inactive(Scene.Add<SpriteRenderer>("TalkBg", story.transform));
		story.momArmature = Scene.Add<Armature>("Mom", story.transform, -5, -3);
		// One Mia armature serves both the story and the view. Her position is set after Add, at x
		// 12, y -4.44 and z -2.
		story.miaArmature = gvc.miaArmature = Scene.Add<Armature>("Mia", gvc.transform);
		gvc.miaArmature.transform.localPosition = new Vector3(12, -4.44f, -2);
		story.bottomText = BottomText(root);
		story.dialogueCsv = Text("Level2/dialogue");
		story.headIcons = Sprites(2);
		Button("SkipBtn", story.transform, 8.5f, 4.5f, story.SkipAll);

		// The bag sits inside a holder object placed at (2, -2).
		gvc.bigBag = Scene.Inactive(Scene.Add<Armature>("BigBag", Scene.Obj("BagHolder", gvc.transform, 2, -2).transform));
		gvc.endStory = Scene.Inactive(Scene.Obj("EndStory", gvc.transform).transform).gameObject;
		gvc.endStoryBg = Scene.Add<SpriteRenderer>("EndBg", gvc.endStory.transform);
		gvc.endArmature = Scene.Inactive(Scene.Add<Armature>("EndArmature", gvc.endStory.transform));
		pm.gameViewController = gvc;
	}
}

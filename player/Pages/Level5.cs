/*
 * Builds the cure level: the shared manager, a game view whose Mia armature carries every tool
 * target, the robot story, the tool bars with five drag tools, two choice bars and the bandage
 * popup prefab. CureSlot and direct Scene.Box calls make the targets before CureTool wires each
 * tool to its targets and a view hover handler. The view reads the X-ray and needle tools back by
 * their index in gvc.tools, so that array's order matters.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Pages
{
	// Cure: Mia with her five wounds, the five tools in the first bar, the ice-bag and patch bars, and the bandage popup.
	static void Level5(Transform root)
	{
		var pm = Manager<CurePageManager>(root);
		var gvc = pm.gameViewController = Scene.Inactive(Scene.Add<CureGameViewController>("CureGVC", root));
		var view = gvc.transform;
		gvc.container = Scene.Obj("Container", view).transform;
		// Every target below is a child of Mia's transform, so they move with her. She is placed
		// at x 7.68.
		var mia = gvc.mainArmature = Scene.Inactive(Scene.Add<Armature>("Mia", gvc.container, 7.68f));
		var body = mia.transform;
		var paperSlot = CureSlot("PaperSlot", body, -1, 2);
		gvc.xrayDisplay = Scene.Obj("XRayDisplay", body);
		// The wound collider lives under the X-ray display and is the X-ray tool's target.
		// WoundPoint is its child.
		var wound = Scene.Box(Scene.Obj("Wound", gvc.xrayDisplay.transform, 1, 0));
		Scene.Obj("WoundPoint", wound.transform);
		// The bandage holds a painter, a pattern and a sticker container, the same kinds of parts
		// the bandage popup builds.
		gvc.bandage = Scene.Inactive(Scene.Obj("Bandage", body, 1, 0).transform);
		gvc.bandagePainter = Scene.Add<RenderTexturePainter>("BandagePainter", gvc.bandage);
		gvc.bandagePainter.gameObject.AddComponent<SpriteRenderer>();
		gvc.bandagePattern = Scene.Add<SpriteRenderer>("BandagePattern", gvc.bandage);
		gvc.bandageContainer = Scene.Obj("BandageStickers", gvc.bandage).transform;
		var iceTarget = Scene.Box(Scene.Obj("IceBagTarget", body, -1, -1));
		Scene.Obj("IceBagPoint", iceTarget.transform);
		// The towel tool gets two targets, one slot above and one below.
		var towel1 = CureSlot("TowelSlot1", body, 1.5f, 2.5f);
		var towel2 = CureSlot("TowelSlot2", body, -1.5f, -2.8f);
		// The needle target carries Cut, Blood and Patch children.
		var needleTarget = Scene.Box(Scene.Obj("NeedleTarget", body, 2, -2));
		Scene.Obj("Cut", needleTarget.transform);
		Scene.Obj("Blood", needleTarget.transform);
		Scene.Add<SpriteRenderer>("Patch", needleTarget.transform);
		gvc.iceBagFly = Scene.Inactive(Scene.Add<SpriteRenderer>("IceBagFly", view));

		var story = gvc.story = Scene.Add<Level5Story>("Story", view);
		story.mainArmature = Scene.Add<Armature>("Robot", story.transform, -6, -2);
		story.bottomText = BottomText(root);
		story.dialogueCsv = Text("Level5/dialogue");
		story.headIcons = Sprites(2);
		Button("SkipBtn", story.transform, 8.5f, 4.5f, story.SkipAll);

		// The tool bars are built after the story here.
		var ui = pm.uiController = ToolBars<CureUIController>(root);
		var bar = ui.firstBar;
		// The order is fixed: index 1 is read back as the X-ray tool and index 4 as the needle.
		gvc.tools = new[] {
			CureTool("PaperTool", bar, 300, gvc.OnPaperHoverTarget, paperSlot),
			CureTool("XRayTool", bar, 150, gvc.OnXRayHoverTarget, wound),
			CureTool("IceBagTool", bar, 0, gvc.OnIceBagHoverTarget, iceTarget),
			CureTool("TowelTool", bar, -150, gvc.OnTowlHoverTarget, towel1, towel2),
			CureTool("NeedleTool", bar, -300, gvc.OnNeedleHoverTarget, needleTarget),
		};
		var xray = gvc.xRayTool = gvc.tools[1].GetComponent<UGUIDrag>();
		// CureTool adds no children, so XRayLens becomes child 0 and XRayImage is nested inside
		// it.
		Scene.Inactive(Scene.Ui("XRayLens", xray.transform));
		Scene.Inactive(Scene.Ui("XRayImage", xray.transform.GetChild(0)));
		var needle = gvc.needleTool = gvc.tools[4].GetComponent<UGUIDrag>();
		Scene.Inactive(Scene.Add<Armature>("NeedleAnim", needle.transform));
		// The needle's trigger point is a tip 40 canvas units below its centre.
		needle.triggerPos = Scene.Ui("NeedleTip", needle.transform, 0, -40);

		Button("BarDoneBtn", ui.secondBar, 0, -450, ui.HideSecondBar);
		// The choice bars go under the first bar's parent, the Left group, not under the canvas.
		ui.FragranceIcons = Scene.Ui("FragranceIcons", bar.parent);
		ui.SecondIcons = new[] {
			CureBar("IceBag", ui.FragranceIcons, gvc.ChangeIceBag),
			CureBar("Patch", ui.FragranceIcons, gvc.ChangePatch),
		};

		EngineHost.RegisterPrefab("BandagePopup", () => {
			var popup = Scene.Add<BandagePopupController>("BandagePopup", null);
			var t = popup.transform;
			popup.bandagePaint = Scene.Add<RenderTexturePainter>("BandagePaint", t, 0, 0.5f);
			popup.bandagePaint.gameObject.AddComponent<SpriteRenderer>();
			popup.pattern = Scene.Add<SpriteRenderer>("BandagePatternView", t, 0, 0.5f);
			popup.stickerContainer = Scene.Obj("Stickers", t).transform;
			for (int i = 1; i <= 2; i++) {
				// The stickers sit at x 4 and 5, at y -2.
				var sticker = Scene.Add<SpriteRenderer>("Sticker" + i, popup.stickerContainer, 3 + i, -2);
				sticker.sprite = Scene.Blank("sticker" + i);
				Scene.Box(sticker.gameObject);
				sticker.gameObject.AddComponent<SpriteDrag>();
			}
			var brush = popup.brush = Scene.Ui("Brush", t, -5, -2).gameObject.AddComponent<UGUIDrag>();
			brush.triggerPos = Scene.Ui("BrushTip", brush.transform, 0, 0.5f);
			popup.patternIcons = Scene.Ui("PatternIcons", t, -7, 0);
			// The pattern icons sit at y 1, -0.5 and -2 (2.5 - 1.5i). Each click sends
			// ChangePattern to the popup, with the icon as its argument.
			for (int i = 1; i <= 3; i++) {
				var icon = CureIcon("Pattern" + i, popup.patternIcons, 2.5f - 1.5f * i);
				var call = PrefabCall.Add(icon.gameObject, popup, "ChangePattern");
				call.passSelf = true;
				icon.onTouchClick.AddPersistentListener(call.Call);
			}
			Button("BandageDoneBtn", t, 6, 4, popup.OnClickClose);
			return popup.gameObject;
		});
	}

	/// <summary>
	/// Makes a Slot with its sprite and a Point child, then returns its default box as a tool
	/// target.
	/// </summary>
	static Collider2D CureSlot(string name, Transform parent, float x, float y)
	{
		var slot = Scene.Add<Slot>(name, parent, x, y);
		slot.gameObject.AddComponent<SpriteRenderer>().sprite = Scene.Blank(name);
		Scene.Obj(name + "Point", slot.transform);
		return Scene.Box(slot.gameObject);
	}

	/// <summary>
	/// Returns the completion check, which is the type gvc.tools holds. Level5 reaches the drag
	/// component through it.
	/// </summary>
	static UIToolCompleteCheck CureTool(string name, RectTransform bar, float y, UnityAction<CollisionTriggerTool> onHover, params Collider2D[] targets)
	{
		var go = Scene.Ui(name, bar, 0, y).gameObject;
		go.AddComponent<Image>().sprite = Scene.Blank(name);
		go.AddComponent<UGUIDrag>();
		var tool = go.AddComponent<CollisionTriggerTool>();
		tool.targetColliders.AddRange(targets);
		tool.onHoverTarget.AddPersistentListener(onHover);
		return go.AddComponent<UIToolCompleteCheck>();
	}

	// A second-bar icon: child 1 holds the Image whose sprite the choice takes.
	static UITouchScale CureIcon(string name, Transform parent, float y)
	{
		var icon = Button(name, parent, 0, y);
		Scene.Ui(name + "Bg", icon.transform);
		Scene.Ui(name + "Image", icon.transform).gameObject.AddComponent<Image>().sprite = Scene.Blank(name);
		return icon;
	}

	/// <summary>
	/// Makes a 150 by 600 bar with icons at y 200, 0 and -200. Each pass captures its own icon, so
	/// choose gets the one that was clicked.
	/// </summary>
	static RectTransform CureBar(string name, Transform parent, UnityAction<GameObject> choose)
	{
		var bar = Scene.Ui(name + "Bar", parent);
		bar.sizeDelta = new Vector2(150, 600);
		for (int i = 1; i <= 3; i++) {
			var icon = CureIcon(name + i, bar, 400 - 200 * i);
			icon.onTouchClick.AddPersistentListener(() => choose(icon.gameObject));
		}
		return bar;
	}
}

/*
 * Builds the makeup level under root. The shared helpers make the page manager and the tool-bar
 * canvas first. Then come a game view holding Mia, her body parts and the tweezer plate, five bar
 * tools and the story. Level1Tool makes each bar tool and Level1Target each collider on Mia. The
 * tweezer, laser and ointment are made with no targets, and their target lists are filled once
 * Mia's scales and scars exist. gvc is declared before the ointment buttons because their
 * listeners capture it.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.UI;

public static partial class Pages
{
	// Makeup: mermaid Mia, the tool bar (magic bottle, tweezer, laser, ointment, cloth), the ointment bottles and the story.
	static void Level1(Transform root)
	{
		var pm = Manager<MakeupPageManager>(root);
		var ui = pm.uiController = ToolBars<MakeupUIController>(root);
		var bar = ui.firstBar;
		// The fragrance-icon field holds the three ointment buttons here. Its 500 height fits
		// buttons placed 150 apart, at y 150, 0 and -150.
		ui.FragranceIcons = Scene.Ui("OintmentIcons", ui.transform);
		ui.FragranceIcons.sizeDelta = new Vector2(150, 500);
		Button("OintmentDoneBtn", ui.secondBar, 0, -450, ui.HideSecondBar);

		var gvc = pm.gameViewController = Scene.Inactive(Scene.Add<MakeupGameViewController>("MakeupGVC", root));
		for (int i = 0; i < 3; i++) {
			// Each pass declares its own ointmentBottle, so every listener hands ChangeOintment
			// the button it sits on, not the last one made.
			var ointmentBottle = Button("Ointment" + i, ui.FragranceIcons, 0, 150 - 150 * i);
			ointmentBottle.onTouchClick.AddPersistentListener(() => gvc.ChangeOintment(ointmentBottle.gameObject));
		}
		var container = gvc.container = Scene.Obj("Container", gvc.transform).transform;
		gvc.miaAnimator = Scene.Add<Animator>("Mia", container);
		var mia = gvc.miaAnimator.gameObject.AddComponent<MermaidMia>();
		var body = mia.touchBody = Scene.Add<MermaidTouchBody>("MiaBody", mia.transform, 0, -1.5f);
		// This one 2 by 3 box on the body is the shared target of the magic-bottle drag tool and
		// the cloth.
		var bodyBox = Scene.Box(body.gameObject, 2, 3);
		body.mask = Scene.Inactive(Scene.Add<SpriteRenderer>("Mask", body.transform)).gameObject;
		body.fishBody = Scene.Add<SpriteRenderer>("FishBody", body.transform).gameObject;
		body.normalBody = Scene.Inactive(Scene.Add<SpriteRenderer>("NormalBody", body.transform)).gameObject;
		gvc.doneMiaAnim = Scene.Inactive(Scene.Add<Animator>("DoneMia", container)).transform;
		gvc.plate = Scene.Inactive(Scene.Add<TweezerPlate>("Plate", gvc.transform, 5, -3));
		gvc.plate.items = Scene.Obj("PlateItems", gvc.plate.transform).transform;
		for (int i = 0; i < 3; i++)
			Scene.Inactive(Scene.Add<SpriteRenderer>("PlateItem" + i, gvc.plate.items, -0.5f + 0.5f * i, 0));

		// With no hover handler, Level1Tool returns only the image and armature, with no drag or
		// collision parts. A plain BaseTool is added instead.
		var bottle = gvc.toolMagicBottleClick = Level1Tool("MagicBottleClick", bar, 300, gvc, null);
		bottle.gameObject.AddComponent<BaseTool>();
		// Touching the bottle asks the view to show the drag version. That version sits at the
		// same y of 300 and is set inactive below.
		bottle.gameObject.AddComponent<UITouchScale>().onTouchDown.AddPersistentListener(() => gvc.ShowMagicBottleToolDrag(0.5f));
		var drag = gvc.toolMagicBottleDrag = Level1Tool("MagicBottleDrag", bar, 300, gvc, gvc.OnHoverBody, bodyBox);
		var magic = drag.gameObject.AddComponent<MagicBottleTool>();
		magic.drop = Scene.Inactive(Scene.Add<SpriteRenderer>("Drop", drag)).transform;
		drag.gameObject.SetActive(false);
		// Taking a hinted tool hides the hand tip.
		drag.GetComponent<CollisionTriggerTool>().onTouchBegin.AddPersistentListener(t => ui.HideHandTip());

		var tweezer = gvc.toolTweezer = Level1Tool("TweezerTool", bar, 150, gvc, gvc.OnHoverScales).GetComponent<CollisionTriggerTool>();
		// Child 0 is the armature that Level1Tool adds first, so TweezerLogic goes on the
		// tweezer's armature.
		var logic = tweezer.transform.GetChild(0).gameObject.AddComponent<TweezerLogic>();
		logic.itemRender = Scene.Inactive(Scene.Add<SpriteRenderer>("Held", logic.transform));
		var laser = Level1Tool("LaserTool", bar, 0, gvc, gvc.OnHoverFaceScale).GetComponent<CollisionTriggerTool>();
		laser.hoverParticle = Scene.Inactive(Scene.Add<ParticleSystem>("LaserParticle", laser.transform));
		var ointment = Level1Tool("OintmentTool", bar, -150, gvc, gvc.OnHoverScar).GetComponent<CollisionTriggerTool>();
		ointment.gameObject.AddComponent<UITouchScale>();
		ointment.onTouchBegin.AddPersistentListener(t => ui.HideHandTip());
		var slot = Scene.Ui("Ointment", ointment.transform).gameObject.AddComponent<DisplaySpriteFrames>();
		slot.gameObject.AddComponent<Image>();
		slot.displaySpriteList.AddRange(Sprites(3));
		ointment.gameObject.AddComponent<OintmentDisplay>().displaySlot = slot;
		var cloth = Level1Tool("ClothTool", bar, -300, gvc, gvc.OnClothHoverBody, bodyBox);
		// The order here sets each tool's index in gvc.tools. Index 0 (bottle) and index 3
		// (ointment) are flagged as click tools, and every check starts with touch off.
		var tools = new[] { bottle, tweezer.transform, laser.transform, ointment.transform, cloth };
		gvc.tools = new UIToolCompleteCheck[tools.Length];
		for (int i = 0; i < tools.Length; i++) {
			var check = gvc.tools[i] = tools[i].gameObject.AddComponent<UIToolCompleteCheck>();
			check.clickTool = i == 0 || i == 3;
			check.SetTouchEnable(false);
		}

		// Three body scales sit at x -1, 0 and 1. The i % 2 term raises the middle one, giving y
		// -2.5, -2 and -2.5.
		for (int i = 0; i < 3; i++)
			tweezer.targetColliders.Add(Level1Target("BodyScale" + i, mia.transform, -1 + i, -2.5f + 0.5f * (i % 2)));
		for (int i = 0; i < 2; i++) {
			// Each face scale and its scar share one spot, x -0.6 or 0.6 at y 2. The laser targets
			// the scale and the ointment targets the scar.
			var face = Level1Target("FaceScale" + i, mia.transform, -0.6f + 1.2f * i, 2).gameObject.AddComponent<MermaidScaleTarget>();
			face.scar = Scene.Inactive(Level1Target("Scar" + i, mia.transform, -0.6f + 1.2f * i, 2).GetComponent<SpriteRenderer>());
			laser.targetColliders.Add(face.GetComponent<Collider2D>());
			ointment.targetColliders.Add(face.scar.GetComponent<Collider2D>());
		}

		// The story sits under root rather than under the game view.
		var story = gvc.story = Scene.Add<Level1Story>("Story", root);
		story.mainArmature = Scene.Add<Armature>("StoryMia", story.transform, 0, -1);
		story.bottomText = BottomText(root);
		story.dialogueCsv = Text("Level1/dialogue");
		story.headIcons = Sprites(2);
		Button("SkipBtn", story.transform, 8.5f, 4.5f, story.SkipAll);
	}

	// A level tool on the bar: an Image with its armature as child 0; a dragged one wired to the view's touch handlers and onHover.
	static Transform Level1Tool(string name, Transform bar, float y, MakeupGameViewController gvc, UnityEngine.Events.UnityAction<CollisionTriggerTool> onHover, params Collider2D[] targets)
	{
		var t = Scene.Ui(name, bar, 0, y);
		t.gameObject.AddComponent<Image>().sprite = Scene.Blank(name);
		Scene.Add<Armature>(name + "Armature", t);
		// With no hover handler the method stops here, and any targets passed in are dropped.
		if (onHover == null)
			return t;
		t.gameObject.AddComponent<UGUIDrag>();
		var tool = t.gameObject.AddComponent<CollisionTriggerTool>();
		tool.targetColliders.AddRange(targets);
		tool.onHoverTarget.AddPersistentListener(onHover);
		// Every dragged tool reports touch begin and end to the same two view handlers.
		tool.onTouchBegin.AddPersistentListener(gvc.OnToolTouchBegin);
		tool.onTouchEnd.AddPersistentListener(gvc.OnToolTouchEnd);
		return t;
	}

	// A sprite on Mia with its own collider.
	static Collider2D Level1Target(string name, Transform parent, float x, float y)
	{
		var render = Scene.Add<SpriteRenderer>(name, parent, x, y);
		render.sprite = Scene.Blank(name);
		return Scene.Box(render.gameObject, 0.6f, 0.6f);
	}
}

/*
 * Builds the cooking level. It makes the shared manager and tool bars, a game view with the kids,
 * two plates, the menu, the dirty dish, three dish spots and an oven, then the bar tools, the
 * story and four popup prefabs. Level4Dish ties each dish to a plate, Level4Tool builds every drag
 * tool, and in the popups Level4Touch and Level4Icon route events through PrefabCall components.
 * Salad, pizza and cupcake content is laid out in pixels under Level4Content's 0.01 scale, while
 * the menu popup is placed in world units. Each prefab is registered as a factory that builds the
 * popup with a null parent.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Pages
{
	// MakeFood: the dirty dish, the table (menu, dish spots, the three dishes), the children and their plates, a kitchen
	// oven, the tool bar, the story and the menu, salad, pizza and cupcake popups.
	static void Level4(Transform root)
	{
		var pm = Manager<MakeFoodPageManager>(root);
		var ui = pm.uiController = ToolBars<MakeFoodUIController>(root);
		var bar = ui.firstBar;
		// The icon holder gets no size and no children in this method.
		ui.FragranceIcons = Scene.Ui("FragranceIcons", ui.transform);

		var gvc = pm.gameViewController = Scene.Inactive(Scene.Add<MakeFoodGameViewController>("MakeFoodGVC", root));
		var g = gvc.transform;
		gvc.mainArmature = Scene.Add<Armature>("Kids", g, 4, 1.5f);
		// Both plates sit at y -2.5, the boy's at x 2.5 and the girl's at x 6.
		gvc.boyPanzi = Level4Plate("BoyPlate", g, 2.5f);
		gvc.girlPanzi = Level4Plate("GirlPlate", g, 6);
		gvc.menu = Scene.Obj("Menu", g, -3, 3).transform;
		var menuBox = Scene.Box(gvc.menu.gameObject, 2, 1.5f);
		gvc.menuPainter = Scene.Add<RenderTexturePainter>("TableMenuPaint", gvc.menu);
		gvc.menuPattern = Scene.Add<SpriteRenderer>("TableMenuPattern", gvc.menu);
		gvc.menuContainer = Scene.Obj("TableMenuStickers", gvc.menu).transform;
		// The dish, its box and the foam child are shared by the soap and the brush.
		var dish = gvc.dirtyPainter = Scene.Add<RenderTexturePainter>("Dish", g, -5, -3);
		var dishBox = Scene.Box(dish.gameObject, 2, 1.5f);
		var foam = Scene.Inactive(Scene.Add<SpriteRenderer>("Foam", dish.transform)).gameObject;
		// Salad goes to the girl's plate, and pizza and cupcake go to the boy's. Each call fills a
		// view field with the draggable dish and returns the separate spot collider that the
		// matching bar tool aims at.
		var saladSpot = Level4Dish("Salad", g, -5, gvc, gvc.girlPanzi, out gvc.saladParent);
		var pizzaSpot = Level4Dish("Pizza", g, -2.5f, gvc, gvc.boyPanzi, out gvc.pizzaParent);
		var cupcakeSpot = Level4Dish("Cupcake", g, 0, gvc, gvc.boyPanzi, out gvc.cupcakeParent);
		// The cupcake's SpriteDrag comes from the dish object that Level4Dish made.
		gvc.cupcake = gvc.cupcakeParent.GetComponent<SpriteDrag>();
		var oven = Scene.Add<Armature>("KitchenOven", g, 7.5f, 3).gameObject.AddComponent<OvenSkeleton>();
		// Pressing the oven button runs OpenDoor. A click then runs CloseDoor and StartWork, in
		// the order they were added.
		oven.button = Button("OvenBtn", oven.transform, 0, -1);
		oven.button.onTouchDown.AddPersistentListener(oven.OpenDoor);
		oven.button.onTouchClick.AddPersistentListener(oven.CloseDoor);
		oven.button.onTouchClick.AddPersistentListener(oven.StartWork);

		// The soap is a FoamTool and gets the foam object so it can reach it.
		var soap = gvc.soapTool = Level4Tool<FoamTool>("Soap", bar, 0, 300, gvc.OnSoapHoverTarget, dishBox);
		soap.foam = foam;
		// The order here sets the check indexes: soap, menu, salad, pizza, cupcake.
		var tools = new[] { soap, Level4Tool<CollisionTriggerTool>("MenuTool", bar, 0, 150, gvc.OnMenuHoverTarget, menuBox),
			Level4Tool<CollisionTriggerTool>("SaladTool", bar, 0, 0, gvc.OnSaladHoverTarget, saladSpot),
			Level4Tool<CollisionTriggerTool>("PizzaTool", bar, 0, -150, gvc.OnPizzaHoverTarget, pizzaSpot),
			Level4Tool<CollisionTriggerTool>("CupcakeTool", bar, 0, -300, gvc.OnCupcakeHoverTarget, cupcakeSpot) };
		gvc.tools = new UIToolCompleteCheck[tools.Length];
		// Level4Tool adds no completion check, so each of the five bar tools gets one here.
		for (int i = 0; i < tools.Length; i++)
			gvc.tools[i] = tools[i].gameObject.AddComponent<UIToolCompleteCheck>();
		// The brush shares the soap's y of 300 and its dish target, but has no hover listener. Its
		// drag trigger point is a tip 40 canvas units below its centre.
		var brush = gvc.brushTool = Scene.Inactive(Level4Tool<FoamCleanTool>("Brush", bar, 0, 300, null, dishBox));
		brush.foam = foam;
		brush.drager.triggerPos = Scene.Ui("BrushTip", brush.transform, 0, -40);

		var story = gvc.story = Scene.Add<Level4Story>("Story", root);
		// The story drives the same Kids armature that the view holds.
		story.mainArmature = gvc.mainArmature;
		story.bottomText = BottomText(root);
		story.dialogueCsv = Text("Level4/dialogue");
		story.headIcons = Sprites(2);
		Button("SkipBtn", story.transform, 8.5f, 4.5f, story.SkipAll);

		EngineHost.RegisterPrefab("MakeMenuPopup", () => {
			var p = Scene.Add<MakeMenuPopupController>("MakeMenuPopup", null);
			var t = p.transform;
			// The menu popup has no 0.01 content layer, so these offsets are in world units.
			p.menuPaint = Scene.Add<RenderTexturePainter>("MenuPaint", t, 0, 0.5f);
			p.pattern = Scene.Add<SpriteRenderer>("MenuPattern", t, 0, 0.5f);
			p.menuContainer = Scene.Obj("MenuStickerBox", t).transform;
			var stickers = Scene.Obj("Stickers", p.menuContainer).transform;
			for (int i = 1; i <= 2; i++) {
				// The stickers sit at (5, 1) and (5, -1), from 3 - 2i for i = 1 and 2.
				var s = Scene.Add<SpriteRenderer>("Sticker" + i, stickers, 5, 3 - 2 * i);
				Scene.Box(s.gameObject);
				s.gameObject.AddComponent<SpriteDrag>();
			}
			p.brush = Scene.Ui("MenuBrush", t, -5, -2).gameObject.AddComponent<UGUIDrag>();
			p.brush.triggerPos = Scene.Ui("MenuBrushTip", p.brush.transform, 0, -0.4f);
			p.patternIcons = Scene.Ui("PatternIcons", t, 0, -3.5f);
			for (int i = 1; i <= 2; i++) {
				// The pattern icons sit at x -1.5 and 1.5. Each click sends ChangePattern to the
				// popup, with the icon as its argument.
				var icon = Level4Icon("Pattern_" + i, p.patternIcons, 3 * i - 4.5f, p, "ChangePattern").transform;
				Scene.Ui("Bg", icon);
				Scene.Ui("Icon", icon).gameObject.AddComponent<Image>().sprite = Scene.Blank("pattern" + i);
			}
			Button("MenuDoneBtn", t, 6, -3.5f, p.OnClickClose);
			return p.gameObject;
		});

		// Popup content is laid out in pixels (the code slides props by 768) under a 0.01 scale.
		EngineHost.RegisterPrefab("MakeSaladPopup", () => {
			var p = Scene.Add<MakeSaladPopupController>("MakeSaladPopup", null);
			var c = Level4Content("SaladContent", p.transform);
			p.handTip = Scene.Inactive(Scene.Ui("SaladHandTip", c));
			// The bowl's 250 by 200 box, in pixels, is the target of both vegetables, the dressing
			// and the spoon.
			var bowl = Scene.Inactive(Scene.Add<DisplaySpriteFrames>("Bowl", c, -1068, 250));
			bowl.gameObject.AddComponent<SpriteRenderer>();
			bowl.displaySpriteList.AddRange(Sprites(5));
			var bowlBox = Scene.Box(bowl.gameObject, 250, 200);
			p.bowl = bowl.transform;
			var cuts = new Collider2D[2];
			// Each vegetable's cut collider is stored in cuts, which becomes the knife's target
			// list.
			p.cuke = Level4Piece("Cuke", "cuke_cut", c, p.OnCukeHoverBowl, bowlBox, out cuts[0]);
			p.tomato = Level4Piece("Tomato", "tomato_cut", c, p.OnTomatoHoverBowl, bowlBox, out cuts[1]);
			p.toolKnife = Scene.Inactive(Level4Tool<CollisionTriggerTool>("Knife", c, 1068, -100, p.OnToolHover, cuts)).transform;
			p.toolSalad = Scene.Inactive(Level4Tool<CollisionTriggerTool>("Dressing", c, 1168, 200, p.OnSaladHoverBowl, bowlBox)).transform;
			p.toolSpoon = Scene.Inactive(Level4Tool<CollisionTriggerTool>("Spoon", c, 1168, -200, p.OnSpoonHoverBowl, bowlBox)).transform;
			return p.gameObject;
		});

		EngineHost.RegisterPrefab("MakePizzaPopup", () => {
			var p = Scene.Add<MakePizzaPopupController>("MakePizzaPopup", null);
			var c = Level4Content("PizzaContent", p.transform);
			p.handTip = Scene.Inactive(Scene.Ui("PizzaHandTip", c));
			p.oven = Scene.Inactive(Scene.Add<Armature>("PizzaOven", c, 768, 0));
			// The slot box inside the oven is the tray's drop target.
			var slot = Scene.Box(Scene.Obj("PizzaOvenSlot", p.oven.transform), 250, 200);
			var tray = Level4Tool<CollisionTriggerTool>("PizzaTray", c, -400, 300, p.OnPizzaToolHoverOven, slot);
			Level4Touch(tray, p, "OnPizzaToolTouchBegin", "OnPizzaToolTouchEnd");
			p.pizzaTool = tray.transform;
			p.pizzaToolPizza = Scene.Obj("TrayPizza", tray.transform).transform;
			// The 200 by 200 box on the tray's pizza is the dough's target.
			var pizzaBox = Scene.Box(p.pizzaToolPizza.gameObject, 200, 200);
			Scene.Add<SpriteRenderer>("Pizza", p.pizzaToolPizza);
			Scene.Add<SpriteRenderer>("PizzaTop", p.pizzaToolPizza);
			// The base starts fully transparent, with alpha 0.
			Scene.Add<SpriteRenderer>("PizzaBase", p.pizzaToolPizza).color = new Color(1, 1, 1, 0);
			p.bottomBg = Scene.Obj("PizzaBottomBg", c, -300, -250).transform;
			var dough = Level4Tool<CollisionTriggerTool>("PizzaDough", p.bottomBg, 0, 0, p.OnPizzaHoverPizzaTool, pizzaBox);
			dough.gameObject.AddComponent<DisplaySpriteFrames>().displaySpriteList.AddRange(Sprites(2));
			return p.gameObject;
		});

		EngineHost.RegisterPrefab("MakeCupcakePopup", () => {
			var p = Scene.Add<MakeCupcakePopupController>("MakeCupcakePopup", null);
			var c = Level4Content("CupcakeContent", p.transform);
			p.handTip = Scene.Inactive(Scene.Ui("CupcakeHandTip", c));
			p.oven = Scene.Inactive(Scene.Add<Armature>("CupcakeOven", c, 1068, 0));
			var pan = Scene.Box(Scene.Obj("OvenPan", p.oven.transform), 250, 200);
			p.cupcakeDone = Scene.Inactive(Scene.Add<Armature>("CupcakeDone", p.oven.transform));
			p.cupcakeCream = Scene.Add<SpriteRenderer>("CupcakeCream", p.cupcakeDone.transform);
			var tray = Level4Tool<CollisionTriggerTool>("CupcakeTray", c, -400, 0, p.OnCupcakeToolHoverOven, pan);
			Level4Touch(tray, p, "OnCupcakeToolTouchBegin", "OnCupcakeToolTouchEnd");
			p.toolCupcakeBake = tray.transform;
			p.cupcakeBake = Scene.Add<Armature>("CupcakeBake", tray.transform);
			var bake = Scene.Box(p.cupcakeBake.gameObject, 200, 150);
			// The batter bowl gets an Armature on its own tool object and targets the box on the
			// tray's cupcake bake.
			p.bowl = Level4Tool<CollisionTriggerTool>("BatterBowl", c, 400, -250, p.OnBowlHoverCupcake, bake).gameObject.AddComponent<Armature>();
			p.bottomUI = Scene.Inactive(Scene.Ui("CupcakeBottomUI", c, 0, -400));
			p.secondContent = Scene.Ui("CreamContent", p.bottomUI);
			p.creamIcons = Scene.Ui("CreamIcons", c);
			p.creamIcons.sizeDelta = new Vector2(600, 150);
			// The cream icons sit at x -200, 0 and 200 (200i - 400). They are children of the
			// content, not of the bottom UI.
			for (int i = 1; i <= 3; i++)
				Level4Icon("cream_" + i, p.creamIcons, 200 * i - 400, p, "ChangeCream");
			p.doneButton = Button("CupcakeDoneBtn", p.bottomUI, 700, 0, p.OnClickClose).gameObject.AddComponent<DisplaySpriteFrames>();
			p.doneButton.displaySpriteList.AddRange(Sprites(2));
			return p.gameObject;
		});
	}

	// A plate before a child, holding a first child (what is on it) until the food comes.
	static Transform Level4Plate(string name, Transform parent, float x)
	{
		var plate = Scene.Add<SpriteRenderer>(name, parent, x, -2.5f);
		Scene.Box(plate.gameObject, 2, 1.5f);
		Scene.Add<SpriteRenderer>(name + "Food", plate.transform);
		return plate.transform;
	}

	// A dish place on the table: the tool's drop spot, and the dish dragged to a plate (its collider on at the finish).
	static Collider2D Level4Dish(string name, Transform parent, float x, MakeFoodGameViewController gvc, Transform plate, out Transform dish)
	{
		// The dish's own box starts disabled. Its hover listener targets the plate's collider,
		// added by Level4Plate, and reports to OnToolHoverTarget. The returned spot is a separate
		// object at the same place.
		dish = Scene.Add<SpriteDrag>(name, parent, x, 0).transform;
		Scene.Box(dish.gameObject, 1.5f, 1.5f).enabled = false;
		var listener = dish.gameObject.AddComponent<SpriteDragHoverListener>();
		listener.targets.Add(plate.GetComponent<Collider2D>());
		listener.onHoverTarget.AddPersistentListener(gvc.OnToolHoverTarget);
		return Scene.Box(Scene.Obj(name + "Spot", parent, x, 0), 1.5f, 1.5f);
	}

	/// <summary>
	/// Takes the tool component as a type parameter, so FoamTool, FoamCleanTool and plain tools
	/// share one builder. Unlike the other builders, it skips a null hover handler and adds no
	/// completion check.
	/// </summary>
	static T Level4Tool<T>(string name, Transform parent, float x, float y, UnityAction<CollisionTriggerTool> onHover, params Collider2D[] targets) where T : CollisionTriggerTool
	{
		var t = Scene.Ui(name, parent, x, y);
		t.gameObject.AddComponent<Image>().sprite = Scene.Blank(name);
		t.gameObject.AddComponent<UGUIDrag>();
		var tool = t.gameObject.AddComponent<T>();
		tool.targetColliders.AddRange(targets);
		if (onHover != null)
			tool.onHoverTarget.AddPersistentListener(onHover);
		return tool;
	}

	// A salad vegetable: its cut armature is the knife's target, and the piece is dragged to the bowl once cut.
	static Transform Level4Piece(string name, string cut, Transform parent, UnityAction<CollisionTriggerTool> onHover, Collider2D bowl, out Collider2D cutBox)
	{
		// Each vegetable starts inactive at (468, -100) with dragging off, and targets the bowl.
		var piece = Scene.Inactive(Level4Tool<CollisionTriggerTool>(name, parent, 468, -100, onHover, bowl));
		piece.drager.enabled = false;
		// The 150 by 100 box on the cut armature is what the knife hovers.
		cutBox = Scene.Box(Scene.Add<Armature>(cut, piece.transform).gameObject, 150, 100);
		return piece.transform;
	}

	// A tray that starts locked, with the popup's touch handlers on its touch events.
	static void Level4Touch(CollisionTriggerTool tray, MonoBehaviour popup, string begin, string end)
	{
		// Both the trigger component and its drag start disabled.
		tray.enabled = false;
		tray.drager.enabled = false;
		// Two PrefabCall components go on the tray, one per event. Call(tool) ignores the tool,
		// and with passSelf false it sends the method name with a null argument.
		tray.onTouchBegin.AddPersistentListener(PrefabCall.Add(tray.gameObject, popup, begin).Call);
		tray.onTouchEnd.AddPersistentListener(PrefabCall.Add(tray.gameObject, popup, end).Call);
	}

	static GameObject Level4Icon(string name, Transform parent, float x, MonoBehaviour popup, string method)
	{
		var icon = Button(name, parent, x, 0);
		var call = PrefabCall.Add(icon.gameObject, popup, method);
		// passSelf makes the popup's method receive this icon's GameObject.
		call.passSelf = true;
		icon.onTouchClick.AddPersistentListener(call.Call);
		return icon.gameObject;
	}

	static Transform Level4Content(string name, Transform popup)
	{
		var c = Scene.Obj(name, popup).transform;
		// Content children use pixel offsets, so the 0.01 scale turns 100 of them into one world
		// unit.
		c.localScale = Vector3.one * 0.01f;
		return c;
	}
}

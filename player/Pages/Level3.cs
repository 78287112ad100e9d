/*
 * Builds the lab clean-up level: the shared manager and tool bars, and a game view with the story,
 * the mess, the glass stick, two glasses and the fragrance target. After that come six bar tools
 * and the fragrance bar. All of the mess sits under one ExperimentBoom, which is also the story's
 * rubbish object. Every collider is created before the tool that targets it. CleanupTool gives
 * each tool a drag, a collision trigger and a completion check, and the view's tool array is read
 * back from those checks.
 */
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Pages
{
	// Cleanup: the lab after the experiment, the tool bar (extinguisher, towel, blower/fragrance, broom, bottle),
	// the fragrance bar and the teacher, Alan and Mia story.
	static void Level3(Transform root)
	{
		var pm = Manager<CleanupPageManager>(root);
		var ui = pm.uiController = ToolBars<CleanupUIController>(root);
		var bar = ui.firstBar;
		// The progress button sits in the top group, which is the home button's parent, and passes
		// its own transform to ShowProgressPopup.
		var progress = Button("ProgressBtn", ui.btnHome.parent, 580, -60);
		progress.onTouchClick.AddPersistentListener(() => ui.ShowProgressPopup(progress.transform));
		Button("FragranceDoneBtn", ui.secondBar, 0, -450, ui.HideSecondBar);

		var gv = pm.gameViewController = Scene.Inactive(Scene.Add<CleanupGameViewController>("CleanupGVC", root));
		var story = gv.story = Scene.Add<Level3Story>("Level3Story", gv.transform);
		story.bottomText = BottomText(root);
		story.dialogueCsv = Text("Level3/dialogue");
		story.headIcons = Sprites(3);
		story.teacherArmature = Scene.Add<Armature>("Teacher", gv.transform, -2, 0);
		story.alanArmature = Scene.Inactive(Scene.Add<Armature>("Alan", gv.transform, -2, 0));
		story.miaArmature = gv.miaArmature = Scene.Inactive(Scene.Add<Armature>("Mia", gv.transform, 0, -1));
		gv.blinblin = Scene.Add<ParticleSystem>("Blinblin", gv.miaArmature.transform);

		// The mess the experiment leaves turns on when Mia comes in.
		var boom = Scene.Add<ExperimentBoom>("Experiment", gv.transform);
		boom.target = gv.miaArmature.gameObject;
		story.rubbishes = boom.gameObject;
		// ParticleSystem.main returns a struct, so it is copied into a local before its limit is
		// set. The module writes through to the particle system.
		var fat = Scene.Inactive(Scene.Add<ParticleSystem>("Fat", boom.transform, 5, 1));
		var fatMain = fat.main;
		fatMain.maxParticles = 40;
		// The fire collider under the fat particles is the extinguisher's only target.
		var fire = Scene.Box(Scene.Obj("Fire", fat.transform));
		var spots = Scene.Inactive(Scene.Obj("Spots", boom.transform, -2, 3).transform);
		var spotBoxes = new Collider2D[3];
		for (int i = 0; i < 3; i++) {
			// Spot1 to Spot3 sit at x -2, 0 and 2 inside Spots, which is itself at (-2, 3). Each
			// is a Slot with a box and a sprite, and all three are the towel's targets.
			spotBoxes[i] = Scene.Box(Scene.Add<Slot>("Spot" + (i + 1), spots, 2 * i - 2, 0).gameObject);
			spotBoxes[i].gameObject.AddComponent<SpriteRenderer>();
		}
		gv.tableDirty = Scene.Inactive(Scene.Add<DisplayGameObjects>("TableDirty", boom.transform, 5, -1.5f));
		gv.tableDirty.gameObject.AddComponent<SpriteRenderer>();
		gv.tableDirty.gameObject.AddComponent<Slot>();
		// The blower's target is a 2 by 1 box on this dust object, added when the blower is made.
		var tableDust = Scene.Inactive(Scene.Add<ParticleSystem>("TableDust", boom.transform, 5, -1.5f));
		var dustMain = tableDust.main;
		dustMain.maxParticles = 50;
		var rubbish = Scene.Inactive(Scene.Obj("Rubbish", boom.transform, 3, -3.5f).transform);
		var dust1 = Scene.Box(Scene.Add<SpriteRenderer>("Dust1", rubbish, -1, 0.6f).gameObject, 0.8f, 0.8f);
		var dust2 = Scene.Box(Scene.Add<SpriteRenderer>("Dust2", rubbish, -1.5f, -0.6f).gameObject, 0.8f, 0.8f);

		gv.glassStick = Scene.Add<DisplayGameObjects>("GlassStick", gv.transform, -2, 1);
		Scene.Inactive(Scene.Add<SpriteRenderer>("StickClean", gv.glassStick.transform));
		Scene.Add<SpriteRenderer>("StickDirty", gv.glassStick.transform);
		var glasses = new Collider2D[2];
		// The two glasses sit at x -5 and -3.5, each with clean, dirty and bubble children. Each
		// glass's own box is a target of the bottle.
		for (int i = 0; i < 2; i++) {
			var glass = Scene.Add<SpriteRenderer>("Glass" + (i + 1), gv.transform, 1.5f * i - 5, 0.5f);
			var clean = Scene.Inactive(Scene.Add<SpriteRenderer>("Clean", glass.transform));
			Scene.Add<SpriteMaskTweener>("Mask", clean.transform);
			Scene.Add<SpriteRenderer>("Dirty", glass.transform);
			Scene.Add<ParticleSystem>("Bubbles", glass.transform);
			glasses[i] = Scene.Box(glass.gameObject);
		}
		var target = gv.fragranceTarget = Scene.Add<SpriteRenderer>("FragranceTarget", gv.transform, 3, 2).transform;
		// The target's sprite and its Fly child are switched off. The object still carries the
		// fragrance tool's collider.
		target.GetComponent<SpriteRenderer>().enabled = false;
		var fly = Scene.Add<SpriteRenderer>("FragranceFly", target);
		fly.enabled = false;
		Scene.Add<ParticleSystem>("FragranceSmell", target);

		var ext = CleanupTool("Extinguisher", bar, 300, gv.OnExtinguisherHoverTarget, fire);
		var towel = CleanupTool("Towel", bar, 150, gv.OnTowelHoverTarget, spotBoxes);
		var blower = CleanupTool("Blower", bar, 0, gv.OnBlowerHoverTarget, Scene.Box(tableDust.gameObject, 2, 1));
		// The blower's check is removed at once rather than at the end of the frame. The fragrance
		// tool takes the blower's y of 0 and starts inactive, and only the fragrance tool goes
		// into the view's tool list.
		Object.DestroyImmediate(blower.GetComponent<UIToolCompleteCheck>());
		ext.dragingParticle = Scene.Add<ParticleSystem>("Spray", ext.transform);
		blower.dragingParticle = Scene.Add<ParticleSystem>("Wind", blower.transform);
		var fragrance = CleanupTool("Fragrance", bar, 0, gv.OnFragranceHoverTarget, Scene.Box(target.gameObject));
		Scene.Ui("FragranceIcon", fragrance.transform).gameObject.AddComponent<Image>();
		fragrance.gameObject.SetActive(false);
		fragrance.onTouchBegin.AddPersistentListener(t => ui.HideHandTip());
		gv.fragranceTool = fragrance.gameObject;
		var broom = CleanupTool("Broom", bar, -150, gv.OnBroomHoverTarget, dust1, dust2);
		// Only the broom, among these tools, also reports touch begin and end.
		broom.onTouchBegin.AddPersistentListener(gv.OnBroomTouchBegin);
		broom.onTouchEnd.AddPersistentListener(gv.OnBroomTouchEnd);
		var bottle = CleanupTool("Bottle", bar, -300, gv.OnBottleHoverTarget, glasses);
		// The index order is extinguisher, towel, fragrance, broom, bottle.
		gv.tools = new[] { ext, towel, fragrance, broom, bottle }.Select(t => t.GetComponent<UIToolCompleteCheck>()).ToArray();

		ui.FragranceIcons = Scene.Ui("FragranceIcons", ui.transform);
		ui.FragranceIcons.sizeDelta = new Vector2(150, 600);
		// The three icons sit at y 200, 0 and -200. The first two are unlocked and the third
		// starts locked.
		for (int i = 0; i < 3; i++) {
			var icon = Button("Fragrance" + (i + 1), ui.FragranceIcons, 0, 200 - 200 * i);
			// Each pass captures its own icon, so ChangeFragrance gets the one that was clicked.
			icon.onTouchClick.AddPersistentListener(() => gv.ChangeFragrance(icon.gameObject));
			var lockable = icon.gameObject.AddComponent<ToolIconButton>();
			Scene.Ui("Frame", icon.transform);
			Scene.Ui("Icon", icon.transform).gameObject.AddComponent<Image>().sprite = Scene.Blank("fragrance" + i);
			lockable.lockIcon = Scene.Ui("Lock", icon.transform).gameObject;
			if (i < 2) lockable.Unlock();
			else lockable.isLock = true;
		}
	}

	// A bar tool dragged onto its targets; the scene wires its hover event to the game view.
	static CollisionTriggerTool CleanupTool(string name, Transform bar, float y, UnityAction<CollisionTriggerTool> onHover, params Collider2D[] targets)
	{
		var rt = Scene.Ui(name, bar, 0, y);
		rt.gameObject.AddComponent<Image>().sprite = Scene.Blank(name);
		rt.gameObject.AddComponent<UGUIDrag>();
		var tool = rt.gameObject.AddComponent<CollisionTriggerTool>();
		tool.targetColliders.AddRange(targets);
		tool.onHoverTarget.AddPersistentListener(onHover);
		// Every tool made here gets a completion check, which Level3 reads back to fill gv.tools.
		rt.gameObject.AddComponent<UIToolCompleteCheck>();
		return tool;
	}
}

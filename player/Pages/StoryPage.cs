using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Pages
{
	// The story book: four Spine pages on shared materials, the top text, the skip button and the dialogue bar.
	static void StoryPage(Transform root)
	{
		var pm = Manager<StoryPageManager>(root);
		pm.preLoadTextures = new[] { "StoryPage/page1_1.png", "StoryPage/page1_2.png" };
		var pages = new SkeletonAnimation[4];
		for (int i = 0; i < 4; i++) {
			pages[i] = Scene.Add<SkeletonAnimation>("Page" + (i + 1), root);
			pages[i].transform.localScale = i == 0 ? Vector3.one : Vector3.zero;
		}
		pm.page1 = pages[0];
		pm.page2 = pages[1];
		pm.page3 = pages[2];
		pm.page4 = pages[3];
		pm.page1Mat1 = StoryMaterial("page1_1");
		pm.page1Mat2 = StoryMaterial("page1_2");
		pm.page2Mat = StoryMaterial("page2");
		pm.page3Mat = StoryMaterial("page3");
		pm.page4Mat = StoryMaterial("page4");
		pm.melody = Scene.Obj("Melody", root, -3, 1);
		pm.melody.SetActive(false);
		pm.pearl = Scene.Obj("Pearl", root, 3, 1);
		pm.pearl.SetActive(false);
		var canvas = Scene.Ui("Canvas", root);
		pm.txtTop = Scene.Ui("TxtTop", canvas, 0, 4.5f).gameObject.AddComponent<RawImage>();
		pm.btnSkip = Scene.Inactive(Button("BtnSkip", canvas, 8.5f, 4.5f, pm.OnClickSkip)).GetComponent<Image>();
		pm.storyCsv = new TextAsset[4];
		for (int i = 0; i < 4; i++)
			pm.storyCsv[i] = Text("StoryPage/story" + (i + 1));
		pm.bottomText = BottomText(root);
	}

	// A material asset shared with the scene file, holding its original (editor) texture.
	static Material StoryMaterial(string name)
	{
		return new Material(Shader.Find("Sprites/Default")) { name = name, mainTexture = new Texture2D(4, 4) { name = name + " (original)" } };
	}
}

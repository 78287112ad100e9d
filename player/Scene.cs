/*
 * Builds scene objects in code. Obj places a new object under a parent at a local x, y and the
 * other builders wrap it or add one set-up component; Inactive hands its argument back so it can
 * wrap a builder call.
 */
using UnityEngine;

// What a scene file holds, built in code: objects, their components and inspector fields.
public static class Scene
{
	public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		// Passing false keeps local values, so the localPosition below is measured from the
		// parent.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		// Adding a RectTransform replaces the plain Transform, and the player's Click treats
		// objects that have one as UI.
		var rt = go.AddComponent<RectTransform>();
		rt.SetParent(parent, false);
		rt.localPosition = new Vector3(x, y, 0);
		return rt;
	}

	public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		return box;
	}

	public static Sprite Blank(string name = "blank")
	{
		// The rect covers the whole 4×4 texture and the pivot is its centre.
		var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	public static T Inactive<T>(T c) where T : Component
	{
		c.gameObject.SetActive(false);
		return c;
	}
}

// Stand-in for UnityEngine.UI: Graphic, Image, RawImage, Text (state only, nothing is drawn)
namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
	}
	public class Image : Graphic {
		public Sprite sprite { get; set; }
	}
	public class RawImage : Graphic {
		public Texture texture { get; set; }
	}
	public class Text : Graphic {
		public string text { get; set; } = "";
	}
}

// Stand-in for UnityEngine: Camera (fixed screen mapping), renderers, sprites, textures, materials, Animator (each Play traced), ParticleSystem
using System;

namespace UnityEngine {
	// screen = (world.x * 100 + 960, world.y * 100 + 540, world.z) for the one camera there is.
	public class Camera : Behaviour {
		static Camera mainCamera;
		/// <summary>
		/// Builds a camera on first use when none is alive, while Unity returns null if no enabled
		/// camera is tagged MainCamera.
		/// </summary>
		public static Camera main {
			get {
				if (mainCamera) return mainCamera;
				bool mode = EngineHost.assetMode;
				EngineHost.assetMode = true;
				mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
				EngineHost.assetMode = mode;
				return mainCamera;
			}
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x * 100 + 960, p.y * 100 + 540, p.z);
		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3((p.x - 960) / 100, (p.y - 540) / 100, p.z);
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material sharedMaterial { get; set; }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Sprite : Object {
		/// <summary>
		/// The rect and pivot are ignored and only the texture's name is kept, whereas Unity builds
		/// the sprite from them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture ? texture.name : "" };
	}

	public enum TextureWrapMode { Clamp }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		Color[] Px => pixels ?? (pixels = new Color[width * height]);
		public void SetPixel(int x, int y, Color c) => Px[Index(x, y)] = c;
		int Index(int x, int y) => Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1);
		public void SetPixels(Color[] colors) => Array.Copy(colors, Px, Math.Min(colors.Length, Px.Length));
		public void Apply() { }

		// Reads the size from a PNG or JPEG header; the pixels stay blank.
		public bool LoadImage(byte[] data) {
			int w = 0, h = 0;
			if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P') {
				w = Be32(data, 16);
				h = Be32(data, 20);
			} else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8) {
				for (int i = 2; i + 9 < data.Length;) {
					if (data[i] != 0xFF) { i++; continue; }
					int m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
						h = data[i + 5] << 8 | data[i + 6];
						w = data[i + 7] << 8 | data[i + 8];
						break;
					}
					i += m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7) ? 2 : 2 + (data[i + 2] << 8 | data[i + 3]);
				}
			}
			if (w <= 0 || h <= 0) return false;
			width = w;
			height = h;
			pixels = null;
			return true;
		}
		static int Be32(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
	}

	public class Shader : Object {
		/// <summary>
		/// Any name gives a new Shader here, while Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object {
		public Material(Shader shader) { }
		public Texture mainTexture { get; set; }
	}

	// No timing: Play records the state; clip lengths come from clipLength.
	public class Animator : Behaviour {
		public float clipLength = 1f;
		string state = "";
		public float speed { get; set; } = 1;
		public void Play(string stateName) { state = stateName; EngineHost.trace("animation " + stateName + " on " + name); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
			new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state, length = clipLength } } };
	}
	public struct AnimatorClipInfo {
		public AnimationClip clip { get; internal set; }
	}
	public class AnimationClip : Object {
		public float length { get; internal set; }
	}

	public class ParticleSystem : Component {
		int max = 1000;
		/// <summary>
		/// Play and Stop do nothing in this stub, unlike Unity, which starts and stops emission.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public MainModule main => new MainModule(this);
		// A handle: writes go through to the particle system, as in Unity.
		public struct MainModule {
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			public int maxParticles { get => ps.max; set => ps.max = value; }
		}
	}
}

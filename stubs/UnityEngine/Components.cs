// Stand-in for Unity's engine (UnityEngine): components that keep the state scripts set and read (no rendering, physics or sound).
// This file: renderers, materials, textures, meshes, text, GUI elements, cameras, the screen and quality settings.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		Material m_Material;
		// As in Unity, reading material gives this renderer its own copy of the material it was given
		// (a blank Material when none was), so changing it leaves the shared one and other renderers alone.
		public Material material {
			get {
				if (m_Material == null || !ReferenceEquals(m_Material.owner, this)) {
					m_Material = m_Material == null ? new Material() : new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_Material.owner = this;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
		public Material sharedMaterial { get { if (m_Material == null) m_Material = new Material(); return m_Material; } set { m_Material = value; } }
		// A box at the position sized by the scale (rotation ignored). With a TextMesh it is the text's box:
		// each character 0.5 × characterSize wide, each line characterSize high (times the scale), placed by the anchor.
		public Bounds bounds {
			get {
				Vector3 p = transform.position, s = transform.lossyScale;
				s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				TextMesh tm = GetComponent<TextMesh>();
				if (tm == null) return new Bounds(p, s);
				string[] lines = (tm.text ?? "").Split('\n');
				int longest = 0;
				foreach (string l in lines) longest = Math.Max(longest, l.Length);
				float w = 0.5f * tm.characterSize * longest * s.x, h = tm.characterSize * lines.Length * s.y;
				int col = (int)tm.anchor % 3, row = (int)tm.anchor / 3;
				return new Bounds(new Vector3(p.x + w * (0.5f - 0.5f * col), p.y - h * (0.5f - 0.5f * row), p.z), new Vector3(w, h, 0));
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object {
		internal Renderer owner;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public int renderQueue = 2000;

		public Material() { }
		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			renderQueue = source.renderQueue;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		// Colours by shader property name ("_Color", "_TintColor" ...); one never set reads as white.
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class MovieTexture : Texture {
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Mesh : Object { }
	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Font : Object { }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class TextMesh : Component {
		public string text = "";
		public Font font;
		public TextAnchor anchor;
		public float characterSize = 1f;
	}

	public class GUIElement : Behaviour { }
	public class GUIText : GUIElement {
		public string text = "";
	}
	public class GUITexture : GUIElement {
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		// The enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }

		// Pixels from the bottom left of the screen; z is the distance in front of the camera. Orthographic:
		// orthographicSize is half the view's height; otherwise Unity's default field of view, 60°.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 d = position - transform.position, r = transform.right, u = transform.up, f = transform.forward;
			float x = d.x * r.x + d.y * r.y + d.z * r.z, y = d.x * u.x + d.y * u.y + d.z * u.z, z = d.x * f.x + d.y * f.y + d.z * f.z;
			float h = pixelHeight, halfView = orthographic ? orthographicSize : z * 0.57735f;
			return new Vector3(rect.x * Screen.width + pixelWidth / 2 + x / halfView * h / 2, rect.y * Screen.height + h / 2 + y / halfView * h / 2, z);
		}
	}

	public struct Resolution { public int width, height; }
	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool showCursor, fullScreen;
		static Screen() { Reset(); }
		internal static void Reset() { width = 1280; height = 720; showCursor = true; fullScreen = false; }
		public static Resolution[] resolutions {
			get {
				int[] sizes = { 800, 600, 1024, 768, 1280, 720, 1280, 800, 1366, 768, 1600, 900, 1920, 1080 };
				Resolution[] list = new Resolution[sizes.Length / 2];
				for (int i = 0; i < list.Length; i++) { list[i].width = sizes[2 * i]; list[i].height = sizes[2 * i + 1]; }
				return list;
			}
		}
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
	}

	public static class QualitySettings {
		static int level;
		static QualitySettings() { Reset(); }
		internal static void Reset() { level = 3; }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}
}

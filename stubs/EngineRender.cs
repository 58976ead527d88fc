// Stand-in for the engine's rendering types: cameras map screen to world, renderers, materials and
// animators hold data only, textures keep pixels in memory. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera cachedMain;
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		float fixedAspect; // 0: follow the screen

		public static Camera main
		{
			get
			{
				if (IsMain(cachedMain))
					return cachedMain;
				cachedMain = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (IsMain(c))
						return cachedMain = c;
				return null;
			}
		}

		static bool IsMain(Camera c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera");
		}

		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; }
			set { fixedAspect = value; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (s.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				p.y + (s.y / Screen.height - 0.5f) * 2f * orthographicSize, p.z + s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3(((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((w.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - p.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), new Vector3(0f, 0f, 1f));
		}

		public void Render()
		{
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		// Size of the drawn art in local units (the host sets it); bounds scale it by the transform.
		public Vector2 size = new Vector2(1f, 1f);
		Material mat;

		// Like the engine, the first use gives this renderer its own copy of the material.
		public Material material
		{
			get
			{
				if (mat == null || !ReferenceEquals(mat.owner, this))
				{
					mat = mat == null ? new Material() : new Material(mat);
					mat.owner = this;
				}
				return mat;
			}
			set { mat = value; }
		}

		// World box of the art: the scaled size, turned with the transform.
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
				float a = transform.eulerAngles.z * Mathf.Deg2Rad, cos = Math.Abs((float)Math.Cos(a)), sin = Math.Abs((float)Math.Sin(a));
				return new Bounds(transform.position, new Vector3(w * cos + h * sin, w * sin + h * cos, 0f));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		// Copy on write: a clone's copied reference never sees this one's changes.
		public void SetPosition(int index, Vector3 position)
		{
			var p = (Vector3[])positions.Clone();
			p[index] = position;
			positions = p;
		}
	}

	public class Material : Object
	{
		internal Renderer owner;
		public Color color = Color.white;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1f, 1f);

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}
	}

	// No clips: parameters are only recorded, so no animation events ever fire.
	public class Animator : Behaviour
	{
		// Replaced on each change, so a clone's copied reference keeps its own values.
		Dictionary<string, object> values = new Dictionary<string, object>();

		void Set(string name, object value)
		{
			values = new Dictionary<string, object>(values) { [name] = value };
		}

		public void SetBool(string name, bool value)
		{
			Set(name, value);
		}

		public void SetTrigger(string name)
		{
			Set(name, true);
		}
	}

	public class AudioClip : Object
	{
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Alloc(width, height);
		}

		void Alloc(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
		}

		// Coordinates outside the texture wrap around (the engine's default Repeat mode).
		int Index(int x, int y)
		{
			x %= width;
			y %= height;
			return (y < 0 ? y + height : y) * width + (x < 0 ? x + width : x);
		}

		// What 8-bit storage keeps: channels clamped, no alpha in RGB24.
		Color Store(Color c)
		{
			return new Color(Mathf.Clamp01(c.r), Mathf.Clamp01(c.g), Mathf.Clamp01(c.b), format == TextureFormat.RGB24 ? 1f : Mathf.Clamp01(c.a));
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[Index(x, y)] = Store(color);
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < colors.Length; i++)
				pixels[i] = Store(colors[i]);
		}

		// The old pixels are not kept, as in the engine.
		public bool Resize(int width, int height)
		{
			Alloc(width, height);
			return true;
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		// Copies from "the screen", which is only the main camera's background colour.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			Camera cam = Camera.main;
			Color bg = cam != null ? cam.backgroundColor : Color.black;
			bg.a = 1f;
			int w = Math.Min((int)source.width, width - destX), h = Math.Min((int)source.height, height - destY);
			for (int y = Math.Max(0, destY); y < destY + h; y++)
				for (int x = Math.Max(0, destX); x < destX + w; x++)
					pixels[y * width + x] = Store(bg);
		}

		public byte[] EncodeToPNG()
		{
			// PNG rows run top-down, texture rows bottom-up.
			var data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[(height - 1 - y) * width + x];
					int i = (y * width + x) * 4;
					data[i] = (byte)Math.Round(c.r * 255f);
					data[i + 1] = (byte)Math.Round(c.g * 255f);
					data[i + 2] = (byte)Math.Round(c.b * 255f);
					data[i + 3] = (byte)Math.Round(c.a * 255f);
				}
			}
			var ms = new MemoryStream();
			new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}

		protected internal override Object CloneAsset()
		{
			var t = new Texture2D(width, height, format, false);
			t.name = name;
			t.pixels = (Color[])pixels.Clone();
			return t;
		}
	}
}

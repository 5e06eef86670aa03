// Stand-in for Unity's rendering types (Renderer, MeshRenderer, Mesh, Shader, Material, Texture, Texture2D,
// RenderTexture, Light, RenderSettings, QualitySettings, Graphics, Gizmos): nothing is drawn; each keeps the
// values scripts set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool enabledValue = true;
		internal Material[] sharedMaterialsValue = new Material[0];
		internal bool instanced;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

		public Material sharedMaterial
		{
			get { return sharedMaterialsValue.Length > 0 ? sharedMaterialsValue[0] : null; }
			set { if (sharedMaterialsValue.Length == 0) sharedMaterialsValue = new Material[1]; sharedMaterialsValue[0] = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])sharedMaterialsValue.Clone(); }
			set { sharedMaterialsValue = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
		}

		// The first access gives this renderer its own copies of its materials, as in Unity.
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < sharedMaterialsValue.Length; i++)
						if (sharedMaterialsValue[i] != null)
						{
							var copy = new Material(sharedMaterialsValue[i]);
							copy.name = sharedMaterialsValue[i].name + " (Instance)";
							sharedMaterialsValue[i] = copy;
						}
					instanced = true;
				}
				return sharedMaterials;
			}
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		internal static readonly HashSet<string> keywords = new HashSet<string>();

		public static int globalMaximumLOD = int.MaxValue;
		public bool isSupported { get { return true; } }

		// Every name finds a shader (one per name) that draws nothing.
		public static Shader Find(string name)
		{
			Shader s;
			// Unity's Find returns null for a name it does not find; here no name fails.
			if (!shaders.TryGetValue(name, out s) || !IsAlive(s)) shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
	}

	// Keeps its properties by name (colours white and textures null until set).
	public class Material : Object
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (var pair in source.values) values[pair.Key] = pair.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
		public Color GetColor(string propertyName) { object v; return values.TryGetValue(propertyName, out v) && v is Color ? (Color)v : Color.white; }
		public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
		public float GetFloat(string propertyName) { object v; return values.TryGetValue(propertyName, out v) && v is float ? (float)v : 0f; }
		public void SetVector(string propertyName, Vector4 vector) { values[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { object v; return values.TryGetValue(propertyName, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { object v; return values.TryGetValue(propertyName, out v) ? v as Texture : null; }
		/// <summary>
		/// In Unity these two write the xy and zw of the property's _ST vector; here they go to
		/// separate keys that GetVector("…_ST") never reads.
		/// </summary>
		public void SetTextureScale(string propertyName, Vector2 scale) { values[propertyName + "_ST.scale"] = scale; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { values[propertyName + "_ST.offset"] = offset; }
	}

	public class Texture : Object
	{
		internal int widthValue, heightValue;

		public int width { get { return widthValue; } }
		public int height { get { return heightValue; } }
	}

	// Keeps its pixels (white until set).
	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			widthValue = width;
			heightValue = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}

		// The block's pixels row by row from its bottom-left corner; outside the texture the edge repeats.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = pixels[Mathf.Clamp(y + j, 0, heightValue - 1) * widthValue + Mathf.Clamp(x + i, 0, widthValue - 1)];
			return block;
		}

		/// <summary>
		/// An array of the wrong length is dropped silently here; Unity reports an error.
		/// </summary>
		public void SetPixels(Color[] colors) { if (colors.Length == pixels.Length) pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}

	public sealed class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();
		internal int depth;

		public RenderTexture(int width, int height, int depth) { widthValue = width; heightValue = height; this.depth = depth; }

		// A released texture of that size, else a new one.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			foreach (RenderTexture t in pool)
				if (t.width == width && t.height == height && t.depth == depthBuffer) { pool.Remove(t); return t; }
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !pool.Contains(temp)) pool.Add(temp); }
	}

	public sealed class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
	}

	public sealed class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;

		static RenderSettings() { Reset(); }

		internal static void Reset()
		{
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
		}
	}

	// The six levels of Unity's default quality settings (Fastest .. Fantastic); a player starts on the highest.
	public sealed class QualitySettings
	{
		static int level = 5;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, 5); }
		internal static void Reset() { level = 5; }
	}

	// Draws nothing.
	public sealed class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	// Editor drawing aids: nothing is drawn; colour and matrix are kept.
	public sealed class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}

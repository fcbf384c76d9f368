// Stand-in for the Unity engine (UnityEngine): render assets (textures, sprites, shaders, materials, meshes) and the SpriteRenderer; nothing is drawn, state is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
		internal int m_width, m_height;
		public virtual int width { get => m_width; set => m_width = value; }
		public virtual int height { get => m_height; set => m_height = value; }
	}

	// Missing art is a blank placeholder: a size and no pixels.
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
	}

	public sealed class Sprite : Object {
		Texture2D m_texture;
		Rect m_rect;
		Vector2 m_pivot;
		float m_ppu;

		// pivot is normalised (0..1) as in Unity.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
			if (rect.xMin < 0 || rect.yMin < 0 || rect.xMax > texture.width || rect.yMax > texture.height || pixelsPerUnit <= 0f) {
				Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
				return null;
			}
			return new Sprite { m_texture = texture, m_rect = rect, m_pivot = pivot, m_ppu = pixelsPerUnit, name = texture.name };
		}

		public Texture2D texture => m_texture;
		public Rect textureRect => m_rect;
		// Local bounds in world units: the rect's size over pixels per unit, centred against the pivot.
		public Bounds bounds {
			get {
				Vector2 size = m_rect.size / m_ppu;
				return new Bounds(new Vector3((0.5f - m_pivot.x) * size.x, (0.5f - m_pivot.y) * size.y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}
	}

	public sealed class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		Shader() { }
		// The same shader object for the same name, as an asset lookup would give.
		public static Shader Find(string name) {
			if (name == null) return null;
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object {
		internal Renderer owner;
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
	}

	public class Renderer : Component {
		bool m_enabled = true;
		Material m_material;
		public bool enabled { get => m_enabled; set => m_enabled = value; }
		public Material sharedMaterial { get => m_material ??= new Material(Shader.Find("Sprites/Default")); set => m_material = value; }
		// As in Unity, the first read gives this renderer its own copy, so tinting one object leaves the others alone.
		public Material material {
			get {
				if (sharedMaterial.owner != this) m_material = new Material(m_material) { owner = this, name = m_material.name + " (Instance)" };
				return m_material;
			}
			set => m_material = value;
		}
	}

	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Mesh : Object {
		Vector3[] m_vertices = new Vector3[0], m_normals = new Vector3[0];
		Color32[] m_colors = new Color32[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];
		// Like Unity's, the arrays are copied in and out.
		public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set => m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		public Vector3[] normals { get => (Vector3[])m_normals.Clone(); set => m_normals = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		public Color32[] colors32 { get => (Color32[])m_colors.Clone(); set => m_colors = (Color32[])(value ?? new Color32[0]).Clone(); }
		public Vector2[] uv { get => (Vector2[])m_uv.Clone(); set => m_uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		public int[] triangles {
			get => (int[])m_triangles.Clone();
			set {
				foreach (int i in value ?? new int[0]) if (i < 0 || i >= m_vertices.Length) throw new ArgumentException("Mesh.triangles: index " + i + " is out of bounds (" + m_vertices.Length + " vertices).");
				m_triangles = (int[])(value ?? new int[0]).Clone();
			}
		}
		public void Clear() {
			m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_colors = new Color32[0]; m_uv = new Vector2[0]; m_triangles = new int[0];
		}
	}
}

// Stand-in for the Unity engine's UI (UnityEngine.UI): graphics (Text, Image, RawImage), mesh effects and VertexHelper; the mesh is built on request, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour {
		Color m_Color = Color.white;
		[NonSerialized] List<UIVertex> m_Stream;
		bool m_VertsDirty = true;

		public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
		public RectTransform rectTransform => transform as RectTransform;
		public virtual void SetVerticesDirty() => m_VertsDirty = true;
		public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : Rect.zero;

		// The triangle stream the canvas would draw (empty while inactive): OnPopulateMesh, then every mesh effect on the object in component order.
		// Rebuilt only after SetVerticesDirty, as Unity's canvas update does.
		public List<UIVertex> GetVertexStream() {
			if (!IsActive()) return new List<UIVertex>();
			if (m_VertsDirty || m_Stream == null) {
				using (var vh = new VertexHelper()) {
					OnPopulateMesh(vh);
					foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
					vh.GetUIVertexStream(m_Stream = new List<UIVertex>());
				}
				m_VertsDirty = false;
			}
			return new List<UIVertex>(m_Stream);
		}

		protected virtual void OnPopulateMesh(VertexHelper vh) {
			vh.Clear();
			Rect r = GetPixelAdjustedRect();
			AddQuad(vh, r.min, r.max, color, new Rect(0f, 0f, 1f, 1f));
		}
		protected static void AddQuad(VertexHelper vh, Vector2 min, Vector2 max, Color32 c, Rect uv) {
			int i = vh.currentVertCount;
			vh.AddVert(new Vector3(min.x, min.y), c, new Vector2(uv.xMin, uv.yMin));
			vh.AddVert(new Vector3(min.x, max.y), c, new Vector2(uv.xMin, uv.yMax));
			vh.AddVert(new Vector3(max.x, max.y), c, new Vector2(uv.xMax, uv.yMax));
			vh.AddVert(new Vector3(max.x, min.y), c, new Vector2(uv.xMax, uv.yMin));
			vh.AddTriangle(i, i + 1, i + 2);
			vh.AddTriangle(i + 2, i + 3, i);
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class TextGenerator {
		public int fontSizeUsedForBestFit { get; internal set; }
	}

	// Monospaced stand-in layout: each character is half the font size wide and a line is the font size high, wrapped at the rect's width.
	public class Text : MaskableGraphic {
		string m_Text = "";
		int m_FontSize = 14, m_MinSize = 10, m_MaxSize = 40;
		bool m_BestFit;

		public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
		public bool resizeTextForBestFit { get => m_BestFit; set { m_BestFit = value; SetVerticesDirty(); } }
		public int resizeTextMaxSize { get => m_MaxSize; set { m_MaxSize = value; SetVerticesDirty(); } }
		public TextGenerator cachedTextGenerator => new TextGenerator { fontSizeUsedForBestFit = SizeUsed() };

		// With best fit, the largest size from max down to min whose wrapped lines fit the rect's height.
		int SizeUsed() {
			if (!m_BestFit) return m_FontSize;
			Rect r = GetPixelAdjustedRect();
			for (int s = m_MaxSize; s > m_MinSize; s--) {
				Layout(s, r.width, out int lines);
				if (lines * s <= r.height) return s;
			}
			return m_MinSize;
		}
		List<(int col, int line)> Layout(int size, float width, out int lines) {
			var glyphs = new List<(int, int)>();
			int perLine = Math.Max(1, (int)(width / (size * 0.5f))), col = 0, line = 0;
			foreach (char c in m_Text) {
				if (c == '\n') { line++; col = 0; continue; }
				if (col == perLine) { line++; col = 0; }
				if (!char.IsWhiteSpace(c)) glyphs.Add((col, line));
				col++;
			}
			lines = line + 1;
			return glyphs;
		}
		protected override void OnPopulateMesh(VertexHelper vh) {
			vh.Clear();
			Rect r = GetPixelAdjustedRect();
			int size = SizeUsed();
			float w = size * 0.5f;
			foreach (var (col, line) in Layout(size, r.width, out _)) {
				Vector2 min = new Vector2(r.xMin + col * w, r.yMax - (line + 1) * size);
				// Each glyph quad gets UVs 0..1, unlike Unity, which maps it to that glyph in the
				// font texture.
				AddQuad(vh, min, min + new Vector2(w, size), color, new Rect(0f, 0f, 1f, 1f));
			}
		}
	}

	/// <summary>
	/// Image keeps the base quad with UVs 0..1 whatever its sprite, unlike Unity, which takes the
	/// UVs from the sprite's rect in its texture.
	/// </summary>
	public class Image : MaskableGraphic {
		Sprite m_Sprite;
		public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetVerticesDirty(); } }
	}

	public class RawImage : MaskableGraphic {
		Texture m_Texture;
		Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
		public Texture texture { get => m_Texture; set { m_Texture = value; SetVerticesDirty(); } }
		public Rect uvRect { get => m_UVRect; set { m_UVRect = value; SetVerticesDirty(); } }
		protected override void OnPopulateMesh(VertexHelper vh) {
			vh.Clear();
			Rect r = GetPixelAdjustedRect();
			AddQuad(vh, r.min, r.max, color, m_UVRect);
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour {
		public Graphic graphic => GetComponent<Graphic>();
		protected virtual void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
		protected virtual void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
		public abstract void ModifyMesh(VertexHelper vh);
		public virtual void ModifyMesh(Mesh mesh) {
			using (var vh = new VertexHelper(mesh)) {
				ModifyMesh(vh);
				vh.FillMesh(mesh);
			}
		}
	}

	// Vertex streams (position, colour, uv0, normal) and triangle indices, as Unity's.
	public class VertexHelper : IDisposable {
		readonly List<Vector3> m_Positions = new List<Vector3>(), m_Normals = new List<Vector3>();
		readonly List<Color32> m_Colors = new List<Color32>();
		readonly List<Vector2> m_Uv0s = new List<Vector2>();
		readonly List<int> m_Indices = new List<int>();

		public VertexHelper() { }
		public VertexHelper(Mesh m) {
			m_Positions.AddRange(m.vertices);
			Fill(m_Colors, m.colors32, UIVertex.simpleVert.color);
			Fill(m_Uv0s, m.uv, Vector2.zero);
			Fill(m_Normals, m.normals, Vector3.back);
			m_Indices.AddRange(m.triangles);
		}
		// Attributes the mesh lacks get the simple vertex's values.
		void Fill<T>(List<T> list, T[] values, T missing) {
			for (int i = 0; i < m_Positions.Count; i++) list.Add(i < values.Length ? values[i] : missing);
		}

		public int currentVertCount => m_Positions.Count;
		public void Clear() { m_Positions.Clear(); m_Normals.Clear(); m_Colors.Clear(); m_Uv0s.Clear(); m_Indices.Clear(); }
		public void Dispose() => Clear();

		public void PopulateUIVertex(ref UIVertex vertex, int i) {
			vertex.position = m_Positions[i]; vertex.color = m_Colors[i]; vertex.uv0 = m_Uv0s[i]; vertex.normal = m_Normals[i];
		}
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) {
			m_Positions.Add(position); m_Colors.Add(color); m_Uv0s.Add(uv0); m_Normals.Add(Vector3.back);
		}
		public void AddVert(UIVertex v) {
			m_Positions.Add(v.position); m_Colors.Add(v.color); m_Uv0s.Add(v.uv0); m_Normals.Add(v.normal);
		}
		public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
		// Appends the stream: every three vertices make a triangle.
		public void AddUIVertexTriangleStream(List<UIVertex> verts) {
			if (verts == null) return;
			foreach (UIVertex v in verts) { m_Indices.Add(m_Positions.Count); AddVert(v); }
		}
		// The vertices of each triangle in index order; the list is replaced.
		public void GetUIVertexStream(List<UIVertex> stream) {
			stream.Clear();
			foreach (int i in m_Indices) {
				UIVertex v = new UIVertex();
				PopulateUIVertex(ref v, i);
				stream.Add(v);
			}
		}
		public void FillMesh(Mesh mesh) {
			mesh.Clear();
			if (m_Positions.Count >= 65000) throw new ArgumentException("Mesh can not have more than 65000 vertices");
			mesh.vertices = m_Positions.ToArray();
			mesh.colors32 = m_Colors.ToArray();
			mesh.uv = m_Uv0s.ToArray();
			mesh.normals = m_Normals.ToArray();
			mesh.triangles = m_Indices.ToArray();
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): canvas parts (Canvas, CanvasGroup, CanvasRenderer, RectTransform, UIVertex); no layout pass or drawing.
namespace UnityEngine {
	public sealed class Canvas : Behaviour { }

	public sealed class CanvasGroup : Behaviour {
		float m_alpha = 1f;
		public float alpha { get => m_alpha; set => m_alpha = Mathf.Clamp01(value); }
	}

	public sealed class CanvasRenderer : Component {
		float m_alpha = 1f;
		public void SetAlpha(float alpha) => m_alpha = alpha;
		public float GetAlpha() => m_alpha;
	}

	// Replaces the plain Transform when added. Sizes follow Unity's anchor rules against the parent's rect.
	public sealed class RectTransform : Transform {
		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f), m_sizeDelta = new Vector2(100f, 100f);

		Rect ParentRect => m_parent is RectTransform p ? p.rect : Rect.zero;
		// In local space, with the pivot at the origin.
		public Rect rect {
			get {
				Vector2 size = m_sizeDelta + Vector2.Scale(ParentRect.size, m_anchorMax - m_anchorMin);
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}
	}

	public struct UIVertex {
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;
		public static UIVertex simpleVert => new UIVertex { position = Vector3.zero, normal = Vector3.back, color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero };
	}
}

// Stand-in for the Unity engine's UI (UnityEngine.UI): selectables (Button, Toggle, Slider), ScrollRect, layout group, navigation and colour blocks; state only, no input or layout pass.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public struct Navigation {
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}

	public struct ColorBlock {
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
		public static ColorBlock defaultColorBlock => new ColorBlock {
			normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255),
			pressedColor = new Color32(200, 200, 200, 255), disabledColor = new Color32(200, 200, 200, 128),
			colorMultiplier = 1f, fadeDuration = 0.1f
		};
	}

	public class Selectable : UIBehaviour {
		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable {
		/// <summary>
		/// Setting isOn here raises no value-changed event, unlike Unity's Toggle.
		/// </summary>
		public bool isOn { get; set; }
	}

	public class Slider : Selectable {
		float m_MinValue, m_MaxValue = 1f, m_Value;
		public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
		public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
		public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
	}

	public class ScrollRect : UIBehaviour {
		/// <summary>
		/// Both positions are stored exactly as given, with no clamp and no content moved, unlike
		/// Unity, whose ScrollRect computes them from the content and viewport bounds.
		/// </summary>
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; }
		public Vector2 normalizedPosition {
			get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
	}

	public class HorizontalLayoutGroup : UIBehaviour {
		public float spacing { get; set; }
	}
}

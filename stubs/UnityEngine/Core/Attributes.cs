// Stand-in for the Unity engine (UnityEngine): the inspector and component attributes the scripts carry.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity also has a three-type constructor; m_Type2 is never set here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class MultilineAttribute : PropertyAttribute {
		public readonly int lines;
		public MultilineAttribute() : this(3) { }
		public MultilineAttribute(int lines) { this.lines = lines; }
	}

	public class TooltipAttribute : PropertyAttribute {
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public string componentMenu { get; }
		public int componentOrder { get; }
		/// <summary>
		/// Unity also allows leaving out the order; this stub does not.
		/// </summary>
		public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
	}
}

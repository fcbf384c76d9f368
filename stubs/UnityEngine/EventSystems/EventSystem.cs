// Stand-in for the Unity engine's event system (UnityEngine.EventSystems): UIBehaviour, the EventSystem's selection state and its input modules (no pointer or key events are raised).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class EventSystem : UIBehaviour {
		static readonly List<EventSystem> systems = new List<EventSystem>();
		static EventSystem() { Engine.Resetting += () => systems.Clear(); }

		GameObject m_FirstSelected, m_CurrentSelected;
		BaseInputModule m_Module;

		// The first enabled event system.
		public static EventSystem current { get { foreach (EventSystem e in systems) if (e != null) return e; return null; } }
		public GameObject firstSelectedGameObject { get => m_FirstSelected; set => m_FirstSelected = value; }
		public GameObject currentSelectedGameObject => m_CurrentSelected;
		public bool sendNavigationEvents { get; set; } = true;
		public void SetSelectedGameObject(GameObject selected) => m_CurrentSelected = selected;

		void OnEnable() => systems.Add(this);
		void OnDisable() { systems.Remove(this); m_Module = null; }
		// As Unity's module switch: the first enabled input module on the object becomes current, and a newly
		// activated module selects firstSelectedGameObject when nothing is selected.
		void Update() {
			if (current != this) return;
			BaseInputModule module = null;
			foreach (BaseInputModule m in GetComponents<BaseInputModule>()) if (m.isActiveAndEnabled) { module = m; break; }
			if (module == m_Module) return;
			m_Module = module;
			if (module != null && m_CurrentSelected == null) m_CurrentSelected = m_FirstSelected;
		}
	}

	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour { }
	public class StandaloneInputModule : BaseInputModule { }
	public class TouchInputModule : BaseInputModule { }
}

// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (Invoke and coroutines).
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_go;
		internal Runtime.Messages msgs;
		// Lifecycle state: queued inside Build, Awake delivered, OnEnable delivered (not yet OnDisable), Start delivered.
		internal bool pending, awoken, live, started;

		public GameObject gameObject => m_go;
		public Transform transform => m_go?.m_tr;
		public string tag { get => m_go.tag; set => m_go.tag = value; }
		public bool CompareTag(string tag) => m_go.CompareTag(tag);
		internal override string GetName() => m_go != null ? m_go.name : m_name;
		internal override void SetName(string value) { if (m_go != null) m_go.name = value; else m_name = value ?? ""; }

		public Component GetComponent(Type type) => m_go.GetComponent(type);
		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T[] GetComponents<T>() => m_go.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => m_go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();

		public void SendMessage(string methodName) => m_go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component {
		internal bool m_enabled = true;

		public bool enabled { get => m_enabled; set => Runtime.SetEnabled(this, value); }
		public bool isActiveAndEnabled => m_enabled && m_go != null && m_go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			if (repeatRate <= 0.00001f) { Debug.LogError("Invoke repeat rate has to be larger than 0.00001F"); return; }
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}
		public void CancelInvoke() => Scheduler.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
		public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) {
			var m = Runtime.FindMethod(GetType(), methodName, null);
			if (m == null || m.GetParameters().Length > 0 || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Scheduler.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, c => ReferenceEquals(c.root, routine));
		public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, c => ReferenceEquals(c, routine));
		public void StopCoroutine(string methodName) => Scheduler.Stop(this, c => c.method == methodName);
		public void StopAllCoroutines() => Scheduler.Stop(this, c => true);

		public static void print(object message) => Debug.Log(message);
	}
}

// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (Invoke and coroutines).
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

		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T[] GetComponents<T>() => m_go.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>(false);
		public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>(false);
		public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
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
		/// <summary>
		/// Unity also has a no-argument IsInvoking; only the named form exists here.
		/// </summary>
		public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);

		/// <summary>
		/// Only the IEnumerator forms exist here; Unity also starts and stops coroutines by method
		/// name and stops them by Coroutine handle.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);
		public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, c => ReferenceEquals(c.root, routine));
		public void StopAllCoroutines() => Scheduler.Stop(this, c => true);
	}
}

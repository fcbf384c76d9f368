// Replacement for the ObjectPool library: pools of inactive copies of prefabs, handed out by Spawn and taken back by Recycle.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions {
	// Pooled copies wait, inactive, under a holder object of the current scene; a scene load
	// destroys the holder and so ends every pool, as with the usual scene-bound pool.
	static GameObject holder;
	static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

	static ObjectPoolExtensions() {
		Engine.Resetting += Clear;
	}

	static void Clear() {
		holder = null;
		pooled.Clear();
		spawned.Clear();
	}

	static Transform Holder {
		get {
			if (holder == null) {
				Clear();
				holder = new GameObject("ObjectPool");
			}
			return holder.transform;
		}
	}

	public static void CreatePool(this GameObject prefab, int initialPoolSize) {
		var parent = Holder;
		if (prefab == null || pooled.ContainsKey(prefab)) return;
		var list = pooled[prefab] = new List<GameObject>();
		if (initialPoolSize <= 0) return;
		bool active = prefab.activeSelf;
		prefab.SetActive(false);
		while (list.Count < initialPoolSize) {
			var copy = Object.Instantiate(prefab);
			copy.transform.SetParent(parent, true);
			list.Add(copy);
		}
		prefab.SetActive(active);
	}

	public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component {
		if (prefab != null) CreatePool(prefab.gameObject, initialPoolSize);
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position) {
		return Spawn(prefab, position, Quaternion.identity);
	}

	// A waiting copy is placed, then activated; without one a new copy is made at the place.
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject obj = null;
		if (Holder != null && pooled.TryGetValue(prefab, out var list)) {
			while (obj == null && list.Count > 0) {
				obj = list[0];
				list.RemoveAt(0);
			}
			if (obj == null) obj = Object.Instantiate(prefab, position, rotation);
			spawned[obj] = prefab;
		} else {
			obj = Object.Instantiate(prefab, position, rotation);
		}
		var t = obj.transform;
		t.SetParent(null, true);
		t.position = position;
		t.rotation = rotation;
		obj.SetActive(true);
		return obj;
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component {
		return Spawn(prefab.gameObject, position, rotation).GetComponent<T>();
	}

	// A copy handed out by a live pool goes back to it, inactive; anything else is destroyed.
	public static void Recycle(this GameObject obj) {
		if (obj == null) return;
		if (spawned.TryGetValue(obj, out var prefab) && holder != null) {
			spawned.Remove(obj);
			obj.transform.SetParent(holder.transform, true);
			obj.SetActive(false);
			pooled[prefab].Add(obj);
		} else {
			spawned.Remove(obj);
			Object.Destroy(obj);
		}
	}
}

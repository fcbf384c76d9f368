// Stand-in for the Unity engine (UnityEngine): Camera (main camera lookup and orthographic or perspective screen/world mapping).
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.474509805f, 0f);

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get {
				foreach (GameObject go in Runtime.LiveObjects())
					if (go.CompareTag("MainCamera")) { var c = go.GetComponent<Camera>(); if (c != null && c.m_enabled) return c; }
				return null;
			}
		}

		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);

		// Half the view height at a distance in front of the camera.
		float HalfHeight(float depth) => orthographic ? orthographicSize : Math.Abs(depth) * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 c = transform.position;
			float depth = position.z - c.z, hh = HalfHeight(depth), hw = hh * aspect;
			if (hh == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, depth);
			return new Vector3((position.x - c.x + hw) / (2f * hw) * Screen.width, (position.y - c.y + hh) / (2f * hh) * Screen.height, depth);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 c = transform.position;
			float hh = HalfHeight(position.z), hw = hh * aspect;
			return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * hw, c.y + (position.y / Screen.height * 2f - 1f) * hh, c.z + position.z);
		}
	}
}

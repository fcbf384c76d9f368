// Replacement for the ZestKit tween library (Prime31.ZestKit): a camera shake driven once per frame by a hidden runner.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.ZestKit {
	// A tween that the runner ticks once per frame until tick reports it done.
	public abstract class AbstractGoTween {
		public bool isRunning { get; private set; }

		public void start() {
			if (isRunning) return;
			isRunning = true;
			TweenRunner.Add(this);
		}

		// Returns true once the tween has finished.
		protected internal abstract bool tick();

		internal void Finish() { isRunning = false; }
	}

	public class CameraShakeTween : AbstractGoTween {
		Transform cameraTransform;
		float intensity, degradation;
		Vector3 direction, startPosition;

		public CameraShakeTween(Camera camera, float shakeIntensity = 0.3f, float shakeDegradation = 0.95f, Vector3 shakeDirection = default(Vector3)) {
			cameraTransform = camera != null ? camera.transform : null;
			intensity = shakeIntensity;
			degradation = shakeDegradation;
			direction = shakeDirection;
		}

		// Starts a shake, or makes a running one stronger when the new intensity is larger.
		// Degradation outside [0, 1) would never settle and becomes 0.98.
		public void shake(float shakeIntensity = 0.3f, float shakeDegradation = 0.95f, Vector3 shakeDirection = default(Vector3)) {
			if (cameraTransform == null) return;
			if (isRunning && Mathf.Abs(intensity) >= shakeIntensity) return;
			intensity = shakeIntensity;
			degradation = shakeDegradation < 0f || shakeDegradation >= 1f ? 0.98f : shakeDegradation;
			direction = shakeDirection;
			if (!isRunning) {
				startPosition = cameraTransform.position;
				start();
			}
		}

		// Each frame the camera sits at its start position plus an offset along the direction (or a
		// random one) scaled by the intensity, which flips sign and shrinks by the degradation.
		protected internal override bool tick() {
			if (cameraTransform == null) return true;
			if (Mathf.Abs(intensity) <= 0.01f) {
				cameraTransform.position = startPosition;
				return true;
			}
			Vector3 offset = direction != Vector3.zero ? direction.normalized
				: new Vector3(Random.Range(0f, 1f) - 0.5f, Random.Range(0f, 1f) - 0.5f, 0f);
			cameraTransform.position = startPosition + offset * intensity;
			intensity *= -degradation;
			return false;
		}
	}

	class TweenRunner : MonoBehaviour {
		static TweenRunner instance;
		static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

		static TweenRunner() {
			Engine.Resetting += () => { instance = null; tweens.Clear(); };
		}

		internal static void Add(AbstractGoTween tween) {
			if (instance == null) {
				var go = new GameObject("ZestKit");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TweenRunner>();
			}
			tweens.Add(tween);
		}

		void Update() {
			foreach (var t in tweens.ToArray()) {
				if (t.tick()) {
					tweens.Remove(t);
					t.Finish();
				}
			}
		}
	}
}

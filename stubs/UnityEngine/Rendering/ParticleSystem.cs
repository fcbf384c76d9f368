// Stand-in for the Unity engine (UnityEngine): ParticleSystem, which keeps its emitted particles (moved in a straight line, alive for their lifetime) without drawing them.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position, velocity;
			public float startSize, startLifetime;
			public Color32 startColor;
			internal double born;
		}

		readonly List<Particle> m_particles = new List<Particle>();
		int m_emitted;

		public float startLifetime { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) {
			Prune();
			m_particles.Add(new Particle { position = position, velocity = velocity, startSize = size, startLifetime = lifetime, startColor = color, born = Time.timeD });
			m_emitted++;
		}
		void Prune() => m_particles.RemoveAll(p => Time.timeD - p.born >= p.startLifetime);

		// Particles still alive (scaled time), and all ever emitted.
		public int particleCount { get { Prune(); return m_particles.Count; } }
		public int emitCount => m_emitted;
	}
}

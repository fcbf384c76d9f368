// Stand-in for the Unity engine (UnityEngine): LayerMask, a bit set of the 32 layers.
using System;

namespace UnityEngine {
	[Serializable]
	public struct LayerMask {
		int m_Mask;

		public static implicit operator int(LayerMask m) => m.m_Mask;
		public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
		public override string ToString() => m_Mask.ToString();
	}
}

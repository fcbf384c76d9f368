/*
 * Outlines a UI graphic by adding eight offset, recoloured copies of its vertices: four diagonal
 * and four along the axes. Both ModifyMesh overloads read the mesh as a triangle list, pass it
 * through ModifyVertices and write the grown list back. The setters mark the graphic's vertices
 * dirty so the next rebuild uses the new values.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/NicerOutline", 15)]
	public class NicerOutline : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get
			{
				return this.m_EffectColor;
			}
			set
			{
				this.m_EffectColor = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		public Vector2 effectDistance
		{
			get
			{
				return this.m_EffectDistance;
			}
			set
			{
				// Each axis is clamped to ±600, so (700, -900) becomes (600, -600); an unchanged
				// result returns without dirtying the graphic.
				if (value.x > 600f)
					value.x = 600f;
				if (value.x < -600f)
					value.x = -600f;
				if (value.y > 600f)
					value.y = 600f;
				if (value.y < -600f)
					value.y = -600f;
				
				if (this.m_EffectDistance == value)
					return;
				this.m_EffectDistance = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		public bool useGraphicAlpha
		{
			get
			{
				return this.m_UseGraphicAlpha;
			}
			set
			{
				this.m_UseGraphicAlpha = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			// Reserves room for twice the current count, while each pass appends end - start
			// vertices.
			int neededCapacity = verts.Count * 2;
			if (verts.Capacity < neededCapacity)
			{
				verts.Capacity = neededCapacity;
			}
			// Appends an unchanged copy of each vertex, then overwrites its slot with the shifted,
			// recoloured one, so the untouched vertices end up in the newest block.
			for (int i = start; i < end; i++)
			{
				UIVertex vertex = verts[i];
				verts.Add(vertex);
				Vector3 position = vertex.position;
				position.x += x;
				position.y += y;
				vertex.position = position;
				Color32 newColor = color;
				if (this.m_UseGraphicAlpha)
				{
					// Outline alpha is scaled by the source vertex alpha, read before the slot is
					// overwritten; 128 with a vertex alpha of 128 gives 16384 / 255 = 64.
					newColor.a = (byte)(newColor.a * verts[i].color.a / 255);
				}
				vertex.color = newColor;
				verts[i] = vertex;
			}
		}

		public override void ModifyMesh(Mesh mesh)
		{
			if (!this.IsActive())
			{
				return;
			}
			List<UIVertex> list = new List<UIVertex>();
			using (VertexHelper vertexHelper = new VertexHelper(mesh))
			{
				vertexHelper.GetUIVertexStream(list);
			}
			this.ModifyVertices(list);
			using (VertexHelper vertexHelper = new VertexHelper())
			{
				vertexHelper.AddUIVertexTriangleStream(list);
				vertexHelper.FillMesh(mesh);
			}
		}

		public void ModifyVertices(List<UIVertex> verts)
		{
			if (!this.IsActive())
			{
				return;
			}
			var text = GetComponent<Text>();
			float distanceScale = 1;
			if (text && text.resizeTextForBestFit)
			{
				// For example, a best-fit size of 20 with a maximum of 41 gives 20 / 40 = 0.5,
				// halving the offset.
				distanceScale = (float) text.cachedTextGenerator.fontSizeUsedForBestFit / (text.resizeTextMaxSize - 1);
			}
			float x = effectDistance.x * distanceScale;
			float y = effectDistance.y * distanceScale;

			int start = 0;
			int end = verts.Count;
			// Each pass works on the unmodified block left at the end by the one before. After
			// eight passes the shadows fill the front and the original glyphs come last, drawing
			// on top.
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, x, y);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, x, -y);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -x, y);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, -x, -y);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, x, 0);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, effectColor, start, verts.Count, -x, 0);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, 0, y);
			start = end;
			end = verts.Count;
			this.ApplyShadow(verts, this.effectColor, start, verts.Count, 0, -y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!this.IsActive())
			{
				return;
			}
			List<UIVertex> list = new List<UIVertex>();
			vh.GetUIVertexStream(list);
			this.ModifyVertices(list);
			// The list is now a full triangle stream, so the helper is cleared and refilled
			// instead of edited in place.
			vh.Clear();
			vh.AddUIVertexTriangleStream(list);
		}
	}
}

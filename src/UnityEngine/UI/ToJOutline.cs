/*
 * Outlines a UI graphic by stamping four copies of its mesh at the diagonal offsets (±x, ±y) of
 * effectDistance in the full effect color, then rebuilding the mesh from the grown vertex list.
 */
using System.Collections.Generic;
using UnityEngine.UI;


namespace UnityEngine.UI
{

	[AddComponentMenu("UI/ToJ Effects/ToJ Outline", 15)]
	public class ToJOutline : Shadow
	{
		protected ToJOutline()
		{ }

		/// <summary>
		/// Modify the UI element's mesh to make an outline.
		/// Uses 4 corners of shadow, instead of just 1.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh)
		{
			if(!IsActive())				
				return;
	
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

			var start = verts.Count;
			// Room for the original plus four copies, e.g. 60 vertices for 10 characters need a
			// capacity of 300.
			var neededCpacity = verts.Count * 5;
			if (verts.Capacity < neededCpacity)
				verts.Capacity = neededCpacity;

			var color = effectColor;
			var prevStart = 0;
			var prevEnd = verts.Count;
			ApplyShadowZeroAlloc(verts, color, prevStart, verts.Count,  effectDistance.x,  effectDistance.y);

			prevStart = prevEnd;
			var end =  verts.Count;
			ApplyShadowZeroAlloc(verts, color, prevStart, verts.Count,  effectDistance.x,  -effectDistance.y);
	
			prevStart = end;
			end = prevEnd = verts.Count;		
			ApplyShadowZeroAlloc(verts, color, prevStart, verts.Count,  -effectDistance.x,  effectDistance.y);
	
			prevStart = end;
			end = verts.Count;
			ApplyShadowZeroAlloc(verts, color, prevStart, verts.Count,  -effectDistance.x,  -effectDistance.y);

			//FIXING TEXT FANCY SHADER TO DON'T FLASH
			var text = GetComponent<Text>();
			if (text != null && text.material.shader == Shader.Find("Text Effects/Fancy Text"))
			{
				// Only the added outline vertices, the first Count - start entries, get uv1
				// cleared; the glyph vertices keep theirs for the Fancy Text shader.
				for (int i = 0; i < verts.Count - start; i++)
				{
					UIVertex vert = verts[i];
					vert.uv1 = new Vector2(0, 0);
					verts[i] = vert;
				}
			}

			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}

	}

}

/*
 * Draws a soft drop shadow under a Text by stamping nine translucent copies of its glyph quads:
 * one at the effect distance and eight more offset by blurSpread around it. ModifyMesh selects
 * either the last visible characters or the whole mesh, adds the shadow copies, then rebuilds the
 * mesh with the shadows placed before the glyphs.
 */
using System.Collections.Generic;
using UnityEngine.UI;


namespace UnityEngine.UI
{

	/// <summary>  
	/// Simple drop shadow effect, that puts a black shade of the text/image behind  
	/// everything. NOTE: As this uses the same technique as Unity's Shadow component,  
	/// so it isn't compatible with it, but should be used as a replacement!  
	/// </summary>  
	[AddComponentMenu("UI/ToJ Effects/Soft Shadow", 3)]
    [RequireComponent(typeof(Text))]
	public class SoftShadow : Shadow
	{

        [SerializeField]
        private float m_BlurSpread = 1f;

        public float blurSpread
        {
            get { return this.m_BlurSpread; }
            // Marking the vertices dirty makes the graphic rebuild and run ModifyMesh again with
            // the new spread.
            set
            {
                this.m_BlurSpread = value;
                if (this.graphic != null)
                {
                    this.graphic.SetVerticesDirty();
                }
            }
        }

        [SerializeField]
        private bool m_OnlyInitialCharactersDropShadow = true;

        public bool onlyInitialCharactersDropShadow
        {
            get { return this.m_OnlyInitialCharactersDropShadow; }
            set
            {
                this.m_OnlyInitialCharactersDropShadow = value;
                if (this.graphic != null)
                {
                    this.graphic.SetVerticesDirty();
                }
            }
        }

        protected SoftShadow()
		{ }


		/// <summary>  
		///   Modify the UI elements, to create a shadow should.  
		/// </summary>  
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;

			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

			var start = verts.Count;

			Text text = GetComponent<Text>();
			List<UIVertex> verts_to_shadow_up = new List<UIVertex>();
            if (onlyInitialCharactersDropShadow)
            {
                // Each visible character is a quad of two triangles, six vertices, taken from the
                // end of the stream; 5 visible characters give the last 30 vertices. GetRange
                // returns a separate list, so verts is left untouched.
                verts_to_shadow_up = verts.GetRange(start - text.cachedTextGenerator.characterCountVisible * 6, text.cachedTextGenerator.characterCountVisible * 6);

            }
            else
            {
                verts_to_shadow_up = verts;
            }


			var color = this.effectColor;
            // Nine copies overlap, so each one gets a quarter of the effect alpha, e.g. 0.8
            // becomes 0.2.
            color.a /= 4f;
			var start1 = 0;
			var end1 = verts_to_shadow_up.Count;
            ApplyShadowZeroAlloc(verts_to_shadow_up, color, start1, verts_to_shadow_up.Count, effectDistance.x, effectDistance.y);

            for(int i=-1; i<=1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    if(i!=0 || j != 0)
                    {
                        start1 = end1;
                        end1 = verts_to_shadow_up.Count;
                        // Shifts the offset by -1, 0 or +1 times blurSpread on each axis; with
                        // distance (1,-1) and spread 1, the copies cover x from 0 to 2 and y from
                        // -2 to 0.
                        ApplyShadowZeroAlloc(verts_to_shadow_up, color, start1, verts_to_shadow_up.Count, this.effectDistance.x + i*blurSpread, this.effectDistance.y + j * blurSpread);
                    }
                }
            }

            if (onlyInitialCharactersDropShadow)
            {
                // Removes the trailing characterCountVisible*6 vertices and appends the whole
                // original stream, so each glyph is drawn once after the shadows.
                verts_to_shadow_up.RemoveRange(verts_to_shadow_up.Count - text.cachedTextGenerator.characterCountVisible * 6, text.cachedTextGenerator.characterCountVisible * 6);
                verts_to_shadow_up.AddRange(verts);
            }

            //USING FANCY TEXT SHADER ON S_FONTS TO MAKE SHADOW IN TEXT
            if (text.material.shader == Shader.Find("Text Effects/Fancy Text"))
            {
                // The first Count - start vertices are the shadow copies; clearing their uv1 sets
                // them apart from the glyphs for the Fancy Text shader.
                for (int i = 0; i < verts_to_shadow_up.Count - start; i++)
                {
                    UIVertex vert = verts_to_shadow_up[i];
                    vert.uv1 = new Vector2(0, 0);
                    verts_to_shadow_up[i] = vert;
                }
            }

            vh.Clear();
			vh.AddUIVertexTriangleStream(verts_to_shadow_up);
		}

	}

}

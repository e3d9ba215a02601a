// Stand-in for Unity's UnityEngine.UI.Graphic (colour, material and raycast target of a UI element; nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;

        /// <summary>The material used when none is set: one shared blank placeholder named "Default UI Material".</summary>
        public static Material defaultGraphicMaterial
        {
            get { return Resources.Load<Material>("Default UI Material"); }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// As in Unity: reads the set material, or the default material when none is set (null restores the default look).
        /// </summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>Size the element to its content: nothing to measure in the stand-in.</summary>
        public virtual void SetNativeSize() { }
    }
}

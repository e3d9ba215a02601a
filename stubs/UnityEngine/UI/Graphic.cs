// Stand-in for Unity's UnityEngine.UI.Graphic (colour and material of a UI element; nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        private Material m_Material;

        /// <summary>
        /// As in Unity: reads the set material, or the default material (one shared blank placeholder named
        /// "Default UI Material") when none is set; null restores the default look.
        /// </summary>
        public Material material
        {
            get { return m_Material != null ? m_Material : Resources.Load<Material>("Default UI Material"); }
            set { m_Material = value; }
        }
    }
}

// Stand-in for Unity's UnityEngine.UI.Selectable (the interactable state of buttons and sliders).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Whether the element accepts input (no CanvasGroups in the stand-in).</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }
}

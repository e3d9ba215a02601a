// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and UIBehaviour (the base of the UI components).
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components: a MonoBehaviour whose IsActive() is isActiveAndEnabled.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>Only named so that PointerEventData has Unity's constructor; pointer events are sent by StandIn.</summary>
    public class EventSystem : UIBehaviour
    {
    }
}

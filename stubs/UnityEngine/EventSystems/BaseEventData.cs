// Stand-in for Unity's UnityEngine.EventSystems.AbstractEventData and BaseEventData.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual void Reset() { m_Used = false; }

        public virtual void Use() { m_Used = true; }

        public virtual bool used { get { return m_Used; } }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }

        /// <summary>The object currently selected (none in the stand-in unless set).</summary>
        public GameObject selectedObject { get; set; }
    }
}

// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (the handlers here read nothing from it).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}

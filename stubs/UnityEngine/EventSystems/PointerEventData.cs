// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Stand-in convenience: no event system is needed to make one.</summary>
        public PointerEventData() : base(null) { }

        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position { get; set; }

        /// <summary>Screen position where the press started.</summary>
        public Vector2 pressPosition { get; set; }

        /// <summary>Movement since the last event.</summary>
        public Vector2 delta { get; set; }

        /// <summary>Which mouse button (Left for a touch).</summary>
        public InputButton button { get; set; }

        public int pointerId { get; set; }

        public int clickCount { get; set; }

        /// <summary>The object that received the press.</summary>
        public GameObject pointerPress { get; set; }
    }
}

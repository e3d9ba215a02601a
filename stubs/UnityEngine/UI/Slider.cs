// Stand-in for Unity's UnityEngine.UI.Slider (range 0 to 1).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// <summary>The value, clamped between 0 and 1; setting a different value invokes onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (m_Value == newValue)
                    return;
                m_Value = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }
}

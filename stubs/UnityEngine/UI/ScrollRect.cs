// Stand-in for Unity's UnityEngine.UI.ScrollRect (its content; no dragging or inertia is simulated).
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        /// <summary>The scrolled content; the game moves it through content.anchoredPosition.</summary>
        public RectTransform content;
    }
}

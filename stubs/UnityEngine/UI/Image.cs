// Stand-in for Unity's UnityEngine.UI.Image.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>Unity sizes the RectTransform to the sprite; the placeholder sprites have no size, so nothing changes.</summary>
        public void SetNativeSize() { }
    }
}

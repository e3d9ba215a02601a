// Stand-in for Unity's UnityEngine.UI.Text (legacy UI text).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        /// <summary>The shown string; null is stored as "", as Unity does.</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}

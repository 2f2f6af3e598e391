// Stand-in for UnityEngine.UI.Text: holds its string and font settings; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Stores the string and settings only; unlike Unity's Text, changing text marks nothing dirty,
    /// and there is no font.
    /// </summary>
    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        int m_FontSize = 14;
        bool m_SupportRichText = true;
        bool m_ResizeTextForBestFit;
        float m_LineSpacing = 1f;

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                }
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public bool supportRichText
        {
            get { return m_SupportRichText; }
            set { m_SupportRichText = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_ResizeTextForBestFit; }
            set { m_ResizeTextForBestFit = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }
    }
}

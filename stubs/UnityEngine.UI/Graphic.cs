// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, VertexHelper, Image and Text (no drawing; state only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper : System.IDisposable
    {
        public void Clear() { }

        public void Dispose() { Clear(); }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Unity fills vh with this graphic's mesh on a rebuild; nothing is drawn here, so it stays empty.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private float m_LineSpacing = 1f;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }

        // Plain estimate (no font metrics): half an em per narrow character, a full em per wide (CJK) one.
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (var line in text.Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line) w += c < 0x1100 ? 0.5f : 1f;
                    if (w > widest) widest = w;
                }
                return widest * fontSize;
            }
        }

        public float preferredHeight
        {
            get { return text.Split('\n').Length * fontSize * lineSpacing * 1.15f; }
        }
    }
}

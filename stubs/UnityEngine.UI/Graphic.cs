// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, VertexHelper, Image and Text (no drawing; state only).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper : System.IDisposable
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<Color> colors = new List<Color>();
        private readonly List<Vector2> uvs = new List<Vector2>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount { get { return positions.Count; } }
        public int currentIndexCount { get { return indices.Count; } }

        public void Clear()
        {
            positions.Clear(); colors.Clear(); uvs.Clear(); indices.Clear();
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv0)
        {
            positions.Add(position); colors.Add(color); uvs.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0); indices.Add(idx1); indices.Add(idx2);
        }

        // For Shadow/Outline: appends a copy of the first vertCount vertices and indexCount indices, moved and recoloured.
        internal void AddOffsetCopy(int vertCount, int indexCount, Vector3 offset, Color color, bool keepVertexAlpha)
        {
            int first = positions.Count;
            for (int i = 0; i < vertCount; i++)
            {
                var c = color;
                if (keepVertexAlpha) c.a *= colors[i].a;
                AddVert(positions[i] + offset, c, uvs[i]);
            }
            for (int i = 0; i < indexCount; i++) indices.Add(first + indices[i]);
        }

        public void Dispose() { Clear(); }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Nothing is drawn: dirty marks have no effect.
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetMaterialDirty() { }

        // Unity fills vh with this graphic's mesh on a rebuild; nothing is drawn here, so it stays empty.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private float m_FillAmount = 1f;
        private Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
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

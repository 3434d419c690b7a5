// Stand-in for UnityEngine.UI.BaseMeshEffect, Shadow and Outline (copies of the mesh offset and tinted).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }

        // Adds a copy of the first vertCount vertices (and indexCount indices) moved by (x, y) in the effect colour.
        protected void AddShadowCopy(VertexHelper vh, int vertCount, int indexCount, float x, float y)
        {
            vh.AddOffsetCopy(vertCount, indexCount, new Vector3(x, y, 0f), effectColor, useGraphicAlpha);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            AddShadowCopy(vh, vh.currentVertCount, vh.currentIndexCount, effectDistance.x, effectDistance.y);
        }
    }

    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            int verts = vh.currentVertCount, indices = vh.currentIndexCount;
            AddShadowCopy(vh, verts, indices, effectDistance.x, effectDistance.y);
            AddShadowCopy(vh, verts, indices, effectDistance.x, -effectDistance.y);
            AddShadowCopy(vh, verts, indices, -effectDistance.x, effectDistance.y);
            AddShadowCopy(vh, verts, indices, -effectDistance.x, -effectDistance.y);
        }
    }
}

// Stand-in for UnityEngine.UI.ScrollRect: dragging moves the content inside the view, kept within its bounds (no inertia).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;

        private Vector2 pointerStart;
        private Vector3 contentStart;
        private bool dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        /// <summary>
        /// This is always the scroll rect's own transform, whereas Unity uses the assigned viewport
        /// when there is one and falls back to its own transform only otherwise.
        /// </summary>
        private RectTransform viewRect { get { return transform as RectTransform; } }

        // Along axis 0 (x) or 1 (y): the content's size, the view's size, and the content's and view's min edges in the view's space.
        private void Bounds(int axis, out float contentSize, out float viewSize, out float contentMin, out float viewMin)
        {
            Rect c = m_Content.rect, v = viewRect.rect;
            contentSize = axis == 0 ? c.width : c.height;
            viewSize = axis == 0 ? v.width : v.height;
            float pos = axis == 0 ? m_Content.localPosition.x : m_Content.localPosition.y;
            contentMin = pos - (axis == 0 ? m_Content.pivot.x : m_Content.pivot.y) * contentSize;
            viewMin = -(axis == 0 ? viewRect.pivot.x : viewRect.pivot.y) * viewSize;
        }

        private float GetNormalized(int axis)
        {
            if (m_Content == null || viewRect == null) return 0f;
            Bounds(axis, out float contentSize, out float viewSize, out float contentMin, out float viewMin);
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize)) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalized(float value, int axis)
        {
            if (m_Content == null || viewRect == null) return;
            Bounds(axis, out float contentSize, out float viewSize, out float contentMin, out float viewMin);
            float shift = viewMin - value * (contentSize - viewSize) - contentMin;
            if (Mathf.Abs(shift) <= 0.01f) return;
            var p = m_Content.localPosition;
            if (axis == 0) p.x += shift; else p.y += shift;
            SetContentPosition(p);
        }

        private void SetContentPosition(Vector3 p)
        {
            if (p == m_Content.localPosition) return;
            m_Content.localPosition = p;
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            pointerStart = eventData.position;
            contentStart = m_Content.localPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // The content moves by the raw screen-space pointer delta and stops hard at the
            // bounds, whereas Unity turns the pointer into the view's local space and by default
            // lets the content stretch elastically past its edges.
            if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 moved = eventData.position - pointerStart;
            var p = contentStart;
            if (m_Horizontal) p.x = contentStart.x + ClampMove(0, moved.x);
            if (m_Vertical) p.y = contentStart.y + ClampMove(1, moved.y);
            SetContentPosition(p);
        }

        // The move from the drag start along one axis, limited so the content keeps covering the view.
        private float ClampMove(int axis, float move)
        {
            var now = m_Content.localPosition;
            m_Content.localPosition = contentStart;
            Bounds(axis, out float contentSize, out float viewSize, out float contentMin, out float viewMin);
            m_Content.localPosition = now;
            if (contentSize <= viewSize) return 0f;
            float newMin = Mathf.Clamp(contentMin + move, viewMin - (contentSize - viewSize), viewMin);
            return newMin - contentMin;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // This only clears the drag flag, whereas with Unity's default settings inertia keeps
            // the content moving after release.
            dragging = false;
        }
    }
}

// Stand-in for UnityEngine.EventSystems.UIBehaviour and EventSystem (with a static Tap, the taps the player sends).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        [SerializeField] private int m_DragThreshold = 10;
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            // Disabling the current system leaves current null even while another is enabled,
            // unlike Unity, where the next enabled EventSystem becomes current.
            if (current == this) current = null;
            base.OnDisable();
        }

        private static PointerEventData NewPointer(GameObject go, Vector2 position)
        {
            var data = new PointerEventData(current)
            {
                pointerId = -1,
                button = PointerEventData.InputButton.Left,
                position = position,
                pressPosition = position,
                pointerEnter = go,
                rawPointerPress = go,
                pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = position },
            };
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            return data;
        }

        private static bool IsUI(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t is RectTransform) return true;
            return false;
        }

        // A world object is hit through its Collider2D (Physics2DRaycaster): not when every one it has is disabled.
        private static bool CollidersOff(GameObject go)
        {
            var cols = go.GetComponents<Collider2D>();
            foreach (var c in cols) if (c.enabled) return false;
            return cols.Length > 0;
        }

        // A tap on go: pointer down, up and click, each to the first object up the parent chain that handles it.
        public static void Tap(GameObject go)
        {
            // Unlike input through Unity's raycasters, nothing in front blocks the tap and a UI
            // Graphic's raycast target setting is not checked.
            if (go == null || !go.activeInHierarchy || (!IsUI(go) && CollidersOff(go))) return;
            var data = NewPointer(go, go.transform.position);
            data.eligibleForClick = true;
            data.clickCount = 1;
            data.clickTime = Time.realtimeSinceStartup;
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
        }
    }
}

// Stand-in for UnityEngine.EventSystems.UIBehaviour and EventSystem (with the contract's static Tap and Drag).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        // True while Tap/Drag sends its events to an object under a RectTransform (a UI object).
        private static bool pointerOverUI;

        [SerializeField] private int m_DragThreshold = 10;
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        public bool IsPointerOverGameObject() { return pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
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
            if (go == null || !go.activeInHierarchy || (!IsUI(go) && CollidersOff(go))) return;
            var data = NewPointer(go, go.transform.position);
            pointerOverUI = IsUI(go);
            try
            {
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
            finally { pointerOverUI = false; }
        }

        // A drag over go from one position to another, in Unity's order: down, begin-drag, drag, up, end-drag (no click).
        public static void Drag(GameObject go, Vector2 from, Vector2 to)
        {
            if (go == null || !go.activeInHierarchy) return;
            var data = NewPointer(go, from);
            pointerOverUI = IsUI(go);
            try
            {
                data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                data.dragging = true;
                if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.delta = to - from;
                data.position = to;
                if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
                if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                data.dragging = false;
                data.pointerDrag = null;
                data.pointerPress = null;
            }
            finally { pointerOverUI = false; }
        }
    }
}

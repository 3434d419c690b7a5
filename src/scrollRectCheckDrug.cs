/*
 * Sets gameManager.instance.isShowUI to true on every drag event over this scroll area and back to
 * false when the drag ends, so code reading that flag can tell a drag is in progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class scrollRectCheckDrug : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
     public void OnBeginDrag (PointerEventData data) {
        gameManager.instance.isShowUI = true;
    }
    public void OnDrag (PointerEventData data) {
        gameManager.instance.isShowUI = true;
    }
    public void OnEndDrag (PointerEventData data) {
        gameManager.instance.isShowUI = false;
    }
}

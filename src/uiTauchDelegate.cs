/*
 * Sets the game manager's isShowUI flag while a pointer is held down on this UI element and clears
 * it on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class uiTauchDelegate : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public void OnPointerDown(PointerEventData data)
	{
		gameManager.instance.isShowUI = true;
	}

	public void OnPointerUp(PointerEventData data)
	{
		gameManager.instance.isShowUI = false;
	}
}

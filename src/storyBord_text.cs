/*
 * Holds one story text box. showText stops any running text coroutine and writes the whole string
 * immediately, whether or not noMove is set. A pointer press, when showTxtString holds text, stops
 * the coroutine, writes that string and clears it. txtSpeed is set per page by storyBord_contents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class storyBord_text : MonoBehaviour,IPointerDownHandler {

    public float txtSpeed;

    [SerializeField]
    Text storyTxt;

    string showTxtString = string.Empty;
    Coroutine showTxtCoroutine;
    /// <summary>
    /// Cleared on each enable so a reactivated box doesn't flash the previous page's text.
    /// </summary>
    void OnEnable() {
        storyTxt.text = string.Empty;
    }
	

	public void OnPointerDown (PointerEventData eventData) {
        //  返却するテキストが無い場合は 弾いとける
        if (showTxtString == string.Empty) { return; }

        if (showTxtCoroutine != null) {
            StopCoroutine(showTxtCoroutine);
        }
        storyTxt.text = showTxtString;
        showTxtString = string.Empty;
    }

    public void showText(string text, bool noMove = false) {
        if(showTxtCoroutine!= null) {
            StopCoroutine(showTxtCoroutine);
        }

        //  いっきに表示する場合
        if (noMove) {
            storyTxt.text = text;
            return;
        }else {
            storyTxt.text = text;
        }
    }
}

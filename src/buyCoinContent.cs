/*
 * Forwards a click on its buy button to btnClickAction with this entry's myID, so one handler can
 * serve many entries; the owner assigns both before the first click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class buyCoinContent : MonoBehaviour
{
    [HideInInspector]
    public int myID;
    public Text itemNameTxt;
    public Text itemPriceTxt;
    /// <summary>
    /// これが買うボタン
    /// </summary>
    public Button btn;
    public GameObject loading;
    public UnityAction<int> btnClickAction;

    private void Awake()
    {
        // btn.onClickのオンクリックイベントを受け取りやすくする
        btn.onClick.AddListener(() =>
        {
            btnClickAction(myID);
        });
    }
}

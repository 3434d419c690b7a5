/*
 * Shared popup frame: init parents one contents object into inner and optionally shows the coin
 * balance, show activates it and registers it for the Android back button, and disabling returns
 * the contents to pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class popUp : MonoBehaviour,IAndroidBackBtnHandler {
    [SerializeField] GameObject inner;
    [SerializeField] public Button btn;
    [SerializeField] GameObject pool;
    [SerializeField] GameObject hasMoneyWrap;
    [SerializeField] Text hasMoneyTxt;
    GameObject contents;
	void Awake(){
		btn.onClick.AddListener (hidePopUp);
	}

	public void init(GameObject _contents,bool showHasMoney = false){
        // Only logged; the earlier contents are replaced without being returned to pool.
        if(null != contents){
            Debug.LogError("class popUp : contetns内が空じゃないのに呼び出してるよ");
        }
		contents = _contents;
		contents.transform.SetParent (inner.transform,false);
        hasMoneyWrap.SetActive(showHasMoney);
        if(showHasMoney){
            hasMoneyTxt.text = string.Format("{0} {1:#,0}",nekoLangs.YOU_HAVE_COINS_1.load(),gameManager.instance.money);
        }
	}

    public void showMoney(){
        hasMoneyTxt.text = string.Format("{0} {1:#,0}",nekoLangs.YOU_HAVE_COINS_1.load(),gameManager.instance.money);
    }
	public void show(){
        androidBackBtnClient.add(this);
		gameObject.SetActive(true);
	}
	public void hidePopUp(){
		androidBackBtnClient.remove(this);
    }
    public void remove(){
        gameObject.SetActive(false);
	}

    /// <summary>
    /// Clearing contents here lets the next init attach new contents without the error.
    /// </summary>
    private void OnDisable() {
        if(null == contents) return;
        contents.transform.SetParent(pool.transform,false);
        contents = null;
    }
}

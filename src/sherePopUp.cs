/*
 * Shows a balloon message with one action button and a close button, and takes part in Android
 * back-button handling. setUpAndShow clears old listeners and wires the optional callbacks. It
 * makes closing call hide, which deregisters from androidBackBtnClient. remove clears listeners
 * and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;


public class sherePopUp : MonoBehaviour ,IAndroidBackBtnHandler{

	public void setUpAndShow(string balloonTxt,string shareBtnTxt=null,UnityEngine.Events.UnityAction btnCallBack=null,UnityEngine.Events.UnityAction closeCallBack=null){

		// A null label falls back to "OK".
		shareTxtRender.text = shareBtnTxt == null ? "OK": shareBtnTxt;

		balloonTxtRender.text = balloonTxt;
		init ();
		if (btnCallBack != null) {
			shareBtn.onClick.AddListener (btnCallBack);
		}

		if (closeCallBack != null) {
			closeBtn.onClick.AddListener (closeCallBack);
		}

		// Added after closeCallBack so the caller's callback runs before deregistration.
		closeBtn.onClick.AddListener (hide);
		 	
		this.gameObject.SetActive (true);

        androidBackBtnClient.add(this);
	}

	[SerializeField] Button closeBtn;
	[SerializeField] Button shareBtn;
	[SerializeField] Text shareTxtRender;
	[SerializeField] Text balloonTxtRender;

	void init(){
		shareBtn.onClick.RemoveAllListeners ();
		closeBtn.onClick.RemoveAllListeners ();
	}

	public void remove(){
		init ();
		this.gameObject.SetActive (false);
	}

    public void hide() {
        androidBackBtnClient.remove(this);
    }

}

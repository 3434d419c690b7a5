/*
 * Works like the share popup but with a localized show-story label, loaded from
 * nekoLangs.SHOW_STORY on Start and again on every setUpAndShow. It registers with
 * androidBackBtnClient in OnEnable, so each activation registers it. hide, added as the last close
 * listener, deregisters it.
 */
using UnityEngine;
using UnityEngine.UI;
using Valsara.lang;

public class showSubStoryPopUp : MonoBehaviour,IAndroidBackBtnHandler {
    [SerializeField]
    Button closeBtn;
    [SerializeField]
    Button shareBtn;

    [SerializeField]
    Text showStoryBtnTxt;
    [SerializeField]
    Text balloonTxtRender;

    private void Start() {
        
        showStoryBtnTxt.text = nekoLangs.SHOW_STORY.load();
        
    }

    void OnEnable () {
		androidBackBtnClient.add (this);
	}

	public void setUpAndShow(string balloonTxt,UnityEngine.Events.UnityAction btnCallBack=null,UnityEngine.Events.UnityAction closeCallBack=null){		
		balloonTxtRender.text = balloonTxt;
		// Clearing first stops callbacks from an earlier showing from stacking on the buttons.
		init ();
		if (btnCallBack != null) {
			shareBtn.onClick.AddListener (btnCallBack);
		}

		if (closeCallBack != null) {
			closeBtn.onClick.AddListener (closeCallBack);
		}
		closeBtn.onClick.AddListener (hide);
		this.gameObject.SetActive (true);

		showStoryBtnTxt.text = nekoLangs.SHOW_STORY.load();


    }

	void init(){
		shareBtn.onClick.RemoveAllListeners ();
		closeBtn.onClick.RemoveAllListeners ();
	}

	public void remove(){
		init ();
		this.gameObject.SetActive (false);
	}

	public void hide() {
		androidBackBtnClient.remove (this);
	}




}

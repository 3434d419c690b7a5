/*
 * Runs a share-target chooser: each of the four buttons raises clickEvent with its own shareType.
 * nowLoading disables those buttons and shows a spinner while a share runs. The close button is
 * ignored while loading; otherwise destroyBox detaches every button listener, clears clickEvent
 * and destroys the box, which otherwise survives scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class shareChooseBox : MonoBehaviour {

	[SerializeField]
	public Image nowLoadingRender;
	[SerializeField]
	public Button closeBtn;

	public enum shareType { TWITTER, FACEBOOK,LINE,OTHER};
	bool isNowLoading=false;

	/// <summary>
	/// Starts as an empty handler so clicks can raise it with no subscribers; destroyBox removes
	/// the button listeners in the same step it nulls this.
	/// </summary>
	public event Action<shareType> clickEvent = (shareType a) => { };

	public Button twitterBtn;
	public Button lineBtn;
	public Button facebookBtn;
	public Button otherBtn;

	void Awake () {
		nowLoadingRender.gameObject.SetActive (false);

		closeBtn.onClick.AddListener(closeClickBtn);

		DontDestroyOnLoad (gameObject);

		twitterBtn.onClick.AddListener (()=>clickEvent(shareType.TWITTER));
		lineBtn.onClick.AddListener (()=>clickEvent(shareType.LINE));
		facebookBtn.onClick.AddListener (()=>clickEvent(shareType.FACEBOOK));
		otherBtn.onClick.AddListener (()=>clickEvent(shareType.OTHER));
	}
	public void nowLoading(bool isStart){
		isNowLoading = isStart;
		// closeBtn is left interactable here; closing during loading is blocked by the
		// isNowLoading check in closeClickBtn instead.
		setAllBtnIntaractive (!isStart);
		nowLoadingRender.gameObject.SetActive (isStart);
	}
	public void setAllBtnIntaractive(bool isActive){
		twitterBtn.interactable = isActive;
		lineBtn.interactable = isActive;
		facebookBtn.interactable = isActive;
		otherBtn.interactable = isActive;
	}
	void closeClickBtn(){		
		if (isNowLoading) {
			return;
		}
		destroyBox ();
	}
	
	public void destroyBox(){
		twitterBtn.onClick.RemoveAllListeners ();
		lineBtn.onClick.RemoveAllListeners ();
		facebookBtn.onClick.RemoveAllListeners ();
		otherBtn.onClick.RemoveAllListeners ();
		clickEvent = null;
		Destroy (this.gameObject);
	}
}

// Stands in for the Android adapter: the device's toast is a Text on this object until the native side calls Dismiss after the toast's time; the alert dialog is its message (a Text on this object) and a button that calls Dismiss.
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class AndroidNativeMessageAdapter : NativeMessageAdapter
{
	public static readonly string BUTTON_NAME = "AlertButton";

	// Android's short toast stays about 2 s
	static readonly float TOAST_SECONDS = 2f;

	public override void ShowToast( String message ){
		Debug.Log( "ShowToast:" + message );
		gameObject.AddComponent< Text >().text = message;
		StartCoroutine( dismissLater() );
	}

	IEnumerator dismissLater(){
		yield return new WaitForSeconds( TOAST_SECONDS );
		Dismiss();
	}

	// The alert stays until its button is pressed; the button runs the callback through Dismiss.
	public override void ShowAlert( String message, Action callback ){
		this.callback = callback;
		Debug.Log( "ShowAlert:" + message );
		gameObject.AddComponent< Text >().text = message;
		GameObject btnObj = new GameObject( BUTTON_NAME );
		btnObj.transform.SetParent( transform, false );
		btnObj.AddComponent< Button >().onClick.AddListener( Dismiss );
	}
}

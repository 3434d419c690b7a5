// Stands in for the Android adapter: the device's toast and alert dialog are its log here, and the alert's button calls Dismiss.
using UnityEngine;
using UnityEngine.UI;
using System;

public class AndroidNativeMessageAdapter : NativeMessageAdapter
{
	public static readonly string BUTTON_NAME = "AlertButton";

	public override void ShowToast( String message ){
		Debug.Log( "ShowToast:" + message );
		Dismiss();
	}

	// The alert stays until its button is pressed; the button runs the callback through Dismiss.
	public override void ShowAlert( String message, Action callback ){
		this.callback = callback;
		Debug.Log( "ShowAlert:" + message );
		GameObject btnObj = new GameObject( BUTTON_NAME );
		btnObj.transform.SetParent( transform, false );
		btnObj.AddComponent< Button >().onClick.AddListener( Dismiss );
	}
}

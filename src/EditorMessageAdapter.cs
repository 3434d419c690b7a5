/*
 * Logs messages to the Unity console instead of showing them, then dismisses at once, so an
 * alert's callback runs immediately.
 */
using UnityEngine;
using System;

public class EditorMessageAdapter : NativeMessageAdapter
{
	public override void ShowToast( String message ){
		Debug.Log( "ShowToast:" + message );
		Dismiss();
	}
	
	public override void ShowAlert( String message, Action callback ){
		this.callback = callback;
		Debug.Log( "ShowAlert:" + message );
		Dismiss();
	}
}

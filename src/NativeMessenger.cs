/*
 * Static entry point for toasts and alerts. Each call creates a new GameObject named from
 * OBJECT_NAME plus an increasing counter, adds an AndroidNativeMessageAdapter to it, and forwards
 * the message, so every message gets its own object.
 */
using UnityEngine;
using System;

public class NativeMessenger{
	private static int counter = 0;

	public static void ShowToast( String message ){
		NativeMessageAdapter adapter = factory();
		if(adapter != null){
			adapter.ShowToast( message );
		}
	}

	public static void ShowAlert( String message, Action callback ){
		NativeMessageAdapter adapter = factory();
		if(adapter != null){
			adapter.ShowAlert( message, callback );
		}
	}

	private static NativeMessageAdapter factory(){
		GameObject go = new GameObject( NativeMessageAdapter.OBJECT_NAME + "_" + counter++ );
		return go.AddComponent< AndroidNativeMessageAdapter >();
	}
}

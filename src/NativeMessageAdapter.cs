/*
 * Subclasses show the message. Calling Dismiss runs any stored alert callback and then destroys
 * the component's GameObject, which ends that message's lifetime.
 */
using System;
using UnityEngine;

/**
 * プラットフォーム毎に必要なネイティブAPI実装をラップするアダプタクラス.
 */
public abstract class NativeMessageAdapter : MonoBehaviour
{
	public static readonly string OBJECT_NAME = "NativeMessenger";
	protected static readonly string METHOD_NAME = "Dismiss";
	protected Action callback;

	/** Toast 表示 */
	public abstract void ShowToast( String message );

	/** Dialog 表示 */
	public abstract void ShowAlert( String message, Action callback );

	/** このゲームオブジェクトを破棄する */
	public void Dismiss(){
		if(callback != null){
			callback() ;
		}
		Destroy( this.gameObject );
	}
}

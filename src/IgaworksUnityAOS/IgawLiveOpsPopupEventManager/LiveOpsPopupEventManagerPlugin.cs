/*
 * Creates the Java popup event manager of the LiveOps SDK on Android. It passes the current Unity
 * activity and a proxy around the given listener, so popup callbacks from Java reach the Unity
 * listener.
 */
using UnityEngine;

namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{ 
    internal class LiveOpsPopupEventManagerPlugin
    {
        private AndroidJavaObject popupEventMgrAndroidObject;

        public LiveOpsPopupEventManagerPlugin(IgawLiveOpsPopupUnityEventListener listener)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 

            // The activity comes first and the listener proxy second.
            popupEventMgrAndroidObject = new AndroidJavaObject("com.igaworks.unity.plugin.IgawLiveOpsPopupEventManager", jo, new AJPLiveOpsPopupUnityEventListener(listener));
            
        }
    }
}

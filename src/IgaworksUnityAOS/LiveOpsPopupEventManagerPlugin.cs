/*
 * Builds the Android-side LiveOps popup event manager from the current Unity activity and a proxy
 * around the given listener. The resulting Java object is kept in a field for this plugin's
 * lifetime.
 */
using UnityEngine;

namespace IgaworksUnityAOS
{ 
    internal class LiveOpsPopupEventManagerPlugin
    {
        private AndroidJavaObject popupEventMgrAndroidObject;

        public LiveOpsPopupEventManagerPlugin(IgawLiveOpsPopupUnityEventListener listener)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 

            // Creating the object needs a running Unity player activity.
            popupEventMgrAndroidObject = new AndroidJavaObject("com.igaworks.unity.plugin.IgawLiveOpsPopupEventManager", jo, new AJPLiveOpsPopupUnityEventListener(listener));
            
        }

    }

}

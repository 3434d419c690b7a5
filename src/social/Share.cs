// The share facade shareManager calls: each post goes to the platform's share manager, chosen by Application.platform (the dummy one where there is no native sharing).
using System;
using UnityEngine;

namespace social {
    public static class Share {
        /// <summary>
        /// Created on the first call and reused after that. The "SharingProxy" object survives
        /// scene loads through DontDestroyOnLoad.
        /// </summary>
        private static MonoBehaviour manager;

        private static SharingProxy proxy() {
            if (manager == null) {
                GameObject obj = new GameObject("SharingProxy");
                UnityEngine.Object.DontDestroyOnLoad(obj);
                // Android and iPhone get their native managers. Every other platform, including
                // the editor, gets OtherShareManager.
                switch (Application.platform) {
                    case RuntimePlatform.Android: manager = obj.AddComponent<AndroidShareManager>(); break;
                    case RuntimePlatform.IPhonePlayer: manager = obj.AddComponent<IOSShareManager>(); break;
                    default: manager = obj.AddComponent<OtherShareManager>(); break;
                }
            }
            // Casting requires each of the three managers to implement SharingProxy.
            return (SharingProxy)manager;
        }

        /// <summary>
        /// Each post goes through proxy(), so the first call of any kind creates the manager.
        /// </summary>
        public static void Twitter(string filePath, string message, Action<Result> callback = null) {
            proxy().Twitter(filePath, message, callback);
        }

        public static void Facebook(string filePath, string message, Action<Result> callback = null) {
            proxy().Facebook(filePath, message, callback);
        }

        public static void Global(string filePath, string message, Action<Result> callback = null) {
            proxy().Global(filePath, message, callback);
        }
    }
}

/*
 * Lazy singleton: the first access to instance creates a GameObject holding this component, kept
 * across scene loads. update_firstFixed does nothing.
 */
namespace valsara {
    using UnityEngine;
    using UnityEngine.UI;
    using common;

    public class updateManager : MonoBehaviour {
        static updateManager _instance;
        public static updateManager instance {
            get {
                if (_instance == null) {
                    GameObject go = new GameObject("updateManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<updateManager>();
                }
                return _instance;
            }
        }

        public void update_firstFixed() {
        }
    }
}

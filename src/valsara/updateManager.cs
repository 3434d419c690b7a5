namespace valsara {
    using UnityEngine;
    using UnityEngine.UI;
    using common;

    public class updateManager : MonoBehaviour {
        static updateManager _instantiate;
        public static updateManager instantiate {
            get {
                if (_instantiate == null) {
                    GameObject go = new GameObject("updateManager");
                    DontDestroyOnLoad(go);
                    go.AddComponent<updateManager>();
                    _instantiate = go.GetComponent<updateManager>();
                }
                return _instantiate;
            }
        }

        public void update_firstFixed() {
        }
    }
}

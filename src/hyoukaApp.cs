/*
 * Opens a URL and runs the success callback when the app resumes after a pause that came after
 * show. Fail listeners are held in a serializable UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class hyoukaApp : MonoBehaviour {
    [HideInInspector] public UnityAction succsessCallBack;

    [System.Serializable]
    public class failCallBackEvent : UnityEvent<failType> { }
    public failCallBackEvent failCallBack;

    public enum failType {
        noNetwork
    }

    bool startAction = false;
    bool closeApp = false;

    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            closeApp = true;
        } else if (!pauseStatus && startAction && closeApp) {
            succsessCallBack();
            startAction = false;
            closeApp = false;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void init() {
        startAction = false;
        closeApp = false;
        succsessCallBack = null;

        failCallBack.RemoveAllListeners();
    }

    public void show(string URL, UnityAction success, UnityAction<failType> fail = null) {
        // With no network, fail gets noNetwork at once and no state is touched.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            if (fail != null) {
                fail(failType.noNetwork);
            }
            return;
        }
        // init drops the earlier success callback and every fail listener, so only the latest show
        // is tracked.
        init();

        succsessCallBack = success;
        if(fail != null) {
            failCallBack.AddListener(fail);
        }
       startAction = true;
        Application.OpenURL(URL);



    }


}

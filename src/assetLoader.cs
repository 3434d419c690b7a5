/*
 * Wraps AssetBundleManager in a singleton that persists across scenes: it sets the bundle server
 * URL, initializes the manifest once and loads typed assets from bundles. Both load coroutines
 * first check network reachability. They start Initialize only if no initialization has begun,
 * then poll each frame until endInit is set, so concurrent callers share one initialization. load
 * passes the loaded asset, or null when no request could be made, to an optional callback;
 * load_notWait only issues the request.
 */
using System.Collections;

using UnityEngine;
using AssetBundles;

public class assetLoader : MonoBehaviour {
    /// <summary>
    /// アセットバンドルのURL
    /// </summary>
    public static readonly string assetBundleUrl = "http://assets.example/loadData/AssetBundles";

    public delegate void HogeDelegate(string a);


    public static readonly bool isLocalServer = false;
    
    /** singleton */
    public static assetLoader instance {
        get;
        private set;
    }

    //初期化開始判定
    private bool startInit = false;
    //初期化終了判定
    private bool endInit = false;

    /// <summary>
    /// The first instance to wake becomes the shared instance; any later one destroys its own game
    /// object.
    /// </summary>
    private void Awake(){
        if(instance == null){
            instance = this;
        }
        else if( instance != this){
            Destroy(gameObject);
        }
        GameObject.DontDestroyOnLoad (gameObject);
    }

    // アセットバンドルのサーバURLを設定
    private void InitializeSourceURL() {
        AssetBundleManager.SetSourceAssetBundleURL(assetBundleUrl);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator Initialize(){
        //初期化が終わっているなら何もせず終了
        if(endInit) {
            Debug.Log("すでにアセットローダーは使用可能です。");
            yield break;
        }

        Debug.Log("アセットローダーを開始します");
        //初期化開始
        startInit = true;
        // アセットバンドルのURLを設定
        this.InitializeSourceURL();
        // マニフェストを初期化
        var request = AssetBundleManager.Initialize();
        // A null request skips the manifest wait, but endInit is still set below, so loads go
        // ahead.
        if (request != null) {
            yield return StartCoroutine(request);
        } else {
            Debug.Log("Noooooooooo!");
        }
        Debug.Log("アセットローダーの初期化が完了しました");
        //初期化終了
        endInit = true;
    }


    /// <summary>
    /// アセットをロードして、ファンクションを実行する
    /// </summary>
    /// <param name="bundleName">Bundle name.</param>
    /// <param name="targetName">Target name.</param>
    /// <param name="callBack">Call back.</param>
    public IEnumerator load<T>(string bundleName,string targetName,System.Action<T> callBack = null) where T : UnityEngine.Object {
        if( Application.internetReachability == NetworkReachability.NotReachable ){
            Debug.Log("アセットバンドルを使用するにはネットワークに接続している必要があります。");
            yield break;
        }

        //初期化が終わってないのに使おうとしてるなら、初期化処理開始
        if(!startInit && !endInit) {
            yield return StartCoroutine(Initialize());
        }
        //初期化中なら終わるまで待つ
        while(!endInit) {
            yield return null;
        }

        //タイプで指定されたオブジェクトのアセットを要求
        var request = AssetBundleManager.LoadAssetAsync(bundleName, targetName, typeof(T));
        // With no request the callback gets null at once, without yielding a frame.
        if (request == null) {
            //失敗
            if(callBack != null) {
                callBack(null);
            }
            Debug.Log("ロード失敗");
        } else {
            Debug.Log("ロード要求");
            //ロード終了を待つ
            yield return StartCoroutine(request);
            if(callBack != null) {
                // The asset is read only after the request coroutine has finished, so it is loaded
                // by then.
                callBack(request.GetAsset<T>());
            }

            Debug.Log("ロード成功");
        }
    }

    /// <summary>
    /// assetのロードは開始させるが、待たない
    /// </summary>
    public IEnumerator load_notWait<T>(string bundleName,string targetName) where T : UnityEngine.Object {
        if( Application.internetReachability == NetworkReachability.NotReachable ){
            Debug.Log("アセットバンドルを使用するにはネットワークに接続している必要があります。");
            yield break;
        }

        //初期化が終わってないのに使おうとしてるなら、初期化処理開始
        if(!startInit && !endInit) {
            yield return StartCoroutine(Initialize());
        }
        //初期化中なら終わるまで待つ
        while(!endInit) {
            yield return null;
        }

        //タイプで指定されたオブジェクトのアセットを要求
        AssetBundleManager.LoadAssetAsync(bundleName, targetName, typeof(T));
    }
}

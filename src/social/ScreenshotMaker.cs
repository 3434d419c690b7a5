using System;
using System.Collections;
using System.IO;
using UnityEngine;
using VoxelBusters.Utility;
#if UNITY_EDITOR || DEVELOPMENT_BUILD
using Debugger = VoxelBusters.Utility.Debug;
#endif
namespace social {
    public class ScreenshotMaker : MonoBehaviour {
        internal static readonly string screenShotDefaultName = "playgamescreenshot";

        //最大7秒画像データ取得失敗だとして
        static readonly float waitForFileTime = 7f;
        //コールバック見れたほうがここ見なくて済むよね
        public event Action<string> OnSaveScreenShot = delegate { };
        //オブジェクト
        public event Action<Texture2D> OnScreenshotTextureReady = delegate { };

        public static ScreenshotMaker Create() {
            GameObject obj = new GameObject("ScreenshotMaker");
            return obj.AddComponent<ScreenshotMaker>();
        }

        void Awake() {
            DontDestroyOnLoad(gameObject);
        }

        //ファイルへ保存
        public void GetScreenshot() {
            StartCoroutine(saveScreenShot());
        }

        //Textureとして保存
        public void GetScreenshot_texture() {
            StartCoroutine(createTexture2d());
        }

        //Textureを取得
        IEnumerator createTexture2d() {
            //描画終了後取得
            yield return new WaitForEndOfFrame();
            int w = Screen.width;
            int h = Screen.height;
            Texture2D t2d = new Texture2D(w, h, TextureFormat.RGB24, false);
            //スクリーンショットをテクスチャにコピー
            //テクスチャ読み込み
            t2d.ReadPixels(new Rect(0, 0, w, h), 0, 0);
            t2d.Apply();

            if(OnScreenshotTextureReady != null)
                OnScreenshotTextureReady(t2d);
            Destroy(gameObject);
        }

        //ファイルへ保存
        IEnumerator saveScreenShot() {

            //スクリーンショット(画面のキャプチャ機能)で作られた画像は
            //特殊ファイル扱い
            //UnityEditorでは、ディレクトリが違うため
            //Unity上で扱うには、単一のFilePathが必要となる。(おそらく)
            //スクリーンショットの名前を保存データ名で明示
            string path = Path.Combine(Application.persistentDataPath, screenShotDefaultName);

            //あらかじめ消しておく
            if(File.Exists(path)) {
                File.Delete(path);

                WaitForFile filecheck = new WaitForFile(path, false, waitForFileTime);
                yield return filecheck;

                //タイムアウト
                if(!filecheck.IsCompleted) {
                    if(OnSaveScreenShot != null)
                        OnSaveScreenShot(string.Empty);
                    Destroy(gameObject);
                    yield break;
                }
            }
            //描画終了後取得
            yield return new WaitForEndOfFrame();
            //スクリーンショット(画面のキャプチャ機能)で作られた画像はアルバムにアクセスできる権限が必要
            //原因不明
            ScreenCapture.CaptureScreenshot(screenShotDefaultName);

            //ファイルが出来るまで
            WaitForFile screenshotcheck = new WaitForFile(path, true, waitForFileTime);
            yield return screenshotcheck;

            //タイムアウト
            if(!screenshotcheck.IsCompleted) {
                if(OnSaveScreenShot != null)
                    OnSaveScreenShot(string.Empty);
                Destroy(gameObject);
                yield break;
            }

            if(OnSaveScreenShot != null)
                OnSaveScreenShot(path);

            Destroy(gameObject);
        }
    }

    //コールチン管理するextendクラス
    public class WaitForFile : CustomYieldInstruction {
        //時間あれどファイルが見当たらない場合
        float timeoutTime;
        bool existance;

        public WaitForFile(string filePath, bool existance, float timeout) {
            timeoutTime = Time.realtimeSinceStartup + timeout;
            this.existance = existance;
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
        public bool IsCompleted { get; private set; }

        //update毎かい
        public override bool keepWaiting {
            get {
                IsCompleted = File.Exists(FilePath) == existance;
                //ファイルが見つかり、指定した状態の時終了
                if(IsCompleted)
                    return false;
                //タイムアウトしたら問答無用で終了
                //存在しない場合は、タイムアウトを待つことになる。
                if(Time.realtimeSinceStartup >= timeoutTime)
                    return false;

                return true;
            }
        }
    }
}

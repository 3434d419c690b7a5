/*
 * Boot scene that sets 60 fps before any scene loads, initialises analytics, fades out a cover
 * image and initialises the asset loader. It then loads the selected scene asynchronously and
 * lights progress sprites one by one as Unity reports progress. Activation is held back until
 * loading reaches 0.9, then released after a 1.2 second pause.
 */
using System.Collections;
using System.Collections.Generic;
using valsara.common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class loadingFirstSean : MonoBehaviour
{
    public enum seanName
    {
        fieldSean,
        test_eat,
        test_play,
        /// <summary>
        /// Has no case in getSeanName, so choosing it falls through to the default, which logs an
        /// error and loads fieldSean.
        /// </summary>
        testFlight
    }

    public seanName showSean = seanName.fieldSean;

    public Image fadeOutObj;
    public string versionCheckerURL;
    public GameObject[] proglessSprite;

    private float beforeProgressValue = 0.0f;
    private int progressCounter = 0;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void settingFps()
    {Application.targetFrameRate = 60;}

    private void Awake()
    {
        //初期化
        Analytics.initarize();

        fadeOutObj.gameObject.SetActive(true);
        for (int i = 0; i < proglessSprite.Length; i++) 
        {
            proglessSprite[i].SetActive(false);
        }
    }

    private IEnumerator Start()
    {
        yield return StartCoroutine(fadeOut(fadeOutObj, 0.03f, 3.0f));

        //システムの初期化
        yield return StartCoroutine(assetLoader.instance.Initialize());

        //最初のシーンを読み込む
        addProgress();

        var seanName = getSeanName(showSean);
        var seanAsync = SceneManager.LoadSceneAsync(seanName);
        // With activation disabled, Unity stops reported progress at 0.9, which is why the loop
        // below waits for that value instead of 1.
        seanAsync.allowSceneActivation = false;

        while (seanAsync.progress < 0.9f)
        {
            //現在の進捗
            var progress = seanAsync.progress;
            if (progress != beforeProgressValue) 
            {
                beforeProgressValue = progress;//記録
                // Lights at most four sprites while loading, on top of any lit earlier, and only
                // when the progress value has changed since the last frame.
                if (progressCounter < 4) addProgress();
            }
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1.2f);
        //遷移開始
        seanAsync.allowSceneActivation = true;
    }

    /// <summary>
    /// Each step subtracts _addAlpha times deltaTime and then waits _animeTime seconds. Example:
    /// 3.0 at about 1/60 s per frame removes about 0.05 per step, so the fade takes roughly 20
    /// steps.
    /// </summary>
    private IEnumerator fadeOut(Image _sprites, float _animeTime, float _addAlpha)
    {
        var tmpColor = _sprites.color;
        tmpColor.a = 1;
        _sprites.color = tmpColor;

        var delayTime = new WaitForSeconds(_animeTime);

        //表示
        while (tmpColor.a >= 0)
        {
            tmpColor.a -= _addAlpha*Time.deltaTime;
            _sprites.color = tmpColor;
            yield return delayTime;
        } 

        // The loop ends with alpha slightly below zero, so it is clamped to exactly 0.
        tmpColor.a = 0;
        _sprites.color = tmpColor;
    }

    /// <summary>
    /// 進捗の追加
    /// </summary>
    private void addProgress()
    {
        // Stops once every sprite is lit, so extra calls are ignored.
        if (progressCounter > proglessSprite.Length - 1) { return; }
        proglessSprite[progressCounter].SetActive(true);
        progressCounter++;
    }

    /// <summary>
    /// プログレスを終了させる
    /// </summary>
    private void endProgress() 
    {
        if (progressCounter > proglessSprite.Length - 1) { return; }
        // Each addProgress call advances progressCounter, so this lights every remaining sprite
        // exactly once.
        for (int i = progressCounter; i < proglessSprite.Length; i++) 
        {
            addProgress();
        }
    }

    /// <summary>
    /// シーン名の取得
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private string getSeanName(seanName type)
    {
        switch (type)
        {
            case seanName.fieldSean: return "fieldSean";
            case seanName.test_eat: return "fieldSean_reaCharaEat";
            case seanName.test_play: return "fieldSean_reaCharaPlay";
            default:
                Debug.LogError("シーン名がおかしいよ");
                return "fieldSean";
        }
    }
}

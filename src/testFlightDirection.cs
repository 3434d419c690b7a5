/*
 * Keeps one persistent instance that drives the beta test. Once the field scene is active, it sets
 * save flags, shows the review button and listens for level-ups. Reaching the end level stores
 * status 1 under the shared PlayerPrefs key and loads the testFlight scene, which then shows its
 * ending.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class testFlightDirection : MonoBehaviour {

    public static readonly string testFlightPrfx = "testFlightStatus";

    public static testFlightDirection instance { get; private set; }

    public Button reviewBtn;

    public string reviewURL;
    //クリアしたらレビュー表示する予定のレベル
    public int endTestLevel;
    private int _endTestLevel;

    // Use this for initialization
    void Awake() {
        //SceneChange
        if(instance == null) {
            instance = this;
        } else if(instance != this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        reviewBtn.gameObject.SetActive(false);
        reviewBtn.onClick.AddListener(clickReviewBtn);
        SceneManager.sceneLoaded += OnSceneLoaded;

        //0始まり
        //4相転移 fixed
        _endTestLevel = (endTestLevel * 4) - 1;
    }

    private void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void loadFieldSean() {
        SceneManager.LoadSceneAsync("loading");
    }

    private void OnSceneLoaded(Scene scene,LoadSceneMode mode) {
        //Frameworkが起動した場合
        if(SceneManager.GetActiveScene().name == "fieldSean") {
            //フレームに入ったら、パラメータを尋常にいじる
            //セーブデータの再定義を行う
            saveDataInit();
        }
    }

    private void saveDataInit() {
        dataManager.instance.saveObj.showSecondStory = true;
        dataManager.instance.saveObj.endSocialShare = true;
        dataManager.instance.saveObj.endReview = true;
        dataManager.instance.saveObj.shareSpecial = true;
        dataManager.instance.saveObj.hyoukaSpecial = true;

        reviewBtn.gameObject.SetActive(true);

        gameManager.instance.levelUpEvent.AddListener((status,level) => {
            //クリアレベルtestflight突入
            if(level >= _endTestLevel) {
                //gameManagerがなくなったので。
                PlayerPrefs.SetInt(testFlightPrfx, 1);
                reviewBtn.gameObject.SetActive(false);
                SceneManager.LoadSceneAsync("testFlight");
            }
        });
    }

    public void clickReviewBtn() {
        Application.OpenURL(reviewURL);
    }
}

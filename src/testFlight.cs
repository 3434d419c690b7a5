/*
 * Chooses which beta-test screen to show from a status number stored in PlayerPrefs under a key
 * shared with testFlightDirection: no key shows the opening, 0 the caution screen that loads the
 * game, and 1 the ending with a review button.
 */
using UnityEngine;
using UnityEngine.UI;

public class testFlight : MonoBehaviour {

    private static readonly string testFlightPrfx = "testFlightStatus";

    //ボタン群
    public Button opening;
    public Button coution;

    public GameObject ending;
    public Button reviewBtn;

    // Use this for initialization
    void Awake() {
        //初回起動時を判定する(表示されているかわからない)
        //初回起動時はオープニングを表示
        //カウント二回目はAppStore,GooglePlayへ誘導する
        if(!PlayerPrefs.HasKey(testFlightPrfx)) {
            //オープニング用ページ
            opening.gameObject.SetActive(true);
            coution.gameObject.SetActive(false);
            ending.SetActive(false);
            //ボタンイベント登録
            opening.onClick.AddListener(openingEvent);
            // Saved immediately, so the next launch skips the opening and goes to the caution
            // screen even if the opening button was never pressed.
            PlayerPrefs.SetInt(testFlightPrfx, 0);
        } else {
            // Any other stored value matches no case and leaves the screens as they are set in the
            // scene.
            switch(PlayerPrefs.GetInt(testFlightPrfx)) {
                case 0:
                    opening.gameObject.SetActive(false);
                    coution.gameObject.SetActive(true);
                    ending.SetActive(false);
                    //コーションでframeworkにもどる
                    coution.onClick.AddListener(testFlightDirection.instance.loadFieldSean);
                    break;
                case 1:
                    opening.gameObject.SetActive(false);
                    coution.gameObject.SetActive(false);
                    ending.SetActive(true);
                    reviewBtn.onClick.AddListener(testFlightDirection.instance.clickReviewBtn);
                    break;
            }
        }
    }

    /// <summary>
    /// オープニングからコーションの表示
    /// </summary>
    void openingEvent() {
        coution.gameObject.SetActive(true);
        opening.gameObject.SetActive(false);
        coution.onClick.AddListener(testFlightDirection.instance.loadFieldSean);
    }
}

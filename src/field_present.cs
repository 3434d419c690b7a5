/*
 * Shows a present that grants coins after a rewarded video ad. It stays hidden and untappable
 * until a video is loaded. A tap disables the collider and opens a yes/no dialog. Yes opens the
 * ad, and the reward runs either from the ad's completion callback or from Update, once both the
 * reward and close events have arrived. No unsubscribes and destroys the present. The reward shows
 * the amount, plays effects, adds the money and destroys the object one second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class field_present : MonoBehaviour, IPointerClickHandler {
    private WaitForSeconds waitTime = new WaitForSeconds(1f);
    /// <summary>
    /// Polling interval while waiting for a video ad to load.
    /// </summary>
    private WaitForSeconds nowCheckVideoAdWaitTime = new WaitForSeconds(0.5f);

    [SerializeField] private GameObject present;  // お小遣いそれ自体のオブジェクト
    [SerializeField] private GameObject effect;     // エフェクト演出
    [SerializeField] private BoxCollider2D col;     // タップ判定
    [SerializeField] private GameObject fieldGetMoneyWrap;
    [SerializeField] private field_howGetMoney fieldGetMoney;

    /// <summary>
    /// Set from admobEvent and consumed together in Update, which resets both flags before paying
    /// out.
    /// </summary>
    private bool endVideoAd;                 // 動画広告の視聴完了
    private bool closedVideoAd;                 // 動画広告が閉じられた

    /// <summary>
    /// Set when yes is chosen in the dialog; admobEvent ignores all events until then.
    /// </summary>
    private bool clickObj;                      // 自身のオブジェクトが押された

    private void Awake() {
        // The z coordinate follows the height, e.g. y 5 gives z 0.1.
        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.y * 0.02f));
        admobManager.instance.admobEvent.AddListener(admobEvent);
    }

    private void Start() {
        if (!admobManager.instance.isloadedVideo()) {          // 動画広告が読み込まれていないときは読み込みを待つ
            StartCoroutine(checkLoadVideoAd());
        }
    }

    public void init(GameObject fieldGetMoneyWrap, field_howGetMoney fieldGetMoney) {
        this.fieldGetMoneyWrap = fieldGetMoneyWrap;
        this.fieldGetMoney = fieldGetMoney;
    }

    private void Update() {
        if (endVideoAd && closedVideoAd) {
            endVideoAd = false;
            closedVideoAd = false;
            fnishVideoAdAddCoin();
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        // The disabled collider blocks repeated taps while a dialog or ad is in progress, or
        // before a video is loaded.
        if (!col.enabled) {
            return;
        }
        col.enabled = false;
        yesNobox.instance.setText(string.Format("{0}\n<size=22>{1}{2}</size>\n{3}", nekoLangs.PRESENT_MSG_BEFORE.load(), gameManager.instance.PresentGetMoney, nekoLangs.COIN.load(), nekoLangs.PRESENT_MSG_AFTER.load()), nekoLangs.PRESENT_BTN_YES.load(), nekoLangs.PRESENT_BTN_NO.load());
        yesNobox.instance.setEvent(() => {
            clickObj = true;
            // 広告動画を表示
            MonoSingleton<ADManager, ADBase>.Instance.OpenAd("videofreecoin", (bool complete) => { if (complete) fnishVideoAdAddCoin(); else col.enabled = true; });
        }, ()=>{
            // Declining drops the ad listener before the object is destroyed.
            admobManager.instance.admobEvent.RemoveListener(admobEvent);
            Destroy(gameObject);
        });
        yesNobox.instance.setActive(true);
    }

    private void fnishVideoAdAddCoin() {
        StartCoroutine(_FnishVideoAdAddCoin());
    }

    private IEnumerator _FnishVideoAdAddCoin() {
        col.enabled = false;
        yesNobox.instance.setActive(false);
        yield return new WaitForSeconds(0.5f);          // 最初にインターネット切断アラートを消す。もしWIFIが入ってない場合は0.5秒後に切断アラートのcloseイベントを受け取る。
        // The listener is removed so no further ad events reach this object.
        admobManager.instance.admobEvent.RemoveListener(admobEvent);
        yesNobox.instance.setText(string.Format("<size=22>{0}{1}</size>\n{2}", gameManager.instance.PresentGetMoney, nekoLangs.COIN.load(), nekoLangs.PRESENT_GET_COIN.load()), nekoLangs.COMMON_CLOSE.load());
        yesNobox.instance.setActive(true);
        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);

        var allPos = present.transform.position;              // オブジェクトのポジションを上げて表示
        // The money display is placed 1.5 units above the present.
        allPos.y += 1.5f;
        fieldGetMoneyWrap.transform.position = allPos;

        effect.SetActive(true);
        present.SetActive(false);
        StartCoroutine(delayClick());           // 獲得金額の演出を走らせて一秒後に消す
    }

    private IEnumerator delayClick() {
        // Money is added as the effect starts, and the object is destroyed one second later.
        gameManager.instance.addAndShowMoney(gameManager.instance.PresentGetMoney);
        fieldGetMoney.howGetMoney(gameManager.instance.PresentGetMoney);
        yield return waitTime;
        effect.SetActive(false);
        Destroy(gameObject);
    }

    // 広告成否によるイベント関心
    private void admobEvent(admob_type type, admob_state state) {
        if (!clickObj) {
            return;
        }
        if (type == admob_type.video && state == admob_state.reword) {
            endVideoAd = true;
        }
        if (type == admob_type.video && state == admob_state.closed) {
            closedVideoAd = true;
        }
    }

    // 動画広告が表示できるまでプレゼントを無効化
    private IEnumerator checkLoadVideoAd() {
        col.enabled = false;
        present.SetActive(false);
        admobManager.instance.loadVideo();
        // Polls every 0.5 seconds until a video is loaded, then shows the present and re-enables
        // its tap.
        while (!admobManager.instance.isloadedVideo()) {
            yield return nowCheckVideoAdWaitTime;
        }
        col.enabled = true;
        present.SetActive(true);
    }
}

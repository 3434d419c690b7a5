/*
 * Drives a menu panel that starts a flyer, either for free after an ad or from a purchased count
 * or in-app purchase. Awake subscribes to the inner child's enable and per-frame hooks.
 * innerOnEnable resets state and, when no free countdown is running, polls ad readiness through
 * checkLoadVideoAd. A free click goes through freeBtnClick and freeShowVideo to an ad, whose
 * events set two flags that Update turns into finishVideoAd, which starts the countdown and closes
 * the panel. innerUpdate mirrors the saved free-flyer time into the timer text, and showBuyTxt
 * builds the purchase label from IAP prices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class flyerPanel : menuPanel {
   
    [SerializeField] private clickAddChara clickAddCharaBtn;
    [SerializeField] private Button freeBtn;
    [SerializeField] private GameObject freeBtnNowLoading;
    [SerializeField] private Button buyBtn;
    [SerializeField] private Text buyBtnTxt;
    [SerializeField] private GameObject buyBtnNowLoading;
    [SerializeField] private Text timeTxt;

    [SerializeField] private GameObject countDownGameObj;

    [SerializeField]
    private flyerPanelInner inner;
    [SerializeField]
    private flyerAnime flyerAnime;
    /// <summary>
    /// Last freeFlayerTime written to timeTxt; innerUpdate compares against it so the text is only
    /// reformatted when the saved value changes.
    /// </summary>
    private int currentFlyerTime = 0;
    /// <summary>
    /// Reused by showBuyTxt and cleared after each use.
    /// </summary>
    private System.Text.StringBuilder sb = new System.Text.StringBuilder();
    /// <summary>
    /// Index into both BuyItemsIAP and itemPrices; nothing in this class changes it from 0.
    /// </summary>
    private int myIAPKey = 0;

    /// <summary>
    /// Set by the ad event handlers; Update needs both this and endVideoAd before granting the free
    /// flyer.
    /// </summary>
    private bool succsessVideReword = false;
    private bool endVideoAd = false;

    /// <summary>
    /// One cached wait, reused by every poll in checkLoadVideoAd.
    /// </summary>
    private WaitForSeconds nowCheckVideoAdWaitTime = new WaitForSeconds(0.5f);
    /// <summary>
    /// Mirrors whether the countdown object is shown, so nowLoadingSetActiveFreeBtn won't put the
    /// loading indicator over it.
    /// </summary>
    private bool countDownObjActive = false;
    private Coroutine nowCheckVideoAdCorutine = null;

    /// <summary>
    /// Counts failed polls since the last successful video load; any value above zero makes
    /// freeShowVideo use an interstitial instead of the rewarded video.
    /// </summary>
    private int videoFailLoadCount = 0;
    /// <summary>
    /// With the 0.5 s poll, allowing 15 failures means the interstitial is requested on the 16th
    /// failed check, about 7.5 s after polling started.
    /// </summary>
    private static readonly int VIDEO_FAIL_WAIT_MAX_COUNT = 15;

    /// <summary>
    /// PlayerPrefs key that, once set, skips the first-use confirmation for a purchased flyer.
    /// </summary>
    private static readonly string buyFriyerFirstPrfx = "flyerPanel_first_buy_flyer";
    /// <summary>
    /// Registers handlers once, and the inner object's OnEnable and Update are forwarded to
    /// innerOnEnable and innerUpdate. When IAP is on, the buy button starts in its loading state
    /// until an IAP event or innerOnEnable calls showBuyTxt.
    /// </summary>
    public override void Awake() {
        base.Awake();
        freeBtn.onClick.AddListener(freeBtnClick);
        inner.myOnEnable += innerOnEnable;
        inner.myUpdate += innerUpdate;
        admobManager.instance.loadVideo();

        if (gameManager.USE_IAP) {
            buyBtn.onClick.AddListener(buyBtnClick);
            buyBtnNowLoading.SetActive(true);
            IAPManager.instance.IAPEvent.AddListener(IAPEvent);
        } else {
            buyBtn.gameObject.SetActive(false);
        }
    }

    private void Start() {
        // A countdown left in the save data is shown again on startup.
        if (dataManager.instance.systemSaveObj.freeFlayerTime > 0) {
            countDownObjEnable(true);
        }
    }

    /// <summary>
    /// Runs each time the inner object is enabled. Only when no free countdown is running (time
    /// zero or below) is the free button reset. If the video is not loaded, a fresh polling
    /// coroutine starts, and any earlier one is stopped so only one poll runs. Both reward flags
    /// are cleared so a stale result cannot grant a flyer.
    /// </summary>
    private void innerOnEnable() {
        admobManager.instance.loadVideo();
        if (dataManager.instance.systemSaveObj.freeFlayerTime <= 0) {
            nowLoadingSetActiveFreeBtn(false);
            countDownObjEnable(false);
            if (!admobManager.instance.isloadedVideo()) {
                if(nowCheckVideoAdCorutine != null) {
                    StopCoroutine(nowCheckVideoAdCorutine);
                }
                nowCheckVideoAdCorutine = StartCoroutine(checkLoadVideoAd());
            }
        }
        showBuyTxt();
        succsessVideReword = false;
        endVideoAd = false;
        onActivePanel();
    }

    /// <summary>
    /// Granting waits until both the closed and the reward signals have arrived, in either order,
    /// and clears the flags first so the grant fires once.
    /// </summary>
    private void Update() {
        if (endVideoAd && succsessVideReword) {
            endVideoAd = false;
            succsessVideReword = false;
            finishVideoAd();
        }
    }

    private void innerUpdate() {
        // A saved value of -2 leaves the timer text and countdown untouched.
        if (dataManager.instance.systemSaveObj.freeFlayerTime == -2) { return; }


        if(currentFlyerTime == dataManager.instance.systemSaveObj.freeFlayerTime) { return; }
        currentFlyerTime = dataManager.instance.systemSaveObj.freeFlayerTime;
        timeTxt.text = gameManager.instance.secondToTimeFormat(dataManager.instance.systemSaveObj.freeFlayerTime);

        // A value of -1 or below hides the countdown, which through countDownObjEnable also resets
        // the saved time to 0.
        if (currentFlyerTime <= -1) {
            countDownObjEnable(false);
        }
    }

    /// <summary>
    /// Ignored while the add button is auto-spawning, and a network connection is required. When
    /// only one placement entry is left while items are held, or the field is near its character
    /// limit, the user must confirm in the yes/no box before freeShowVideo runs.
    /// </summary>
    private void freeBtnClick() {

        if (clickAddCharaBtn.isStartAutoSpown) { return; }
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            NativeMessenger.ShowAlert(nekoLangs.ERRO_CANT_CONNECT.load(), () => {});
            return;
        }

        if (dataManager.instance.saveObj.setPositionCanDoCharaID.Count == 1
            && dataManager.instance.saveObj.hasItem.Count > 0) {
            yesNobox.instance.setText(nekoLangs.FLAYER_EMPTY_ITEM.load(), nekoLangs.COMMON_YES.load(), nekoLangs.COMMON_NO.load());
            yesNobox.instance.setEvent(freeShowVideo);
            yesNobox.instance.setActive(true);
        } else if (fieldSean.instance.isSoonMaxChara()) {
            yesNobox.instance.setText(nekoLangs.FLAYER_SOON_MAX_CHARA.load(), nekoLangs.FLAYER_SOON_MAX_CHARA_YES.load(), nekoLangs.FLAYER_SOON_MAX_CHARA_NO.load());
            yesNobox.instance.setEvent(freeShowVideo);
            yesNobox.instance.setActive(true);
        } else {
            freeShowVideo();
        }
    }

    /// <summary>
    /// Disables the back, free and buy buttons for the duration of the ad. If any video poll failed
    /// since the last success, an interstitial is shown and admobEventForInterSticial grants the
    /// flyer on close. Otherwise ADManager opens the rewarded ad, and its callback either grants
    /// directly or re-enables the three buttons.
    /// </summary>
    private void freeShowVideo() {
        backBtn.interactable = false;
        endVideoAd = false;
        succsessVideReword = false;
        freeBtn.interactable = false;
        buyBtn.interactable = false;
        if (videoFailLoadCount > 0) {
            admobManager.instance.admobEvent.AddListener(admobEventForInterSticial);
            admobManager.instance.showInterstitial();
        } else {
            admobManager.instance.admobEvent.AddListener(admobEvent);
            MonoSingleton<ADManager, ADBase>.Instance.OpenAd("videofreecoin", (bool complete) => { if (complete) finishVideoAd(); else backBtn.interactable = buyBtn.interactable = freeBtn.interactable = true; });
        }
    }

    private void finishVideoAd() {
        StartCoroutine(_finishVideoAd());
    }

    /// <summary>
    /// After a 0.3 s delay, both ad listeners are removed and the failure count is reset. The free
    /// countdown and animation then start, the buttons are re-enabled and the panel closes.
    /// </summary>
    private IEnumerator _finishVideoAd() {
        yield return new WaitForSeconds(0.3f);
        admobManager.instance.admobEvent.RemoveListener(admobEvent);
        admobManager.instance.admobEvent.RemoveListener(admobEventForInterSticial);
        videoFailLoadCount = 0;
        freeBtn.interactable = true;
        startCountDown(flyerType.free);
        flyerAnime.startAnime(flyerType.free, true);
        commentManager.instance.showEvent(commentEvent.flyerStart, contentsType.flyer, 0);
        backBtn.interactable = true;
        buyBtn.interactable = true;
        close();
    }

    /// <summary>
    /// Polls every 0.5 s, and success hides the loading state and zeroes the failure count. After
    /// VIDEO_FAIL_WAIT_MAX_COUNT failures an interstitial is requested once, and the poll ends as
    /// soon as one is loaded. That leaves videoFailLoadCount above zero, so freeShowVideo takes the
    /// interstitial path.
    /// </summary>
    private IEnumerator checkLoadVideoAd() {
        nowLoadingSetActiveFreeBtn(true);
        bool isCheckHasLoadingIntersticial = false;
        while (true) {
            if (admobManager.instance.isloadedVideo()) {
                nowLoadingSetActiveFreeBtn(false);
                nowCheckVideoAdCorutine = null;
                videoFailLoadCount = 0;
                yield break;
            } else {
                videoFailLoadCount++;

                if (videoFailLoadCount > VIDEO_FAIL_WAIT_MAX_COUNT) {
                    if (!isCheckHasLoadingIntersticial) {
                        admobManager.instance.loadInterstitial();
                        isCheckHasLoadingIntersticial = true;
                    }
                    if (admobManager.instance.isLoadedIntersticial()) {
                        nowLoadingSetActiveFreeBtn(false);
                        nowCheckVideoAdCorutine = null;

                        yield break;
                    }
                }
            }
            yield return nowCheckVideoAdWaitTime;
        }
    }

    /// <summary>
    /// A load failure sets only the reward flag. The closed event sets both flags so Update grants
    /// the flyer, and it also unsubscribes this handler.
    /// </summary>
    private void admobEventForInterSticial(admob_type type, admob_state state) {
        if (type == admob_type.interstitial && state == admob_state.failedToLoad) {
            succsessVideReword = true;
        }

        if (type == admob_type.interstitial && state == admob_state.closed) {
            succsessVideReword = true;
            endVideoAd = true;
            freeBtn.interactable = true;
            admobManager.instance.admobEvent.RemoveListener(admobEventForInterSticial);
            gameManager.instance.freeFlyerShowCounter++;     
        }
    }

    /// <summary>
    /// Only video events matter here: the reward event and the closed event each set one flag, and
    /// closed also unsubscribes and counts the showing. Any state other than failedToLoad or loaded
    /// re-enables the free button.
    /// </summary>
    private void admobEvent(admob_type type, admob_state state) {
        if (type != admob_type.video) { return; }

        if (state == admob_state.reword) {
            succsessVideReword = true;
        }

        if (state == admob_state.closed) {
            endVideoAd = true;
            admobManager.instance.admobEvent.RemoveListener(admobEvent);
            gameManager.instance.freeFlyerShowCounter++;
        }

        if (state != admob_state.failedToLoad && state != admob_state.loaded) {
            freeBtn.interactable = true;
        }
    }

    /// <summary>
    /// With a stored purchased count, the first use ever asks for confirmation and records the
    /// PlayerPrefs key on yes. Later uses repeat the placement and near-limit checks of
    /// freeBtnClick. With no stored count, the purchase is raised through IAPClickBuyBtnEvent when
    /// the item can be used. In both of those branches the button shows loading until showBuyTxt
    /// clears it.
    /// </summary>
    private void buyBtnClick() {
        if (clickAddCharaBtn.isStartAutoSpown) { return; }

        if (dataManager.instance.saveObj.buyFlyerCount > 0) {
            if (!PlayerPrefs.HasKey(buyFriyerFirstPrfx)) {
                yesNobox.instance.setText(nekoLangs.FLAYER_3_TIME_FREE.load(), nekoLangs.FLAYER_3_TIME_FREE_YES.load(), nekoLangs.FLAYER_3_TIME_FREE_NO.load());
                yesNobox.instance.setEvent(() => {
                    buyClickStartCountDown();
                    PlayerPrefs.SetInt(buyFriyerFirstPrfx, 1);
                });
                yesNobox.instance.setActive(true);
            } else if(dataManager.instance.saveObj.setPositionCanDoCharaID.Count == 1
                && dataManager.instance.saveObj.hasItem.Count > 0) {
                yesNobox.instance.setText(nekoLangs.FLAYER_EMPTY_ITEM.load(), nekoLangs.COMMON_YES.load(), nekoLangs.COMMON_NO.load());
                yesNobox.instance.setEvent(buyClickStartCountDown);
                yesNobox.instance.setActive(true);
            } else if (fieldSean.instance.isSoonMaxChara()) {
                yesNobox.instance.setText(nekoLangs.FLAYER_SOON_MAX_CHARA.load(), nekoLangs.FLAYER_SOON_MAX_CHARA_YES.load(), nekoLangs.FLAYER_SOON_MAX_CHARA_NO.load());
                yesNobox.instance.setEvent(buyClickStartCountDown);
                yesNobox.instance.setActive(true);
            } else {
                buyClickStartCountDown();
            }
        } else {
            if(!IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKey])) {
                nowLoadingSetActiveBuyBtn(true);
            } else {
                IAPManager.instance.IAPClickBuyBtnEvent.Invoke(myIAPKey);
                nowLoadingSetActiveBuyBtn(true);
            }
        }
    }

    /// <summary>
    /// Consumes one purchased flyer before closing the panel and starting the buy-type countdown.
    /// </summary>
    private void buyClickStartCountDown() {
        dataManager.instance.saveObj.buyFlyerCount--;
        close();
        startCountDown(flyerType.buy);
        flyerAnime.startAnime(flyerType.buy, true);
        commentManager.instance.showEvent(commentEvent.flyerStart, contentsType.flyer, 0);
    }
    /// <summary>
    /// An empty item name refreshes the label for any item.
    /// </summary>
    private void IAPEvent(IAPType type, string itemName) {
        if (itemName == string.Empty || itemName == gameManager.instance.BuyItemsIAP[myIAPKey]) {
            showBuyTxt();
        }
    }

    /// <summary>
    /// Only the free type shows the panel countdown and tells gameManager to start it with -1; both
    /// types start the add button's countdown.
    /// </summary>
    private void startCountDown(flyerType type) {
        if (type == flyerType.free) {
            countDownObjEnable(true);
            gameManager.instance.flyerCountDown(-1);
        }
        clickAddCharaBtn.startCountDown(type);
    }
    /// <summary>
    /// Showing the countdown locks the free button and displays the full MaxFreeFlayerTime. Hiding
    /// it unlocks the button and writes 0 back to the saved free-flyer time.
    /// </summary>
    private void countDownObjEnable(bool isEnable) {
        countDownObjActive = isEnable;
        if (isEnable) {
            freeBtn.interactable = false;
            countDownGameObj.SetActive(true);
            timeTxt.text = gameManager.instance.secondToTimeFormat(gameManager.instance.MaxFreeFlayerTime);
        } else {
            countDownGameObj.SetActive(false);
            freeBtn.interactable = true;
            dataManager.instance.systemSaveObj.freeFlayerTime = 0;
        }
    }

    /// <summary>
    /// Hides the loading state, then builds the label from the price, a space, BuyFliyerMaxCount
    /// and a localized suffix, or leaves it empty when prices are missing. In Japanese, a price
    /// with no yen mark gets 円 appended, so "120" becomes "120円" while "¥120" stays as is.
    /// </summary>
    public void showBuyTxt() {
        nowLoadingSetActiveBuyBtn(false);

        if (IAPManager.instance.itemPrices == null || IAPManager.instance.itemPrices[myIAPKey] == string.Empty) {
            sb.Append(string.Empty);
        } else {
            string buyIAPTxt = IAPManager.instance.itemPrices[myIAPKey];
            
            if(Valsara.lang.ValsaraLangManager.language == SystemLanguage.Japanese
                && buyIAPTxt.IndexOf("円") < 0
                && buyIAPTxt.IndexOf("¥") < 0
                && buyIAPTxt.IndexOf("￥") < 0) {
                buyIAPTxt += "円";
            }
            
            sb.Append(buyIAPTxt);
            sb.Append(" ");
            sb.Append(gameManager.instance.BuyFliyerMaxCount);
            sb.Append(nekoLangs.FLAYER_BUY_BTN_AFTER.load());
        }
        buyBtnTxt.text = sb.ToString();
        // Clears the shared builder for the next call.
        sb.Length = 0;
    }

    /// <summary>
    /// The spinner and the price text swap visibility, and the button is clickable only while no
    /// spinner shows.
    /// </summary>
    private void nowLoadingSetActiveBuyBtn(bool isShow) {
        buyBtnNowLoading.SetActive(isShow);
        buyBtnTxt.gameObject.SetActive(!isShow);
        buyBtn.interactable = !isShow;
    }
    private void nowLoadingSetActiveFreeBtn(bool isShow) {
        // Showing the spinner is skipped while the countdown is displayed.
        if(isShow && countDownObjActive) { return; }
        freeBtnNowLoading.SetActive(isShow);
        freeBtn.interactable = !isShow;
    }
}

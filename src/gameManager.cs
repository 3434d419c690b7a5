/*
 * Runs as the scene-wide singleton hub of the game. It keeps the player's money in memory next to
 * the saved copy in dataManager, and it drives one-second countdown coroutines for the flyer
 * timers. When the app pauses it saves the current time; on resume it uses the elapsed seconds to
 * shorten the free flyer countdown and to feed the present timer. Awake loads saved state and
 * restarts pending countdowns, then Start sets up the tutorial, purchase events and the share and
 * review buttons. Other components reach it through the static instance and its public events; it
 * also offers a JSON POST helper and an mm:ss formatter.
 */
using valsara.common;
using Valsara.lang;
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class gameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. It stays null until the first manager wakes, so other scripts must not read it
    /// before then.
    /// </summary>
    public static gameManager instance { get; private set; }

    [HideInInspector] public NewEvent newEvent;
    [HideInInspector] public BuyEvent buyEvent;
    [HideInInspector] public LevelUpEvent levelUpEvent;
    [HideInInspector] public StopTimeEvent stopTimeEvent;
    /// <summary>
    /// Awake subscribes _levelStateEvent to this only while the flyer button is still hidden.
    /// </summary>
    [HideInInspector] public LevelStateEvent levelStateEvent;
    /// <summary>
    /// Invoked from Update every frame, so listeners get a per-frame callback without needing their
    /// own Update.
    /// </summary>
    [HideInInspector] public UnityEvent myUpdate;
    [HideInInspector] public TutorialEvent tutorialEvent;


    /// <summary>
    /// Default length in seconds of _flyerCountDown when no explicit count is given, exposed as
    /// MaxFreeFlayerTime.
    /// </summary>
    [SerializeField, Header("次のチラシ配り使える時間")] int freeFlyerNextWaitTime;

    /// <summary>
    /// Base seconds of the free auto-add countdown before the per-table and buyShowAllChara extras
    /// are added.
    /// </summary>
    [SerializeField, Space(10), Header("チラシ配り秒数系")] int freeFlyerAutoClickTime;
    [SerializeField] int buyFlyerAutoClickTime;
    [SerializeField] float autoClickCharaAddSpeed;
    [SerializeField, Header("バナーを表示するレベル")] int bannerShowLevel;
    [SerializeField, Header("部屋の拡張で追加する秒数")] int roomAddFlyerTime;

    /// <summary>
    /// Amount added to saveObj.buyFlyerCount each time the item at BuyItemsIAP[0] is bought.
    /// </summary>
    [SerializeField, Space(10), Header("有料フライヤーの最大回数")] int buyFliyerMaxCount;

    [SerializeField, Space(10), Header("プレゼントで獲得するお金")] int presentGetMoney;

    [SerializeField, Space(10), Header("おもちの設定")] int omochiGetMoney;
    [SerializeField] int omochiNextShowTime;

    //バニーの移動ルート
    [SerializeField, Space(10), Header("バニーの移動ルート")] GameObject[] bunneyMoveRoot;

    /// <summary>
    /// IAPEvent treats index 0 as the flyer item and indices 1 to 3 as coin packs. A purchase that
    /// does not match index 0 reads up to index 3, so the array needs at least four entries.
    /// </summary>
    [SerializeField, Space(10), Header("課金系")] string[] buyItemsIAP;
    private string[] buyItemsIAPBtn;

    [SerializeField, Header("レアキャラシェアでもらえるお金")] int charaSharePrice;
    [SerializeField, Header("チュートリアルで2話公開のキャラカウント")] int secondStoryOpenCharaCount;

    [SerializeField, Header("ストアURL")] string appStoreUrl, androidStoreUrl;

    [SerializeField, Space(15)] string presentPrefabName;
    /// <summary>
    /// Only presentPos[0] is used, as the spawn point in showPresent.
    /// </summary>
    [SerializeField] Vector3[] presentPos;

    [SerializeField, Space(15)] GameObject fieldGetMoneyWrap;
    [SerializeField] field_howGetMoney fieldGetMoney;

    [SerializeField, Space(15)] buyCoinPanel buyCoinPanel;

    [SerializeField] string socialShareImgName;

    [SerializeField, Space(15)] storyPanel storyPanel;
    [SerializeField, Space(15)] sherePopUp sherePopUp;
    [SerializeField] Button shereEventBtn;
    [SerializeField] Text shereEventTxt;
    [SerializeField, Space(15)] hyoukaApp hyoukaApp;
    [SerializeField, Space(15)] GameObject flyerBtn;
    [SerializeField, Space(15)] GameObject loaderPrefab;
    [SerializeField, Space(15)] string bunneyPrefabName;
    /// <summary>
    /// Its shareTxt and shareUrl build the share text the first time shareManger is read.
    /// getSocialInfoFromServer may replace the whole object.
    /// </summary>
    [SerializeField] public socialInfo socialInfoMation;

    [SerializeField, Space(15)] hasMoney moneyUI;
    [SerializeField] field_howGetMoney howGetMoney;

    [SerializeField, Space(15)] animateMenuPanels animateMenuPanels;

    [SerializeField, Space(15)] GameObject shareWrap;
    [SerializeField] field_setFood foodManager;
    [SerializeField] EventSystem eventSystem;


    /// <summary>
    /// Handles to the running coroutines, so a restart can stop the previous run. Both add-chara
    /// types share one handle, so starting one type stops whichever type was running.
    /// </summary>
    private Coroutine flayerTimeCorutine, addCharaCorutine;
    /// <summary>
    /// Reused by secondToTimeFormat, which clears it before each call instead of allocating a new
    /// builder.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// One cached one-second yield shared by every countdown loop.
    /// </summary>
    private WaitForSeconds waitTime = new WaitForSeconds(1);

    private shareManager shareMangerInstance;
    public string storeUrl { get { return Application.platform == RuntimePlatform.IPhonePlayer ? appStoreUrl : androidStoreUrl; } }
    public int BannerShowLevel { get { return bannerShowLevel; } }
    public string InfomationUrl { get { return socialInfoMation.infoUrl; } }
    public bool isShowUI { get; set; }
    public bool isClickAddCharaBtn { get; set; }
    public int MaxFreeFlayerTime { get { return freeFlyerNextWaitTime; } }
    public int StartFreeAddCharaTime { get { return freeFlyerAutoClickTime; } }
    public int StartBuyAddCharaTime { get { return buyFlyerAutoClickTime; } }
    public int BuyFliyerMaxCount { get { return buyFliyerMaxCount; } }
    public float AutoClickCharaAddSpeed { get { return autoClickCharaAddSpeed; } }
    public int RoomAddFlyerTime { get { return roomAddFlyerTime; } }
    /// <summary>
    /// Seconds between the saved close time and the resume, computed in load and reset to 0 by
    /// savePause.
    /// </summary>
    public int closeToOpenSeconds { get; set; }
    /// <summary>
    /// Changed only through stopTime, which raises stopTimeEvent on a real change.
    /// </summary>
    public bool isStopTime { get; private set; }
    public int OmochiGetMoney { get { return omochiGetMoney; } }
    public int OmochiNextShowTime { get { return omochiNextShowTime; } }
    public int PresentGetMoney { get { return presentGetMoney; } }
    public string[] BuyItemsIAP { get { return buyItemsIAP; } }
    public int SecondStoryOpenCharaCount { get { return secondStoryOpenCharaCount; } }
    public int CharaSharePrice { get { return charaSharePrice; } }
    public field_setFood FoodManager { get { return foodManager; } }
    /// <summary>
    /// Static, so it holds for the whole session. Start subscribes to IAPManager only when this is
    /// true, and an initFail event turns it off.
    /// </summary>
    public static bool USE_IAP = false;

    public int freeFlyerShowCounter = 0;

    /// <summary>
    /// Creates the share manager lazily on first access, with the text formatted as shareTxt, a
    /// newline, then shareUrl.
    /// </summary>
    public shareManager shareManger
    {
        get
        {
            if (shareMangerInstance == null)
            {
                shareMangerInstance = shareManager.Create(shareWrap, string.Format("{0}\n{1}", socialInfoMation.shareTxt, socialInfoMation.shareUrl));
            }

            return shareMangerInstance;
        }
    }

    /// <summary>
    /// In-memory balance. Awake seeds it from saveObj.money, and the add methods keep it in step
    /// with the saved value.
    /// </summary>
    public int money { get; private set; }

    // How many times the visiting bunny walked off the screen (cm_chara).
    public int nowAddressLoadCount { get; private set; }
    public void addNowAddressLoadCount() { nowAddressLoadCount++; }

    readonly public int sharaServiceSecondStoryID = 1;

    /// <summary>
    /// Runs before the first scene loads. It caps the frame rate at 40 and turns off the Unity
    /// logger, so Debug.Log and LogError calls in this class print nothing.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void settingFps()
    {
        Application.targetFrameRate = 40;
        Debug.unityLogger.logEnabled = false;
    }

    /// <summary>
    /// Assumes dataManager.instance already exists, because load and the lines after it read its
    /// save objects straight away.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second manager destroys its own GameObject, so the first one stays as instance.
            Destroy(gameObject);
        }

        // Runs before money is read: it computes closeToOpenSeconds, resumes the free flyer
        // countdown and checks the present timer.
        load();

        // Creates the IAPManager whose instance Start later subscribes to when USE_IAP is set.
        new GameObject("IAPManager", typeof(IAPManager));

        isShowUI = false;
        isStopTime = false;
        isClickAddCharaBtn = false;
        money = dataManager.instance.saveObj.money;
        moneyUI.loadMoney(money);
        shereEventBtn.gameObject.SetActive(false);

        // The flyer button stays hidden until a level state event unlocks it; the listener is only
        // added while it is hidden.
        if (!dataManager.instance.saveObj.showFlyerBtn)
        {
            flyerBtn.SetActive(false);
            levelStateEvent.AddListener(_levelStateEvent);
        }

        //フライヤー配り
        if (dataManager.instance.systemSaveObj.freeAddCharaTime > 0)
        {
            // Resumes with the saved remaining seconds. If both saved times are above zero, the
            // buy countdown below replaces this one, since both use addCharaCorutine.
            addCharaCountDown(flyerType.free, dataManager.instance.systemSaveObj.freeAddCharaTime);
        }

        if (dataManager.instance.systemSaveObj.buyAddCharaTime > 0)
        {
            addCharaCountDown(flyerType.buy, dataManager.instance.systemSaveObj.buyAddCharaTime);
        }

        // Spawns the asset loader only if no object tagged assetLoader exists yet.
        if (!GameObject.FindWithTag("assetLoader"))
        {
            Instantiate(loaderPrefab, Vector3.zero, Quaternion.identity);
        }

        // Builds the share image path as streamingAssets/<language>/<name> and writes it back into
        // the field, so the name is used as read from the inspector.
        var namePath = Path.Combine(Application.streamingAssetsPath, ValsaraLangManager.language.ToString());
        socialShareImgName = Path.Combine(namePath, socialShareImgName);
        // A pointer must move 15 pixels before the EventSystem treats it as a drag.
        eventSystem.pixelDragThreshold = 15;
        androidBackBtnClient.Initarize(gameObject);
    }

    /// <summary>
    /// Ignores its arguments. After a 2.5 second delay it sets the save flag, shows the flyer
    /// button and posts a level comment. The listener is never removed, so later events just hit
    /// the early return.
    /// </summary>
    private void _levelStateEvent(levelDataGoal type,int index)
    {
        //設定ですでに開放されていたとき
        if(dataManager.instance.saveObj.showFlyerBtn) { return; }

        StartCoroutine(fieldSean.instance.delay(2.5f, () =>
        {
            dataManager.instance.saveObj.showFlyerBtn = true;
            flyerBtn.SetActive(true);
            commentManager.instance.newEvent(contentsType.level, 0);
        }));
    }

    /// <summary>
    /// The tutorial is set up first. hyoukaSpecialPopUpBtn runs before shareSpecialBtn, so when
    /// both flags are set the shared event button ends up showing the share action.
    /// </summary>
    private void Start()
    {
        tutorialSetUp();

        if (USE_IAP)
        {
            IAPManager.instance.IAPEvent.AddListener(IAPEvent);
        }
        
        hyoukaSpecialPopUpBtn();
        shareSpecialBtn();
        showBunney();
    }

    /// <summary>
    /// Waits for assetLoader to finish, and replaces socialInfoMation only when a result came back,
    /// so a failed load keeps the inspector value. It shows an update notice only for a new version
    /// in Japanese, then clears isSaveSuccess and saves system data.
    /// </summary>
    private IEnumerator getSocialInfoFromServer()
    {
        socialInfo socialInfoObj = null;

        yield return StartCoroutine(assetLoader.instance.load<socialInfo>("socialinfo", "socialInfo", (a) =>
        {
            socialInfoObj = a;
        }));

        if (socialInfoObj != null)
        {
            socialInfoMation = socialInfoObj;
        }

        //日本語
        if (dataManager.instance.isNewVersion && ValsaraLangManager.language == SystemLanguage.Japanese)
        {
            yesNobox.instance.setText("更新ありがとうございます！\n" +
                                      "詳細は左上「i」ボタン->「お問い合わせ」よりWebにてご確認いただけます。"
                                      , "OK", null);
            yesNobox.instance.setActive(true);
        }

        // savePause sets this flag to true, so it is true only from a pause save until this point.
        dataManager.instance.systemSaveObj.isSaveSuccess = false;
        dataManager.instance.saveSystemData();
    }

    private void IAPEvent(IAPType type, string itemName)
    {
        // Only success, failure, network-message and init-failure types are handled; any other
        // type is ignored.
        if (type == IAPType.buyItemSuccess)
        {
            //有料フライヤー追加
            if (itemName == instance.BuyItemsIAP[0])
            {
                dataManager.instance.saveObj.buyFlyerCount += BuyFliyerMaxCount;
                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);
            }
            //コイン購入
            else if (itemName == instance.BuyItemsIAP[1] || itemName == instance.BuyItemsIAP[2] 
                  || itemName == instance.BuyItemsIAP[3])
            {
                // A coin amount of 0 or less only logs an error, and the logger is off, so nothing
                // is granted or shown.
                var coin = buyCoinPanel.getCoin(itemName);

                if (coin > 0)
                {
                    addAndShowMoneyLoad(coin);
                    soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);
                }
                else
                {
                    Debug.LogError("coinの値が0か-1だよ");
                }
            }
        }
        else if (type == IAPType.buyItemFail)
        {
            // A failed purchase with an empty message shows no alert.
            if (itemName != string.Empty)
            {
                NativeMessenger.ShowAlert(itemName, () => { });
            }
        }
        else if (type == IAPType.buyItemSuccessNetworkMessage)
        {
            NativeMessenger.ShowAlert(itemName, () =>
            {

            });
        }
        else if (type == IAPType.initFail)
        {
            // Turns IAP off for the rest of the session, because the flag is static.
            USE_IAP = false;
        }
    }

    private void Update()
    {
        myUpdate.Invoke();
    }

    /// <summary>
    /// Pausing stores the close time; resuming recomputes the elapsed seconds and adjusts the
    /// timers from them.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            savePause();
        }
        else
        {
            load();
        }
    }

    public void stopTime(bool _isStopTime)
    {
        // Setting the same value again is a no-op, so listeners fire only on a change.
        if (_isStopTime == isStopTime) { return; }
        isStopTime = _isStopTime;
        stopTimeEvent.Invoke(isStopTime);
    }

    /// <summary>
    /// When onlyShowMoney is true, the UI and in-memory money change but the saved money does not.
    /// For -300: the saved and in-memory balances drop by 300, analytics records -300, and no sound
    /// plays. Zero and positive amounts play the coin sound.
    /// </summary>
    public void addAndShowMoney(int _money, bool onlyShowMoney = false)
    {
        howGetMoney.howGetMoney(_money);

        if (!onlyShowMoney)
        {
            dataManager.instance.saveObj.money += _money;
        }

        money += _money;
        moneyUI.ShowMoney(_money);

        if (_money < 0)
        {
            valsara.common.Analytics.useVirtualMoney(_money);
        }
        else
        {
            soundManager.instance.PlaySe("add_money", soundManger_clipState.SE_PRELOAD);
        }
    }

    /// <summary>
    /// Same bookkeeping as addAndShowMoney, but it always updates the saved value, uses the load
    /// animation instead of howGetMoney, and plays no sound.
    /// </summary>
    public void addAndShowMoneyLoad(int _money)
    {
        moneyUI.loadMoneyAndAnim(_money);
        dataManager.instance.saveObj.money += _money;
        money += _money;

        if (_money < 0)
        {
            valsara.common.Analytics.useVirtualMoney(_money);
        }
    }

    /// <summary>
    /// フライヤーのカウントダウン
    /// maxCountが-1以上ならmaxCount
    /// nextWaitTimeならnextWaitTime
    /// </summary>
    /// <param name="maxCount"></param>
    public void flyerCountDown(int maxCount = -1)
    {
        // Stops any running free flyer countdown first, so only one loop ever writes
        // freeFlayerTime.
        if (flayerTimeCorutine != null)
        {
            StopCoroutine(flayerTimeCorutine);
        }

        flayerTimeCorutine = StartCoroutine(_flyerCountDown(maxCount));
    }

    /// <summary>
    /// Starts one above the target and saves after each one-second decrement until the value
    /// reaches -2, then sets it to 0. For maxCount 3: 4 becomes 3, 2, 1, 0, -1, -2, which is six
    /// ticks, so readers briefly see 0 and -1 before the final 0.
    /// </summary>
    private IEnumerator _flyerCountDown(int maxCount = -1)
    {
        dataManager.instance.systemSaveObj.freeFlayerTime = (maxCount != -1 ? maxCount + 1 : freeFlyerNextWaitTime + 1);

        while (dataManager.instance.systemSaveObj.freeFlayerTime != -2)
        {
            dataManager.instance.systemSaveObj.freeFlayerTime--;
            save();
            yield return waitTime;
        }

        dataManager.instance.systemSaveObj.freeFlayerTime = 0;
    }

    public void addCharaCountDown(flyerType type, int maxCount = -1)
    {
        if (addCharaCorutine != null)
        {
            StopCoroutine(addCharaCorutine);
        }

        // The free and buy countdowns share this one handle, so only one add-chara countdown runs
        // at a time.
        addCharaCorutine = type == flyerType.free
                         ? StartCoroutine(_freeAddCharaCountDown(maxCount))
                         : StartCoroutine(_buyAddCharaCountDown(maxCount));
    }

    private IEnumerator _freeAddCharaCountDown(int maxCount)
    {
        // With no explicit count, the length is the base time + 1, plus RoomAddFlyerTime per
        // table, plus 10 if buyShowAllChara is set. For a base of 30, 5 per table, 2 tables and
        // the flag set: 31 + 10 + 10 = 51.
        if (maxCount == -1)
        {
            dataManager.instance.systemSaveObj.freeAddCharaTime = freeFlyerAutoClickTime + 1;
            dataManager.instance.systemSaveObj.freeAddCharaTime += gameManager.instance.RoomAddFlyerTime * dataManager.instance.saveObj.tableCount;

            if (dataManager.instance.saveObj.buyShowAllChara)
            {
                dataManager.instance.systemSaveObj.freeAddCharaTime += 10;
            }
        }
        else
        {
            dataManager.instance.systemSaveObj.freeAddCharaTime = maxCount + 1;
        }

        // Unlike the buy loop, this one does not save each tick, so the saved value updates only
        // when something else saves.
        while (dataManager.instance.systemSaveObj.freeAddCharaTime != -2)
        {
            dataManager.instance.systemSaveObj.freeAddCharaTime--;
            yield return waitTime;
        }

        // When the countdown ends it reports one flyer step to the level-up check.
        dataManager.instance.systemSaveObj.freeAddCharaTime = 0;
        dataManager.instance.checkLevelUp(levelDataGoal.flyer, 1);
    }

    /// <summary>
    /// Same timing rules as the free version, but it uses buyFlyerAutoClickTime and saves after
    /// every tick.
    /// </summary>
    private IEnumerator _buyAddCharaCountDown(int maxCount)
    {
        if (maxCount == -1)
        {
            dataManager.instance.systemSaveObj.buyAddCharaTime = buyFlyerAutoClickTime + 1;
            dataManager.instance.systemSaveObj.buyAddCharaTime += gameManager.instance.RoomAddFlyerTime * dataManager.instance.saveObj.tableCount;
            
            if (dataManager.instance.saveObj.buyShowAllChara)
            {
                dataManager.instance.systemSaveObj.buyAddCharaTime += 10;
            }
        }
        else
        {
            dataManager.instance.systemSaveObj.buyAddCharaTime = maxCount + 1;
        }

        while (dataManager.instance.systemSaveObj.buyAddCharaTime != -2)
        {
            dataManager.instance.systemSaveObj.buyAddCharaTime--;
            save();
            yield return waitTime;
        }

        dataManager.instance.systemSaveObj.buyAddCharaTime = 0;
        dataManager.instance.checkLevelUp(levelDataGoal.flyer, 1);
    }

    private void savePause()
    {
        DateTime dt = DateTime.Now;
        // Stored as the binary form of local time so that load can rebuild it with
        // DateTime.FromBinary.
        dataManager.instance.systemSaveObj.closeAppTime = dt.ToBinary().ToString();
        closeToOpenSeconds = 0;
        dataManager.instance.systemSaveObj.isSaveSuccess = true;
        save();
    }

    private void save()
    {
        dataManager.instance.saveSystemData();
    }

    private void load()
    {
        // The saved close time is cleared after use, so one pause is counted only once.
        if (dataManager.instance.systemSaveObj.closeAppTime != string.Empty)
        {
            DateTime dt = DateTime.FromBinary(Convert.ToInt64(dataManager.instance.systemSaveObj.closeAppTime));
            // Elapsed time is rounded down to whole seconds; 45.8 seconds away counts as 45.
            closeToOpenSeconds = (int)Math.Floor((DateTime.Now - dt).TotalSeconds);
            dataManager.instance.systemSaveObj.closeAppTime = string.Empty;
        }

        if (dataManager.instance.systemSaveObj.freeFlayerTime <= 0)
        {
            dataManager.instance.systemSaveObj.freeFlayerTime = 0;
        }
        else
        {
            // The remaining time is cut by the time spent away. For 120 saved and 45 away, the
            // countdown restarts at 75; if 120 or more seconds passed, it stays at 0 and nothing
            // restarts.
            int usedSec = dataManager.instance.systemSaveObj.freeFlayerTime - closeToOpenSeconds;
            dataManager.instance.systemSaveObj.freeFlayerTime = 0;

            if (usedSec > 0)
            {
                flyerCountDown(usedSec);
            }
        }

        // Runs after closeToOpenSeconds is known, because showPresent adds it to the present
        // timer.
        showPresent();
    }

    public void post(string url, string bodyJsonString, Action<bool, string> callBack)
    {
        // Passing an empty basics string means no Authorization header is sent.
        StartCoroutine(_Post(url, bodyJsonString, callBack, string.Empty));
    }

    public void post(string url, string bodyJsonString, Action<bool, string> callBack, string basics)
    {
        StartCoroutine(_Post(url, bodyJsonString, callBack, basics));
    }

    private IEnumerator _Post(string url, string bodyJsonString, Action<bool, string> callBack,string basics)
    {
        // The using declaration disposes the request when the coroutine finishes.
        using var request = new UnityWebRequest(url, "POST");
        byte[] bodyRaw = Encoding.UTF8.GetBytes(bodyJsonString);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json; charset=UTF-8");

        // basics is sent as given after "Basic ", so the caller must pass the already-encoded
        // credentials.
        if(basics != string.Empty)
            request.SetRequestHeader("Authorization", "Basic "+ basics);

        yield return request.SendWebRequest();

        // Response codes 200 to 298 count as success and pass the body text. Otherwise the
        // callback gets the request error or, failing that, a fixed message, so it is called
        // exactly once.
        if (request.responseCode >= 200 && request.responseCode <= 298)
        {
            callBack(true, request.downloadHandler.text);
        }
        else if (!string.IsNullOrEmpty(request.error))
        {
            callBack(false, request.error);
        }
        else
        {
            callBack(false, "エラーが発生しました");
        }
    }

    private void tutorialSetUp()
    {
        // Loads the tutorial manager only while the tutorial is pending and none is tagged in the
        // scene, and parents it under completeObjWrap, which is then shown.
        if (dataManager.instance.saveObj.hasTutorial && !GameObject.FindWithTag("tutorial"))
        {
            var obj = dataManager.instance.loadPrefab(contentsType.empty, "tutorial/tutorialManager");
            var objInstance = Instantiate(obj, Vector3.zero, Quaternion.identity);
            objInstance.transform.SetParent(dataManager.instance.completeObjWrap.transform, false);
            dataManager.instance.completeObjWrap.SetActive(true);
        }
    }

    public void tutorial(tutorialType type,int count = 0)
    {
        // Once the tutorial is done, calls are ignored and no tutorialEvent fires.
        if(!dataManager.instance.saveObj.hasTutorial) { return; }

        if(type == tutorialType.finishFirstStory)
        {
            // Finishing the first story also closes the story panel before listeners are told.
            animateMenuPanels.close(panelName.story);
        }

        tutorialEvent.Invoke(type,count);
    }

    public void socialShareChoser(Action callBack = null)
    {
        //追加でボタンを表示することになったら
        if(dataManager.instance.saveObj.shareSpecialBtn)
        {
            gameManager.instance.shareSpecialPopUp();
            return;
        }

        gameManager.instance.shareManger.setDifferentContents(shareChooseBox.shareType.FACEBOOK,null,null);

        shareManger.share(null, socialShareImgName, (result) =>
        {
            // Only a successful share thanks the player, marks endSocialShare and runs the
            // callback; failure does nothing.
            if (result.IsSucceeded)
            {
                commentManager.instance.showEvent(commentEvent.thanksShare);
                dataManager.instance.saveObj.endSocialShare = true;

                if (callBack != null)
                {
                    callBack.Invoke();
                }
            }
        },true);
    }

    public void hideAllShareBtn()
    {
        // Clears both special flags and hides the one shared event button used by both share and
        // review.
        dataManager.instance.saveObj.shareSpecialBtn = false;
        dataManager.instance.saveObj.hyoukaSpecialBtn = false;
        dataManager.instance.saveObj.shareSpecialBtn = false;
        shereEventBtn.gameObject.SetActive(false);
    }

    public void uCanWatchSecondStoryBtn_neverShow()
    {
        shereEventBtn.gameObject.SetActive(false);
        dataManager.instance.saveObj.showSecondStory = true;
        dataManager.instance.saveObj.showSecondStoryBtn = false;
    }

    public void shareSpecialPopUp()
    {
        // Flags are cleared first. If the share fails, the popup stays open and the flag stays
        // false unless the player cancels.
        hideAllShareBtn();
        sherePopUp.setUpAndShow
            //title
            (   nekoLangs.SHARE_GET_COIN_TITLE.load(),
                //txt
                nekoLangs.SHARE_GET_COIN_CONTENT.load(),
                //ok
                () =>
                {
                    instance.shareManger.setDifferentContents(shareChooseBox.shareType.FACEBOOK,null,null);

                    shareManger.share(null, socialShareImgName, (result) =>
                    {
                        if (result.IsSucceeded)
                        {
                            yesNobox.instance.setText(nekoLangs.LANG_SHARE_GET_COIN_END.load(), nekoLangs.COMMON_CLOSE.load(), null);
                            yesNobox.instance.setActive(true);
                            // A successful special share grants a fixed 500 coins through
                            // addAndShowMoney, so the amount is saved.
                            addAndShowMoney(500);
                            soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
                            dataManager.instance.saveObj.endSocialShare = true;
                            dataManager.instance.saveObj.shareSpecial = true;
                            dataManager.instance.saveObj.shareSpecialBtn = false;
                            sherePopUp.hide();
                        }
                    }, true);
                },
                //cancel
                () =>
                {
                    // Cancelling restores the flag and shows the event button again, so the offer
                    // stays available.
                    dataManager.instance.saveObj.shareSpecialBtn = true;
                    shareSpecialBtn();
                }
            );
    }

    public void shareSpecialBtn()
    {
        if (dataManager.instance.saveObj.shareSpecialBtn)
        {
            setUpAndShowShareEventBtn(shareSpecialPopUp, nekoLangs.SHARE_BTN_TITLE.load());
        }
    }

    public void hyoukaChoser(Action callBack = null)
    {
        //追加でボタンを表示することになったら
        if (dataManager.instance.saveObj.hyoukaSpecialBtn)
        {
            // While the special review flag is set, the reward popup replaces the plain review
            // prompt.
            instance.hyoukaSpecialPopUp();
        }
        else
        {
            //サイン出す前提はない
            gameManager.instance.hyoukaAppSetAndShow(()=> {
                if(callBack != null)
                {
                    callBack.Invoke();
                }

                valsara.common.Analytics.review("default");
            });
        }
    }

    public void hyoukaSpecialPopUp()
    {
        // Mirrors shareSpecialPopUp: the flags are cleared first, 500 coins are granted when
        // hyoukaApp reports success, and cancel restores the flag and the button.
        hideAllShareBtn();
        sherePopUp.setUpAndShow
            //title
            (   nekoLangs.HYOUKA_GET_COIN_TITLE.load(),
                //txt
                nekoLangs.HYOUKA_GET_COIN_CONTENT.load(),
                //ok
                () =>
                {
                    hyoukaAppSetAndShow(() =>
                    {
                        //iosなんかはそもそもシェアで評価があるからサインがみれるかどうかは確認できない
                        yesNobox.instance.setText(nekoLangs.HYOUKA_GET_COIN_END.load(), nekoLangs.COMMON_CLOSE.load(), null);
                        yesNobox.instance.setActive(true);
                        addAndShowMoney(500);
                        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
                        dataManager.instance.saveObj.hyoukaSpecial = true;
                        dataManager.instance.saveObj.hyoukaSpecialBtn = false;

                        valsara.common.Analytics.review("500Coin");
                        sherePopUp.hide();
                    });
                },
                //cancel
                () =>
                {
                    dataManager.instance.saveObj.hyoukaSpecialBtn = true;
                    hyoukaSpecialPopUpBtn();
                }
            );
    }

    public void hyoukaSpecialPopUpBtn()
    {
        if (dataManager.instance.saveObj.hyoukaSpecialBtn)
        {
            setUpAndShowShareEventBtn(hyoukaSpecialPopUp, nekoLangs.HYOUKA_BTN_TITLE.load());
        }
    }

    public void hyoukaAppSetAndShow(Action callBack = null)
    {
        // hyoukaApp opens the platform store URL. Success marks endReview before the caller's
        // callback runs, and only the no-network failure shows an alert.
        hyoukaApp.show(storeUrl, () =>
        {
            commentManager.instance.showEvent(commentEvent.thanksHyouka);
            dataManager.instance.saveObj.endReview = true;

            if (callBack != null)
            {
                callBack.Invoke();
            }
        }, (type) =>
        {
            //接続不可
            if (type == hyoukaApp.failType.noNetwork)
            {
                NativeMessenger.ShowAlert(nekoLangs.ERRO_CANT_CONNECT.load(), () => { });
            }
        });
    }

    private void setUpAndShowShareEventBtn(UnityAction addFunc, string txt)
    {
        // Removing all listeners first means the button runs only the most recently assigned
        // action.
        shereEventBtn.onClick.RemoveAllListeners();
        shereEventBtn.onClick.AddListener(addFunc);
        shereEventTxt.text = txt;
        shereEventBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// プレゼントが見れるかチェック
    /// </summary>
    private void showPresent()
    {
        // Time away keeps piling onto presentTime. Once it reaches 3750 seconds with a network
        // connection, a present spawns unless one tagged present already exists. The timer resets
        // only when one actually spawns.
        dataManager.instance.saveObj.presentTime += closeToOpenSeconds;

        //インターネットに接続していないとき
        //３７５０秒まで時間が溜まっていないとき
        if (Application.internetReachability == NetworkReachability.NotReachable
            || dataManager.instance.saveObj.presentTime < 3750)
        {
            return;
        }

        //フィールドにいなかったら
        var isPresent = GameObject.FindWithTag("present");
        if (!isPresent)
        {
            var obj = dataManager.instance.loadPrefab(contentsType.empty, presentPrefabName);
            dataManager.instance.saveObj.presentTime = 0;
            var objInstance = Instantiate(obj, presentPos[0], Quaternion.identity);
            objInstance.GetComponent<field_present>().init(fieldGetMoneyWrap, fieldGetMoney);
        }
    }

    private void showBunney()
    {
        //見せる日付より前だったら
        if (dataManager.instance.saveObj.openCloseApp % 7 != 0 || GameObject.FindWithTag("bunney")) { return; }

        StartCoroutine(_showBunney());
    }

    private IEnumerator _showBunney()
    {
        // The bunny spawns 20 seconds after Start.
        yield return new WaitForSeconds(20.0f);
        var obj = dataManager.instance.loadPrefab(contentsType.empty, bunneyPrefabName);
        var objInstance = Instantiate(obj, Vector3.zero, Quaternion.identity);
        objInstance.GetComponent<cm_charaController>().init(fieldGetMoneyWrap, fieldGetMoney, bunneyMoveRoot);
    }

    /// <summary>
    /// Uses only the minutes and seconds parts, so hours are dropped: 3725 seconds, which is 1 h 2
    /// m 5 s, gives "02:05".
    /// </summary>
    public string secondToTimeFormat(int seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        sb.Length = 0;
        sb.AppendFormat("{0:00}:{1:00}", t.Minutes, t.Seconds);
        return sb.ToString();
    }

    public void showStory(int storyID)
    {
        // Passes straight through to the story panel; showSubStory does the same for sub-stories.
        storyPanel.showStory(storyID);
    }

    public void showSubStory(int storyID)
    {
        storyPanel.showSubStory(storyID);
    }
}

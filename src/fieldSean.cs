/*
 * Keeps the field's characters in step with the save data and with time spent away from the app,
 * as a singleton MonoBehaviour. On first open (Start) and on resume (_load),
 * closeToOpenAppCountCharaEatFoodPlayItemCount turns the seconds since the app closed into counts
 * of characters to add, remove, feed and send to play. Those counts drive placement: characters
 * come from a pool and fill empty waiting slots first, then random positions with autoMove. New
 * IDs come from chooseNewCharaID, getNewCharaID and charaIDAlgorithmCore, which draw from cached
 * lists of owned and not-yet-owned IDs. nowCharaCount and the save data's hasCharaField (count per
 * ID) are the shared state that spawning and charaDecrement keep in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class fieldSean : MonoBehaviour
{
    /// <summary>
    /// Awake assigns the first instance; any later duplicate destroys its own GameObject.
    /// </summary>
    public static fieldSean instance { get; private set; }

    /// <summary>
    /// Result of picking an ID: the ID, plus whether addItemData reported it as newly obtained.
    /// </summary>
    public struct chooseCharaID
    {
        public bool isNew;
        public int charaID;
    }

    [SerializeField, Space(10), Header("おすもうさんの設定")] float eatTime;
    [SerializeField] float playTime;
    [SerializeField] float playInteriorTime;
    [SerializeField] float ghostMoveSpeed;
    public int CharaSpownMaxClickCount { get { return charaSpownMaxClickCount; } }

    [SerializeField, Header("フィールド上のキャラ最大数")] int maxCharaCount;
    [SerializeField, Space(10), Header("[フィールド] 自動で出現できるキャラの最大数")] int maxAutoCharaCount_field;
    [SerializeField, Header("[フィールド] 0人から自動で出現が開始される時間")] int autoCharaStartSpownTime;
    [SerializeField, Header("[フィールド] 自動で出現のループタイム")] int autoCharaSpownTime;

    [SerializeField, Space(10), Header("[アプリ閉じた時] 自動で出現できるキャラの最大数")] int maxAutoCharaCount_default;
    /// <summary>
    /// The effective offline spawn cap. It starts at maxAutoCharaCount_default and is then raised
    /// by setMaxAutoCharaCount from the saved table count.
    /// </summary>
    int maxAutoCharaCount;
    [SerializeField, Header("[アプリ閉じた時] 自動で出現が開始される時間")] int loadAutoCharaStartSpownTime;
    [SerializeField, Header("[アプリ閉じた時] 自動で出現のループタイム")] int loadAutoCharaSpownTime;

    [SerializeField, Space(10), Header("ほいほいの数")] int charaSpownMaxClickCount;
    [SerializeField, Space(15)] GameObject chara;
    [SerializeField] GameObject waitingPosPerent;
    [SerializeField] Pool charaPool;

    [SerializeField, Space(15)] public Sprite[] defaultCharaIdle;
    public Sprite[] defaultCharaWalk;
    public Sprite[] defaultCharaWalkBack;
    public Sprite[] defaultCharaEat;
    
    [SerializeField, Space(15)] EdgeCollider2D edgeCol;
    [SerializeField] Camera mainCamera;
    [SerializeField] GameObject newCharaIcon;
    [Space(15)]
    public Sprite[] levelPanelSprite;
    [Space(15)]
    public Sprite[] numSprite;
    [SerializeField,Space(15)]field_setFood setFoodManager;
    public field_setFood SetFoodManager {
        get { return setFoodManager; }
    }
    [SerializeField] field_itemManager fieldItemPosManager;

    /// <summary>
    /// waitings and waitingsPos are parallel lists built in Awake from the children of
    /// waitingPosPerent, so index i in one list matches index i in the other.
    /// </summary>
    List<waitingPos> waitings = new List<waitingPos>();
    List<Vector2> waitingsPos = new List<Vector2>();
    /// <summary>
    /// Clamp bounds used by outSideSpownChara: index 3 and index 1 bound x (1 to 26), and index 2
    /// and index 0 bound y (11 to 18).
    /// </summary>
    float[] edgeColPos = new float[4] { 18f, 26f, 11f, 1f };
    /// <summary>
    /// chooseNewCharaID reuses this one field, and callers receive a copy because it is a struct.
    /// </summary>
    chooseCharaID charaIDAndKEY = new chooseCharaID();
    /// <summary>
    /// Scratch vector that is reused for each random spawn position.
    /// </summary>
    Vector2 setCharaSaveLoadCurrent = Vector2.zero;
    public bool isCallCharaWaitionPos { get; set; }

    /// <summary>
    /// Each CTP_ counter is reset and recomputed by closeToOpenAppCountCharaEatFoodPlayItemCount on
    /// open and on resume, and describes what happened while the app was closed.
    /// </summary>
    public int CTP_addCharaCount { get; private set; }
    public int CTP_eatFoodCount { get; private set; }
    public int CTP_playItemCount { get; private set; }
    public int CTP_nowCharaCount { get; private set; }
    public int CTP_deleteCharaCount { get; private set; }
    /// <summary>
    /// Live characters: setChara and setCharaSaveLoad add one each, and charaDecrement subtracts
    /// one.
    /// </summary>
    public int nowCharaCount { get; private set; }

    public GameObject newIconPanel;

    private void Awake()
    {
        nowCharaCount = 0;
        if (instance == null) instance = this;
        else if (instance != this) Destroy(gameObject);

        // Set to the default first, then overwritten two lines below by setMaxAutoCharaCount from
        // the saved table count.
        maxAutoCharaCount = maxAutoCharaCount_default;

        // The slot lists and the pool have to exist before Start's coroutine places any character.
        foreach (Transform child in waitingPosPerent.transform)
        {
            waitings.Add(child.gameObject.GetComponent<waitingPos>());
            waitingsPos.Add(child.gameObject.transform.position);
        }
        charaPool.setObjectPool(chara, charaPool.gameObject);
        setMaxAutoCharaCount(dataManager.instance.saveObj.tableCount);
        // Fills the owned and not-owned ID caches that charaIDAlgorithmCore reads.
        nowHasOrNotHasDirection();
    }

    /// <summary>
    /// Order on first open: compute the offline counts, trim the saved per-ID counts, respawn the
    /// saved characters, add the offline arrivals, load food and items, then top up toward
    /// FIRST_SHOW_CHARA.
    /// </summary>
    IEnumerator Start()
    {
        yield return StartCoroutine(closeToOpenAppCountCharaEatFoodPlayItemCount());
        // Until this point, resume events are ignored, so the offline catch-up runs only once
        // during startup.
        firstOpen = false;
        if (CTP_deleteCharaCount > 0 && dataManager.instance.saveObj.hasCharaField.Count > 0)
        {
            // When deletions cover every saved character, the whole map is cleared.
            if (CTP_nowCharaCount <= CTP_deleteCharaCount)
            {
                dataManager.instance.saveObj.hasCharaField.Clear();
            }
            else
            {
                // Otherwise deletions are subtracted greedily in key order. Example: {5:2, 8:3}
                // with 3 to delete gives key 5 a count of 0 and key 8 a count of 2. Zeroed entries
                // stay in the map, and setSaveLoadingChara then returns at once for them.
                int deleteCharaCount = CTP_deleteCharaCount;
                // The keys are copied first, so the loop writes values without enumerating the
                // dictionary it is changing.
                List<int> deleteArr = new List<int>(dataManager.instance.saveObj.hasCharaField.Keys);
                foreach (int key in deleteArr)
                {
                    if (dataManager.instance.saveObj.hasCharaField[key] > 0)
                    {
                        int del = dataManager.instance.saveObj.hasCharaField[key];
                        if(deleteCharaCount < del)
                        {
                            del = deleteCharaCount;
                        }
                        dataManager.instance.saveObj.hasCharaField[key] -= del;
                        deleteCharaCount -= del;
                    }
                    if (deleteCharaCount <= 0)
                    {
                        break;
                    }
                }
            }
        }
        yield return null;
        if (dataManager.instance.saveObj.hasCharaField.Count > 0)
        {
            // Each entry respawns its count of characters with that ID. setSaveLoadingChara does
            // not write to hasCharaField, so the saved counts are not doubled.
            foreach (KeyValuePair<int, int> charaDic in dataManager.instance.saveObj.hasCharaField)
            {
                setSaveLoadingChara(charaDic.Value, charaDic.Key);
            }
        }
        // Offline arrivals get fresh IDs through setChara, which does add them to hasCharaField.
        setLoadingChara(CTP_addCharaCount);
        StartCoroutine(setFoodManager.load());
        StartCoroutine(fieldItemPosManager.load());
        // On first access, 13 extra characters are added. Otherwise, until finishFirstStory, the
        // field is topped up to 13; for example, 5 present means 8 are added.
        if (dataManager.instance.isFirstAcessApp)
        {
            setLoadingChara(FIRST_SHOW_CHARA);
        }
        else
        {
            if (!dataManager.instance.saveObj.finishFirstStory && nowCharaCount < FIRST_SHOW_CHARA)
            {
                setLoadingChara(FIRST_SHOW_CHARA - nowCharaCount);
            }
        }
        // If the field is still empty, the timed auto-spawn starts.
        if (nowCharaCount == 0)
        {
            autoSpownChara();
        }
    }
    /// <summary>
    /// Number of characters shown on first launch, and the minimum kept on the field until
    /// finishFirstStory is set.
    /// </summary>
    static readonly int FIRST_SHOW_CHARA = 13;

    bool firstOpen = true;
    void OnApplicationPause(bool isPause)
    {
        // Runs only when the app returns from pause, and only after Start has cleared firstOpen.
        if (!isPause && !firstOpen)
        {
            load();
        }
    }
    void load()
    {
        StartCoroutine(_load());
    }

    /// <summary>
    /// Resume path. Because characters already exist on the field, deletions here remove live
    /// characters instead of trimming save counts: first from waiting slots (last slot first), then
    /// from active children.
    /// </summary>
    IEnumerator _load()
    {
        yield return StartCoroutine(closeToOpenAppCountCharaEatFoodPlayItemCount());
        StartCoroutine(setFoodManager.load());
        StartCoroutine(fieldItemPosManager.load());
        if (CTP_deleteCharaCount > 0)
        {
            int deleteCharaCount = CTP_deleteCharaCount;
            for (int i = (waitings.Count - 1); i >= 0; i--)
            {
                int charaID = waitings[i].destroyChara();
                // A negative ID from destroyChara is treated as an empty slot and is not counted.
                if (charaID >= 0)
                {
                    charaDecrement(charaID);
                    deleteCharaCount--;
                }
                if (deleteCharaCount <= 0)
                {
                    break;
                }
            }
            if (deleteCharaCount > 0)
            {
                // Any remaining deletions come from active children of this object, each read as a
                // chara.
                foreach (Transform child in gameObject.transform)
                {
                    if (child.gameObject.activeInHierarchy)
                    {
                        chara deleteChara = child.gameObject.GetComponent<chara>();
                        deleteChara.destroyChara();
                        charaDecrement(deleteChara.CharaID);
                        deleteCharaCount--;
                        if (deleteCharaCount <= 0)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // If anyone arrived, anyone ate, or the gap exceeded EatTime, characters flagged
        // startDestroy are removed.
        if (CTP_addCharaCount > 0 || CTP_eatFoodCount > 0 || gameManager.instance.closeToOpenSeconds > fieldSean.instance.EatTime)
        {
            foreach (Transform childDestroy in gameObject.transform)
            {
                if (childDestroy.gameObject.activeInHierarchy)
                {
                    chara child = childDestroy.gameObject.GetComponent<chara>();
                    if (child.startDestroy)
                    {
                        child.destroyChara();
                    }
                }
            }
        }
        setLoadingChara(CTP_addCharaCount);
        // Cleared once the arrivals are placed.
        CTP_addCharaCount = 0;
        yield break;
    }
    public List<int> getHasCharaID()
    {
        return setFoodManager.getHasCharaID();
    }
    /// <summary>
    /// Offline calculation. CTP_nowCharaCount is the sum of the saved per-ID counts. The away time
    /// is read once from the saved closeAppTime, which is then emptied, and only when
    /// closeToOpenSeconds is still 0.
    /// </summary>
    IEnumerator closeToOpenAppCountCharaEatFoodPlayItemCount()
    {
        int charaAddCount = 0;
        int eatFoodCount = 0;
        CTP_addCharaCount = 0;
        CTP_eatFoodCount = 0;
        CTP_playItemCount = 0;
        CTP_nowCharaCount = 0;
        CTP_deleteCharaCount = 0;

        if (dataManager.instance.saveObj.hasCharaField.Count > 0)
        {
            foreach (int count in dataManager.instance.saveObj.hasCharaField.Values)
            {
                CTP_nowCharaCount += count;
            }
        }
        if (gameManager.instance.closeToOpenSeconds == 0 && dataManager.instance.systemSaveObj.closeAppTime != string.Empty)
        {
            string loadTimeStr = dataManager.instance.systemSaveObj.closeAppTime;
            System.DateTime loadTime = System.DateTime.FromBinary(System.Convert.ToInt64(loadTimeStr));
            gameManager.instance.closeToOpenSeconds = (int)System.Math.Floor((System.DateTime.Now - loadTime).TotalSeconds);
            dataManager.instance.systemSaveObj.closeAppTime = string.Empty;
        }
        
        // Arrivals while away. Example: 600 s away, a 60 s start and a 120 s loop give
        // (600-60)/120 = 4. A negative result is raised to 0.
        eatFoodCount = Mathf.FloorToInt((gameManager.instance.closeToOpenSeconds - loadAutoCharaStartSpownTime) / loadAutoCharaSpownTime);
        if(eatFoodCount < 0)
        {
            eatFoodCount = 0;
        }

        // Feeding is only modelled when food was left and the gap exceeds eatTime.
        if (dataManager.instance.saveObj.beforeHasFoodCount > 0 && gameManager.instance.closeToOpenSeconds > eatTime)
        {
            // At most as many characters as there was food can eat. Example: 3 present plus 4
            // arrivals against 5 food gives 5.
            charaAddCount = Mathf.Clamp(CTP_nowCharaCount + eatFoodCount, 0, dataManager.instance.saveObj.beforeHasFoodCount);
            if (charaAddCount > 0)
            {
                int loadTime = 0;
                // The start delay is subtracted only when the field was empty at close.
                if(CTP_nowCharaCount == 0)
                {
                    loadTime = loadAutoCharaStartSpownTime;
                }
                // Number who ate, capped by charaAddCount. Example: 600 s with eatTime 100 and
                // loadTime 0 gives 6, capped to 5.
                CTP_eatFoodCount = Mathf.Clamp(Mathf.FloorToInt((gameManager.instance.closeToOpenSeconds - loadTime) / eatTime), 0, charaAddCount);
                if (dataManager.instance.saveObj.hasItemPos.Count > 0)
                {
                    // Counted only when items are placed, with one eat plus one play cycle per
                    // character.
                    CTP_playItemCount = Mathf.Clamp(Mathf.FloorToInt((gameManager.instance.closeToOpenSeconds - loadTime) / (eatTime + playTime)), 0, charaAddCount);
                }
            }

            // Target population is now + arrivals - eaters, capped at maxAutoCharaCount.
            // Subtracting now gives the net change, and a negative value becomes a delete count.
            // Example: 3+4-5 = 2, minus 3 gives 1 delete and 0 added.
            CTP_addCharaCount = Mathf.Clamp(CTP_nowCharaCount + eatFoodCount - CTP_eatFoodCount, -100, maxAutoCharaCount);
            
            CTP_addCharaCount -= CTP_nowCharaCount;

            if (CTP_addCharaCount < 0)
            {
                CTP_deleteCharaCount = CTP_addCharaCount * -1;
                CTP_addCharaCount = 0;
            }
        }
        // If there were arrivals but nobody ate, the arrivals are added up to the remaining cap.
        // Example: cap 11, 3 present, 10 arrivals gives 8.
        if(eatFoodCount > 0 && CTP_eatFoodCount == 0)
        {
            // When the field already exceeds the cap, the upper bound is negative. Mathf.Clamp
            // returns that bound, and the check below turns it into 0.
            CTP_addCharaCount = Mathf.Clamp(eatFoodCount, 0, (maxAutoCharaCount - CTP_nowCharaCount));
            if (CTP_addCharaCount < 0)
            {
                CTP_addCharaCount = 0;
            }
        }
        yield break;
    }
    /// <summary>
    /// Adds maxCount characters with newly chosen IDs: empty waiting slots are filled in order, and
    /// the rest are placed at random in x -4.5 to 24 and y 3 to 21, moving on their own.
    /// </summary>
    void setLoadingChara(int maxCount)
    {
        if (maxCount <= 0)
        {
            return;
        }
        int addCount = 0;
        chara loadingChara = null;
        for (int i = 0; i < waitings.Count; i++)
        {
            if (waitings[i].charaID == null)
            {
                loadingChara = setChara(waitingsPos[i], -1, false);
                // A character with isFocus is spawned and counted in nowCharaCount, but it is not
                // bound to the slot and does not count toward addCount, so the loop goes on to the
                // next slot.
                if (!loadingChara.isFocus)
                {
                    waitings[i].loadingInit(loadingChara.gameObject);
                    waitings[i].chara = loadingChara.gameObject;
                    waitings[i].charaID = loadingChara.MyID;
                    addCount++;
                }
            }
            if (addCount == maxCount)
            {
                break;
            }
        }
        if (addCount < maxCount)
        {
            for (int i = addCount; i < maxCount; i++)
            {
                setCharaSaveLoadCurrent.x = Random.Range(-4.5f, 24f);
                setCharaSaveLoadCurrent.y = Random.Range(3f, 21f);
                loadingChara = setChara(setCharaSaveLoadCurrent);
                loadingChara.autoMove();
            }
        }
    }

    /// <summary>
    /// Increments nowCharaCount and takes a pooled object. When charaIDKey is -1, it picks an ID
    /// through chooseNewCharaID, which also records it in hasCharaField. A new ID gets the icon as
    /// a child. Each spawn counts toward the chara level goal.
    /// </summary>
    chara setChara(Vector2 pos, int charaIDKey = -1, bool isNewChara = false)
    {
        nowCharaCount++;
        if(charaIDKey == -1)
        {
            chooseCharaID chosen = chooseNewCharaID();
            charaIDKey = chosen.charaID;
            isNewChara = chosen.isNew;
        }
        GameObject newChara = charaPool.GetInstance();
        newChara.transform.position = pos;
        chara charaObj = newChara.GetComponent<chara>();
        charaObj.setCharaID(charaIDKey);
        if (isNewChara)
        {
            GameObject newCharaIconObj = Instantiate(newCharaIcon, newCharaIcon.transform.position, Quaternion.identity);
            newCharaIconObj.transform.SetParent(newChara.transform, false);
        }
        dataManager.instance.checkLevelUp(levelDataGoal.chara, 1,true);
        // ID 0, which getNewCharaID returns when it picks nothing special, skips the reaChara
        // goal. Other IDs report the owned-ID count minus one.
        if(charaIDKey > 0)
        {
            dataManager.instance.checkLevelUp(levelDataGoal.reaChara, dataManager.instance.saveObj.hasChara.Count-1, false);
        }
        return charaObj;
    }

    /// <summary>
    /// Same slot-then-random placement as setLoadingChara, but every character uses the given ID.
    /// The random area is wider: x -3 to 29, y 3 to 25.
    /// </summary>
    public void setSaveLoadingChara(int maxCount, int charaID)
    {
        if (maxCount <= 0)
        {
            return;
        }
        int addCount = 0;
        chara loadingChara = null;
        for (int i = 0; i < waitings.Count; i++)
        {
            if (waitings[i].charaID == null)
            {
                loadingChara = setCharaSaveLoad(waitingsPos[i], charaID);
                if (!loadingChara.isFocus)
                {
                    waitings[i].loadingInit(loadingChara.gameObject);
                    waitings[i].chara = loadingChara.gameObject;
                    waitings[i].charaID = loadingChara.MyID;
                    addCount++;
                }
            }
            if (addCount == maxCount)
            {
                break;
            }
        }
        if (addCount < maxCount)
        {
            for (int i = addCount; i < maxCount; i++)
            {
                setCharaSaveLoadCurrent.x = Random.Range(-3f, 29f);
                setCharaSaveLoadCurrent.y = Random.Range(3f, 25f);
                loadingChara = setCharaSaveLoad(setCharaSaveLoadCurrent, charaID);
                loadingChara.autoMove();
            }
        }
    }
    /// <summary>
    /// Restores a character without touching save data or level goals, so the caller keeps
    /// hasCharaField correct.
    /// </summary>
    public chara setCharaSaveLoad(Vector2 pos, int charaIDKey)
    {
        nowCharaCount++;
        GameObject newChara = charaPool.GetInstance();
        newChara.transform.position = pos;
        chara charaObj = newChara.GetComponent<chara>();
        charaObj.setCharaID(charaIDKey);
        
        return charaObj;
    }
    public void setMaxAutoCharaCount(int count)
    {
        // Example: a table count of 3 with a default of 5 gives a cap of 11.
        maxAutoCharaCount = count * 2 + maxAutoCharaCount_default;
    }

    /// <summary>
    /// Adds the item's playCharaID entries to setPositionCanDoCharaID without duplicates. This list
    /// is the source of unowned IDs, and a change in its size makes charaIDAlgorithmCore rebuild
    /// its caches.
    /// </summary>
    public void setPositionToChara(int itemID)
    {
        foreach (int charaID in dataManager.instance.itemState.param[itemID].playCharaID)
        {
            if (!dataManager.instance.saveObj.setPositionCanDoCharaID.Contains(charaID))
            {
                dataManager.instance.saveObj.setPositionCanDoCharaID.Add(charaID);
            }
        }
    }
    public void removePositionToChara(int itemID)
    {
        foreach (int charaID in dataManager.instance.itemState.param[itemID].playCharaID)
        {
            // The ID equal to charaState.param[0].sprite stays in the list.
            if (charaID != dataManager.instance.charaState.param[0].sprite)
            {
                if (dataManager.instance.saveObj.setPositionCanDoCharaID.Contains(charaID))
                {
                    dataManager.instance.saveObj.setPositionCanDoCharaID.Remove(charaID);
                }
            }
        }
    }

    /// <summary>
    /// Increments totalCharaCount, picks an ID, asks addItemData whether it is new (and plays a
    /// sound if so), then adds one to that ID's field count.
    /// </summary>
    public chooseCharaID chooseNewCharaID()
    {
        dataManager.instance.saveObj.totalCharaCount++;
        charaIDAndKEY.charaID = getNewCharaID();
        charaIDAndKEY.isNew = dataManager.instance.addItemData(contentsType.chara, charaIDAndKEY.charaID);
        if (charaIDAndKEY.isNew)
        {
            soundManager.instance.PlaySe("new_osumousan", soundManger_clipState.SE);
        }
        if (dataManager.instance.saveObj.hasCharaField.ContainsKey(charaIDAndKEY.charaID))
        {
            dataManager.instance.saveObj.hasCharaField[charaIDAndKEY.charaID]++;
        }
        else
        {
            dataManager.instance.saveObj.hasCharaField[charaIDAndKEY.charaID] = 1;
        }
        return charaIDAndKEY;
    }
    /// <summary>
    /// Returns 0 unless more than one placeable ID exists.
    /// </summary>
    public int getNewCharaID()
    {
        int charaID = 0;
        if (dataManager.instance.saveObj.setPositionCanDoCharaID.Count > 1)
        {
            int preferences = 0;
            preferences = choseRandomCountForChara();
            int rnd = Random.Range(0,200);
            // While a free or bought timer runs: a timer within 7 of its start only sets
            // neverShowReacharaFlyer. Otherwise charaIDAlgorithmCore is used when preferences <
            // 39, or when a timer is under 4 with the flag set.
            if (dataManager.instance.systemSaveObj.freeAddCharaTime > 0 || dataManager.instance.systemSaveObj.buyAddCharaTime > 0)
            {
                if (dataManager.instance.systemSaveObj.freeAddCharaTime > gameManager.instance.StartFreeAddCharaTime - 7 || dataManager.instance.systemSaveObj.buyAddCharaTime > gameManager.instance.StartBuyAddCharaTime + dataManager.instance.saveObj.roomAddFlyerTime - 7)
                {
                    neverShowReacharaFlyer = true;
                }
                else if (preferences < 39 || (dataManager.instance.systemSaveObj.freeAddCharaTime < 4 && neverShowReacharaFlyer) || (dataManager.instance.systemSaveObj.buyAddCharaTime < 4 && neverShowReacharaFlyer))
                {
                    charaID = charaIDAlgorithmCore();
                    neverShowReacharaFlyer = false;
                }
                // If no ID was picked yet, an owned ID is taken, including the first one, with a
                // chance of 10 in 43.
                if(charaID == 0 && charaIDAlgorithmCore_nowHasChara.Count > 1)
                {
                    int tmpRnd = Random.Range(0, 43);
                    if(10 > tmpRnd)
                    {
                        charaID = charaIDAlgorithmCore_nowHasChara[Random.Range(0, charaIDAlgorithmCore_nowHasChara.Count)];
                    }
                }
            }
            else if (rnd > 70 && rnd < 88 && charaIDAlgorithmCore_nowHasChara.Count > 1)
            {
                int tmpRnd = Random.Range(0, 43);
                if (10 > tmpRnd)
                {
                    charaID = charaIDAlgorithmCore_nowHasChara[Random.Range(0, charaIDAlgorithmCore_nowHasChara.Count)];
                }
            }
        }
        return charaID;
    }

    /// <summary>
    /// Range shrinks as tables grow. Example: 5 tables gives a limit of 101-35 = 66, so preferences
    /// &lt; 39 comes up 39 times in 66.
    /// </summary>
    int choseRandomCountForChara()
    {
        int preferences = 0;
        int limit = 101;
        
        limit -= dataManager.instance.saveObj.tableCount * 7;
        preferences = Random.Range(0, limit);
        return preferences;
    }
    
    /// <summary>
    /// Caches: nowHas holds the owned IDs, and notHas holds placeable IDs not yet owned.
    /// nextNeedCheck forces a rebuild after an unowned ID has been handed out.
    /// </summary>
    bool charaIDAlgorithmCore_nextNeedCheck = false;
    List<int> charaIDAlgorithmCore_nowHasChara = new List<int>();
    List<int> charaIDAlgorithmCore_notHasChara = new List<int>();
    int charaIDAlgorithmCore()
    {
        int charaID = 0;
        // Values 36 to 189 favour an owned ID. With hasCompleteItems, such a roll is redrawn over
        // 0 to 240 + money/1000, so a larger share falls above 189.
        int selectFlag = Random.Range(0, 201);
        if ((charaIDAlgorithmCore_nowHasChara.Count + charaIDAlgorithmCore_notHasChara.Count != dataManager.instance.saveObj.setPositionCanDoCharaID.Count) || charaIDAlgorithmCore_nextNeedCheck)
        {
            nowHasOrNotHasDirection();
            charaIDAlgorithmCore_nextNeedCheck = false;
        }

        int minSelectFlag = 35;
        int maxSelectFlag = 190;
        if (selectFlag > minSelectFlag && selectFlag < maxSelectFlag && dataManager.instance.saveObj.hasCompleteItems)
        {
            int multSelectFlag = Mathf.FloorToInt(dataManager.instance.saveObj.money / 1000);
            selectFlag = Random.Range(0, 241 + multSelectFlag);
        }

        // Picks an owned ID (from the second entry on) in any of three cases: the flyer counter is
        // under 3 and the roll is in range; fewer than two owned picks have happened since the
        // last unowned one; or nothing unowned is left.
        if ((gameManager.instance.freeFlyerShowCounter < 3 && selectFlag > minSelectFlag && selectFlag < maxSelectFlag && charaIDAlgorithmCore_nowHasChara.Count > 1) ||
            (charaIDAlgorithmCore_nowHasChara.Count > 1 && waitForNextCharaInterval < 2) || charaIDAlgorithmCore_notHasChara.Count == 0) 
        {
            charaID = charaIDAlgorithmCore_nowHasChara[Random.Range(1, charaIDAlgorithmCore_nowHasChara.Count)];
            waitForNextCharaInterval++;
        }
        else
        {
            // Handing out an unowned ID resets the interval and the flyer counter, and marks the
            // caches stale.
            charaID = charaIDAlgorithmCore_notHasChara[Random.Range(0, charaIDAlgorithmCore_notHasChara.Count)];
            charaIDAlgorithmCore_nextNeedCheck = true;
            waitForNextCharaInterval = 0;
            gameManager.instance.freeFlyerShowCounter = 0;
        }
        return charaID;
    }

    void nowHasOrNotHasDirection()
    {
        charaIDAlgorithmCore_nowHasChara = new List<int>(dataManager.instance.saveObj.hasChara.Keys);
        charaIDAlgorithmCore_notHasChara = new List<int>(dataManager.instance.saveObj.setPositionCanDoCharaID);
        // Removes every placeable ID that is already owned.
        charaIDAlgorithmCore_notHasChara.RemoveAll(charaIDAlgorithmCore_nowHasChara.Contains);
    }
    bool neverShowReacharaFlyer = false;
    int waitForNextCharaInterval = 0;
    
    /// <summary>
    /// With no position given, the spawn point is a random viewport x from 0.3 to 1.1 at y 1.02,
    /// just above the top edge, converted to world space and clamped to the field edges. The ID is
    /// chosen first, so setChara does not choose again.
    /// </summary>
    public chooseCharaID outSideSpownChara(Vector2? pos = null)
    {
        Vector2 basePos = Vector2.zero;
        if (pos == null)
        {
            Vector3 rndPos = Vector3.zero;
            rndPos.x = Random.Range(0.3f, 1.1f);
            rndPos.y = 1.02f;
            rndPos = Camera.main.ViewportToWorldPoint(rndPos);
            basePos.x = Mathf.Clamp(rndPos.x, edgeColPos[3], edgeColPos[1]);
            basePos.y = Mathf.Clamp(rndPos.y, edgeColPos[2], edgeColPos[0]);
        }
        chooseCharaID chosen = chooseNewCharaID();
        chara outChara = setChara((pos == null) ? basePos : pos.Value, chosen.charaID, chosen.isNew);
        outChara.autoMove();
        return chosen;
    }

    public bool isCharaMax()
    {
        return (maxCharaCount <= nowCharaCount);
    }
    /// <summary>
    /// Example: max 100 with 85 present leaves 15, which returns true.
    /// </summary>
    public bool isSoonMaxChara()
    {
        int remainder = maxCharaCount - nowCharaCount;
        return (remainder <= 15);
    }
    /// <summary>
    /// 0 means idle, -1 means the first wait is running, and positive values count spawns in the
    /// current loop.
    /// </summary>
    int isActiveAutoMove = 0;

    public void autoSpownChara()
    {
        if (nowCharaCount < maxAutoCharaCount_field)
        {
            if (isActiveAutoMove == 0)
            {
                isActiveAutoMove = -1; // 最初の待ち時間の間も二つ目を起動しない
                StartCoroutine(_autoSpownChara());
            }
        }
    }
    /// <summary>
    /// Spawns up to maxAutoCharaCount_field times, one every autoCharaSpownTime. Example: with 3,
    /// the counter spawns at 1, 2 and 3, stops at 4, and resets to 0 so the loop can start again.
    /// </summary>
    IEnumerator _autoSpownChara()
    {
        yield return new WaitForSeconds(autoCharaStartSpownTime);
        isActiveAutoMove = 0;
        while (true)
        {
            isActiveAutoMove++;
            if (isActiveAutoMove > maxAutoCharaCount_field)
            {
                isActiveAutoMove = 0;
                yield break;
            }
            outSideSpownChara();
            yield return new WaitForSeconds(autoCharaSpownTime);
        }
    }

    public void charaDecrement(int _charaID)
    {
        // nowCharaCount drops even when the ID has no field entry. An entry is removed when its
        // count reaches 0, and an empty field restarts auto-spawn and shows the noOsumousan
        // tutorial.
        nowCharaCount--;
        if (!dataManager.instance.saveObj.hasCharaField.ContainsKey(_charaID))
        {
            return;
        }

        dataManager.instance.saveObj.hasCharaField[_charaID]--;

        if (dataManager.instance.saveObj.hasCharaField[_charaID] <= 0)
        {
            dataManager.instance.saveObj.hasCharaField.Remove(_charaID);
        }
        if (nowCharaCount == 0)
        {
            autoSpownChara();
            gameManager.instance.tutorial(tutorialType.noOsumousan);
        }
    }

    public float EatTime
    {
        get { return eatTime; }
    }
    public float PlayTime
    {
        get { return playTime; }
    }
    public float PlayInteriorTime
    {
        get { return playInteriorTime; }
    }
    public float GostMoveSpeed
    {
        get { return ghostMoveSpeed; }
    }

    /// <summary>
    /// waitTime:インターバル
    /// action:行動
    /// </summary>
    public IEnumerator loop(float waitTime, UnityAction action)
    {
        // The action runs before the first wait, so the first call is immediate. The loop has no
        // exit; it ends only when the coroutine is stopped.
        while (true)
        {
            action();
            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// waitTime:遅れ
    /// action:行動
    /// </summary>
    public IEnumerator delay(float waitTime, UnityAction action)
    {
        // Runs the action once, after waitTime seconds.
        yield return new WaitForSeconds(waitTime);
        action();
    }
}

/*
 * Coordinates all food tables. Awake applies the saved table count and food type. Start puts saved
 * uneaten food back on the tables, two per table, and pausing the app writes the tables' food
 * counts back to the save. Clicks on a table queue a coroutine here, and the queue runs them one
 * at a time, leftmost table first. nowEmptyFood counts emptied tables against tableCount: each
 * queued click decrements it and each table's empty-food event increments it. EmptyFood turns true
 * when the count reaches tableCount. load replays eating that happened while the app was closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class field_setFood : MonoBehaviour {

    #region 변수 Area
    [SerializeField]
    private GameObject food = default;
    [SerializeField]
    private field_table[] table = default;
    /// <summary>
    /// clickStockIEnumerator and clickStockPos are parallel lists, so every add and remove must
    /// touch both at the same index.
    /// </summary>
    private List<IEnumerator> clickStockIEnumerator = new List<IEnumerator>();
    private List<Vector2> clickStockPos = new List<Vector2>();
    private Coroutine clickStockCoroutine = null;
    private WaitForSeconds waitUserClickTime = new WaitForSeconds(1f);
    private WaitForSeconds waitLoopTime = new WaitForSeconds(3f);

    private int nowEmptyFood = 0;
    private bool EmptyFood = false;

    private Coroutine ifNotHasFoodAddCorutine = null;
    #endregion

    #region 프로퍼티 Area

    public int tableCount {
        get;
        private set;
    }

    private int foodID = -1;

    /// <summary>
    /// The loop never breaks, so it keeps the last entry in enumeration order whose value is not
    /// SALE. It stays -1 if every entry is SALE or the dictionary is empty.
    /// </summary>
    public int FoodID {
        get {
            if (foodID == -1) {
                foreach (var item in dataManager.instance.saveObj.foodSituation) {
                    if (item.Value != itemSituation.SALE) {
                        foodID = item.Key;
                    }
                }
            }
            return foodID;
        }
    }
    #endregion

    #region 유니티 이벤트 Area
    void Awake() {
        setTable(dataManager.instance.saveObj.tableCount);
        setFood(FoodID);
    }

    IEnumerator Start() {
        // 밥 획득량 처리
        if (fieldSean.instance.CTP_eatFoodCount > 0) {
            table[0].loadEatAddCoin(fieldSean.instance.CTP_eatFoodCount);
            dataManager.instance.checkLevelUp(levelDataGoal.food, fieldSean.instance.CTP_eatFoodCount);
        }
        // 로드시 밥 세팅
        int caomebackCount = (dataManager.instance.saveObj.beforeHasFoodCount - fieldSean.instance.CTP_eatFoodCount);
        if (caomebackCount > 0) {
            // 마지막 테이블 음식 개수 확인
            int lastFoodCount = caomebackCount % 2;
            int fullTableCount = (caomebackCount - lastFoodCount) / 2;
            if (lastFoodCount > 0) {
                fullTableCount += 1;
            }

            // When more tables are needed than are owned, the fill stops at tableCount - 1 tables.
            if (fullTableCount > dataManager.instance.saveObj.tableCount) {
                fullTableCount = dataManager.instance.saveObj.tableCount - 1;
            }
            // 마지막 테이블 음식 개수 set
            for (int i = 0; i < fullTableCount; i++) {
                if ((fullTableCount - 1) == i && lastFoodCount > 0) {
                    table[i].loadSetFoodCount(1);
                }
                else {
                    table[i].loadSetFoodCount(2);
                }
            }
        }
        else {
            EmptyFood = true;

        }
        yield break;
    }
    void OnApplicationPause(bool isPause) {
        if (isPause) {
            save();
        }
    }
    #endregion

    #region 기능성 Area
    /// <summary>
    /// Sums getEatCount over the active tables into beforeHasFoodCount, which Start reads back on
    /// the next load.
    /// </summary>
    private void save() {
        dataManager.instance.saveObj.beforeHasFoodCount = 0;
        for (int i = 0; i < dataManager.instance.saveObj.tableCount; i++) {
            dataManager.instance.saveObj.beforeHasFoodCount += table[i].getEatCount();
        }
    }
    /// <summary>
    /// Coroutine run on return. It drops pending click jobs, resolves seated characters, resolves
    /// the eat count, and then restarts the click jobs of tables that still have food, one frame
    /// apart.
    /// </summary>
    public IEnumerator load() {
        if (clickStockCoroutine != null) {
            StopCoroutine(clickStockCoroutine);
        }
        if (clickStockPos.Count > 0) {
            clickStockPos.Clear();
            clickStockIEnumerator.Clear();
        }
        // 앉은 상태의 캐릭터 먹이 먹을 꺼 먼저 시킴
        if (gameManager.instance.closeToOpenSeconds > fieldSean.instance.EatTime) {
            int _eatCount = Mathf.FloorToInt(gameManager.instance.closeToOpenSeconds / fieldSean.instance.EatTime);
            for (int i = 0; i < dataManager.instance.saveObj.tableCount; i++) {
                _eatCount -= table[i].destroyIfHasCharaCharaAndEatFood(_eatCount);
                if (_eatCount <= 0) {
                    break;
                }
            }
        }
        yield return null;
        // 이후에 상태 확인
        if (fieldSean.instance.CTP_eatFoodCount > 0) {
            int eatCount = fieldSean.instance.CTP_eatFoodCount;
            for (int i = 0; i < dataManager.instance.saveObj.tableCount; i++) {
                eatCount -= table[i].destroyCharaAndEatFood(eatCount);
                if (eatCount <= 0) {
                    break;
                }
            }
        }
        yield return null;
        // 이후에 빈 음식 컨트롤
        bool[] ifHasFoodAddCheck = new bool[dataManager.instance.saveObj.tableCount];
        nowEmptyFood = 0;
        // Each table with food queues a click through stockClickFoodCorutine, which decrements
        // nowEmptyFood, so every table is incremented first to balance it.
        for (int i = 0; i < dataManager.instance.saveObj.tableCount; i++) {
            ifHasFoodAddCheck[i] = table[i].ifHasFoodAddCorutine();
            // 음식 있는 테이블은 stockClickFoodCorutine 에서 -1 되므로 모든 테이블 +1
            nowEmptyFood++;
        }
        for (int i = 0; i < ifHasFoodAddCheck.Length; i++) {
            if (ifHasFoodAddCheck[i]) {
                yield break;
            }
        }
        // Reached only when no table had food, so every table counts as empty.
        nowEmptyFood = dataManager.instance.saveObj.tableCount;
        EmptyFood = true;
    }

    public List<int> getHasCharaID() {
        var EatPosHasReaChara = new List<int>();

        for (int i = 0; i < table.Length; i++) {
            var tempList = table[i].getHasCharaID();
            if (tempList.Count > 0) {
                EatPosHasReaChara.AddRange(tempList);
            }
        }
        return EatPosHasReaChara;
    }

    /// <summary>
    /// Wired in field_table.Awake to each table's emptyFoodEvent.
    /// </summary>
    public void emtyFoodEvet() {
        nowEmptyFood++;
        if (nowEmptyFood == dataManager.instance.saveObj.tableCount) {
            EmptyFood = true;
        }
    }

    // 별거 없음.
    public void stockClickFoodCorutine(IEnumerator clickCorutine, Vector2 foodPos) {
        clickStockPos.Add(foodPos);
        clickStockIEnumerator.Add(clickCorutine);
        if (clickStockCoroutine != null) {
            StopCoroutine(clickStockCoroutine);
        }
        clickStockCoroutine = StartCoroutine(_stockClickFoodCorutine());
        if (clickStockPos.Count == 1 && EmptyFood) {
            EmptyFood = false;
        }
        nowEmptyFood--;
    }
    /// <summary>
    /// Picks the smallest x. Because of &lt;=, ties go to the last queued entry. It waits for that
    /// table's coroutine to finish before removing it, pauses three seconds, and ends when the
    /// lists are empty.
    /// </summary>
    IEnumerator _stockClickFoodCorutine() {
        yield return waitUserClickTime;
        while (true) {
            if (clickStockIEnumerator.Count > 0) {
                int index = 0;
                float min = clickStockPos[0].x;
                for (int i = 0; i < clickStockIEnumerator.Count; i++) {
                    if (clickStockPos[i].x <= min) {
                        min = clickStockPos[i].x;
                        index = i;
                    }
                }
                yield return clickStockIEnumerator[index];
                clickStockIEnumerator.RemoveAt(index);
                clickStockPos.RemoveAt(index);
            }
            else {
                break;
            }
            yield return waitLoopTime;
        }
    }
    /// <summary>
    /// Stores the id so FoodID stops looking it up, and pushes the id to every table, active or
    /// not.
    /// </summary>
    public void setFood(int foodID) {
        this.foodID = foodID;
        for (int i = 0; i < table.Length; i++) {
            table[i].setFood(foodID);
        }
    }

    public void stopIfNotHasFoodAdd() {
        if (ifNotHasFoodAddCorutine != null) {
            StopCoroutine(ifNotHasFoodAddCorutine);
        }
        ifNotHasFoodAddCorutine = null;
    }
    /// <summary>
    /// Stops any running loop first, so only one fill loop runs at a time.
    /// </summary>
    public void ifNotHasFoodAdd() {
        if (ifNotHasFoodAddCorutine != null) {
            StopCoroutine(ifNotHasFoodAddCorutine);
        }
        ifNotHasFoodAddCorutine = StartCoroutine(_ifNotHasFoodAdd());
    }
    /// <summary>
    /// Every second it asks each table to refill itself if empty, spreading the tables one per
    /// frame.
    /// </summary>
    IEnumerator _ifNotHasFoodAdd() {
        var s = new WaitForSeconds(1f);
        while (true) {
            for (int i = 0; i < table.Length; i++) {
                table[i].ifNotHasFoodAdd();
                yield return null;
            }
            yield return s;
        }
    }
    #endregion


    #region 테이블 Area
    /// <summary>
    /// Tables from the previously saved count onward are switched on below the new count and off at
    /// or above it. Tables below the old count are left as they are.
    /// </summary>
    public void setTable(int count, bool isSave = true) {
        if (count > 3) {
            for (int i = 0; i < table.Length; i++) {
                table[i].changeTableCount_before(true);
            }
        }
        if (count >= 4) {
            table[0].changeTableCount(true);
            table[1].changeTableCount(true);
            table[2].changeTableCount(true);
        }
        for (int i = dataManager.instance.saveObj.tableCount; i < table.Length; i++) {
            table[i].gameObject.SetActive((i < count));
        }
        // Updated after the loop because the loop's start index reads the old count.
        dataManager.instance.saveObj.tableCount = count;
        fieldSean.instance.setMaxAutoCharaCount(dataManager.instance.saveObj.tableCount);

        if (isSave) {
            // Passing isSave false skips the level-up check.
            dataManager.instance.checkLevelUp(levelDataGoal.table, dataManager.instance.saveObj.tableCount, false);
        }
    }
    #endregion
}

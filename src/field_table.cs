/*
 * Runs one table: a food object and its eat positions. Awake wires the food's empty and click
 * events to field_setFood. A click queues setCharaToPos, which retries setChara every second until
 * every position is filled or the food is gone. eatPosComplete marks positions already given a
 * character and is reset after each full round. The destroy methods settle eating done while away
 * and return how many positions they used, so the manager can pass the rest on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class field_table : MonoBehaviour {

    #region 변수 Area
    [SerializeField]
    private field_eat[] eatPos = default;
    [SerializeField]
    private field_setFood setFoodManager = default;
    [SerializeField]
    private field_food foodscript = default;

    private bool[] eatPosComplete;

    private WaitForSeconds waitTime = new WaitForSeconds(1f);
    private List<int> eatPosHasReaChara = new List<int>();
    #endregion
    #region 유니티 이벤트 Area
    void Awake() {
        // z follows y; for example y = 10 gives z = 0.2, so lower tables get a smaller z.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y * 0.02f);

        foodscript.emptyFoodEvent.AddListener(setFoodManager.emtyFoodEvet);
        for (int i = 0; i < eatPos.Length; i++) {
            eatPos[i].food = foodscript;
        }

        eatPosComplete = new bool[eatPos.Length];
        for (int i = 0; i < eatPosComplete.Length; i++) {
            eatPosComplete[i] = false;
        }
        foodscript.userClick.AddListener(userClickFood);
    }
    #endregion

    #region 먹이 배치 위치 변경 Area
    public void changeTableCount_before(bool isShowTable) {
        for (int i = 0; i < eatPos.Length; i++) {
            eatPos[i].isNextGoTransit_before = isShowTable;
        }
    }

    /// <summary>
    /// When inactive, it returns the list from the last active call unchanged. Ids of 0 or less
    /// count as no character.
    /// </summary>
    public List<int> getHasCharaID() {
        if (!gameObject.activeInHierarchy) {
            return eatPosHasReaChara;
        }
        eatPosHasReaChara.Clear();
        for (int i = 0; i < eatPos.Length; i++) {
            if (eatPos[i].getHasCharaID() > 0) {
                eatPosHasReaChara.Add(eatPos[i].getHasCharaID());
            }
        }
        return eatPosHasReaChara;
    }

    public void changeTableCount(bool isShowTable) {
        for (int i = 0; i < eatPos.Length; i++) {
            eatPos[i].isNextGoTransit = isShowTable;
        }
    }

    /// <summary>
    /// All coins for the eat count go to the first position.
    /// </summary>
    public void loadEatAddCoin(int count) {
        eatPos[0].addCoinBox(count);
    }

    public int getEatCount() {
        return foodscript.getEatCount();
    }
    #endregion

    #region 캐릭터 관련 Area
    // 별거 없음.
    private void userClickFood() {
        setFoodManager.stockClickFoodCorutine(setCharaToPos(), transform.position);
    }

    public IEnumerator setCharaToPos() {
        while (true) {
            if (setChara()) {
                break;
            }
            yield return waitTime;
        }
    }

    public void setFood(int foodID) {
        foodscript.setFoodID(foodID);
        nextMoveChara();
    }

    public void nextMoveChara() {
        if (!gameObject.activeInHierarchy) {
            return;
        }
        for (int i = 0; i < eatPos.Length; i++) {
            eatPos[i].nextMoveChara();
        }
    }

    /// <summary>
    /// Puts 2 food on an empty table and returns true. It returns false if food is already there.
    /// </summary>
    public bool ifNotHasFoodAdd() {
        if (foodscript.hasFood) {
            return false;
        }
        foodscript.clcikFood(2);
        return true;
    }
    /// <summary>
    /// Returns true once the food is gone or every position is marked. comChara's result marks
    /// whether a position got its character. Positions already marked or occupied are skipped.
    /// </summary>
    public bool setChara() {
        // 음식이 없을 경우.
        if (!foodscript.hasFood) {
            for (int i = 0; i < eatPosComplete.Length; i++) {
                eatPosComplete[i] = false;
            }
            return true;
        }
        // 음식 있을 경우 빈 곳을 향해 캐릭터를 가게 처리.
        for (int i = 0; i < eatPos.Length; i++) {
            if (eatPosComplete[i])
                continue;
            if (eatPos[i].chara == null) {
                eatPosComplete[i] = eatPos[i].comChara();
            }
        }
        // 자리를 못 찾았는지 체크.
        for (int i = 0; i < eatPosComplete.Length; i++) {
            if (!eatPosComplete[i]) {
                return false;
            }
        }
        for (int i = 0; i < eatPosComplete.Length; i++) {
            eatPosComplete[i] = false;
        }
        return true;
    }

    // 상태 변경 함수
    public int destroyCharaAndEatFood(int maxDestroy) {
        if (maxDestroy <= 0) {
            return 0;
        }
        int destroyCount = 0;
        for (int i = 0; i < eatPos.Length; i++) {
            if (destroyCount > (maxDestroy - 1)) {
                return destroyCount;
            }
            // 밥 없으면 진입 X
            if (!foodscript.hasFood) {
                continue;
            }
            // 밥 있으면 진입 O
            bool showEmpty = ((i == 0 && eatPos[1].chara == null) || (i == 1 && eatPos[0].chara == null));
            eatPos[i].destroyCharaAndEatFood(true, showEmpty);
            eatPosComplete[i] = true;
            destroyCount++;
        }
        return destroyCount;
    }

        // 상태 변경 함수
    public int destroyIfHasCharaCharaAndEatFood(int maxDestroy) {
        if (maxDestroy <= 0) {
            return 0;
        }
        int destroyCount = 0;
        for (int i = 0; i < eatPos.Length; i++) {
            if (destroyCount > (maxDestroy - 1)) {
                return destroyCount;
            }
            // 캐릭터 있으면 진입 O
            if (eatPos[i].chara == null) {
                continue;
            }
            bool showEmpty = ((i == 0 && eatPos[1].chara == null) || (i == 1 && eatPos[0].chara == null));
            eatPos[i].destroyCharaAndEatFood(false, showEmpty);
            eatPosComplete[i] = true;
            destroyCount++;
        }
        return destroyCount;
    }

    /// <summary>
    /// If food remains, it queues a click job again and returns true. Otherwise it clears the marks
    /// and returns false.
    /// </summary>
    public bool ifHasFoodAddCorutine() {
        if (foodscript.hasFood) {
            userClickFood();
            return true;
        }
        for (int i = 0; i < eatPosComplete.Length; i++) {
            eatPosComplete[i] = false;
        }
        return false;
    }

    public void loadSetFoodCount(int foodCount) {
        foodscript.setFoodCount(foodCount);
    }
    #endregion
}

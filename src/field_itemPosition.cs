/*
 * Runs one item slot on the field: it holds the placed item, one chara using it, and one chara
 * queued at a separate waiting position. Charas are routed by waypoint lists to the use trigger or
 * to the waiting spot. When the reserved chara touches the trigger, it is hidden and the item
 * animates for the play time. Then the chara is released toward a finish point, the item's money
 * is shown, and the waiting chara is moved up. Placing or removing an item rewrites the save data
 * and the field's item lookup, and a pause event stops and resumes the play coroutine. Money shown
 * before any item exists is held back until setItem runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class field_itemPosition : fieldPos , IPointerClickHandler {
    /// <summary>
    /// Shared one-second step for the play countdown in playWaitAndComWaitPosChara.
    /// </summary>
    private WaitForSeconds waitTime = new WaitForSeconds(1f);
    public int positionID;

    public int itemID { get; private set; }                                                             // アイテムID

    [SerializeField] private float playWaitResume;                                                      // 待機キャラがアイテムに移動するまでの待ち時間
    [SerializeField] private GameObject waiting;                                                        // 待機ポジション
    private GameObject item;                                                                            // アイテムの実態
    [SerializeField] private Transform startMove;                                                       // 猫が登場する場所
    [SerializeField] private field_itemManager itemPosManager;                                          // アイテムポジションマネージャー
    [SerializeField] private GameObject enablePos;                                                      // 第二タッチ判定が可能
    [SerializeField] private GameObject enablePosArrow;                                                 // 矢印ポジション
    [SerializeField] private field_itemPosCoinBox coinBoxBalloon;                                       // コインを出力するバルーンの座標 と バルーン
    [SerializeField] private GameObject[] itemTransit;                                                  // アイテムに行くためのトランジット
    public GameObject[] finishTransitPos;                                                               // 帰るポジション

    /// <summary>
    /// Delay before the waiting chara moves up; it stays null when playWaitResume is not positive,
    /// and yielding null waits just one frame.
    /// </summary>
    private WaitForSeconds nextWaitingCharaWaitTime;
    /// <summary>
    /// Both handles to the running play coroutine: the enumerator keeps the countdown state so
    /// stopTime can restart it where it left off, and both are nulled when the run ends or is
    /// cancelled.
    /// </summary>
    private Coroutine moveCharaCorutine;
    private IEnumerator moveCharaIenumrator;
    private field_item itemScript = null;                                       // アイテム情報
    private fieldPos waitingScript;                                             // 待機ポジション情報
    /// <summary>
    /// Money that showPrice received while no item was set, added up and shown later by setItem.
    /// </summary>
    private int ifFirstLoadNullItem;
    /// <summary>
    /// Set by showEnablePosition and cleared by hideEnablePosition; OnPointerClick does nothing
    /// while it is false.
    /// </summary>
    private bool userAction;// ユーザーの行動可能

    public override void Awake() {
        base.Awake();
        if (playWaitResume > 0f) {
            nextWaitingCharaWaitTime = new WaitForSeconds(playWaitResume);
        }
        // The waiting object must carry a fieldPos; its chara and charaID act as the second slot.
        waitingScript = waiting.GetComponent<fieldPos>();

        // The z coordinate tracks the height, e.g. y 10 gives z 0.2, so slots lower on screen sit
        // at a smaller z.
        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.y * 0.02f));

        // Pause handler; see stopTime.
        gameManager.instance.stopTimeEvent.AddListener(stopTime);

        enablePos.SetActive(false);
        enablePosArrow.SetActive(false);
    }

    // 現在配置してるアイテム
    public void setItem(int _itemID) {
        itemID = _itemID;
        // The manager's item object serves as a template; the copy is parented with
        // worldPositionStays false, so the template's position becomes an offset from this slot.
        item = Instantiate(itemPosManager.item, itemPosManager.item.transform.position, Quaternion.identity);
        itemScript = item.GetComponent<field_item>();
        itemScript.setItemID(itemID);
        item.transform.SetParent(transform, false);
        // Records the item under this slot's positionID in the save data; resetItemAndAllChara
        // removes the entry again.
        dataManager.instance.saveObj.hasItemPos[positionID] = itemID;
        fieldSean.instance.setPositionToChara(itemID);

        // Flushes money held while no item existed, e.g. 5 and 3 queued earlier appear as one 8.
        if (ifFirstLoadNullItem > 0) {
            showPrice(ifFirstLoadNullItem);
            ifFirstLoadNullItem = 0;
        }
    }

    // アイテムポジションが空いてたら猫を送り込む
    public bool setAndStartMoveChara(GameObject _chara, string _charaID, GameObject[] goItemTransitPos) {
        // Claims the item slot only when it is empty, and sends the chara along goItemTransitPos
        // (if given), then itemTransit, ending at the trigger enablePos. A non-null
        // goItemTransitPos needs at least one element, since its first entry starts the move.
        // Returns true whenever the slot is occupied afterwards, including by a different chara
        // claimed earlier.
        var charaNav = _chara.GetComponent<chara>();
        if (this.chara == null) {
            // 検索キャラが存在してない場合
            this.chara = _chara;
            charaID = _charaID;
            // E.g. goItemTransitPos [A, B] and itemTransit [C] start the move toward A, then queue
            // B, C and enablePos.
            if (goItemTransitPos != null) {
                // 配列のポジションが途中からアイテムポジションにいく場合
                startMoveChara(_chara, goItemTransitPos[0].transform.position);
                for (int i = 1; i < goItemTransitPos.Length; i++) {
                    charaNav.addNextPosition(goItemTransitPos[i].transform.position);
                }
                if (itemTransit.Length > 0) {
                    for (int i = 0; i < itemTransit.Length; i++) {
                        charaNav.addNextPosition(itemTransit[i].transform.position);
                    }
                }
                charaNav.addNextPosition(enablePos.transform.position);
            } else if (itemTransit.Length > 0) {
                // アイテムポジションに直接行く場合
                startMoveChara(_chara, itemTransit[0].transform.position);
                for (int i = 1; i < itemTransit.Length; i++) {
                    charaNav.addNextPosition(itemTransit[i].transform.position);
                }
                charaNav.addNextPosition(enablePos.transform.position);
            } else {
                // With neither list present, the chara heads straight to the trigger.
                startMoveChara(_chara, enablePos.transform.position);
            }
        }
        return this.chara != null;
    }

    // 待機ポジションが空いてたら猫を送り込む
    public bool setAndStartMoveCharaWaiting(GameObject _chara, string _charaID, GameObject[] goItemTransitPos) {
        // Same routing as setAndStartMoveChara, but it claims the waiting slot and ends at the
        // waiting position instead of the trigger; returns true whenever the waiting slot is
        // occupied afterwards.
        var charaNav = _chara.GetComponent<chara>();
        if (waitingScript.chara == null) {
            // 待機キャラが存在してない場合
            waitingScript.chara = _chara;
            waitingScript.charaID = _charaID;
            if (goItemTransitPos != null) {
                // 配列のポジションが途中からアイテムポジションにいく場合
                startMoveChara(_chara, goItemTransitPos[0].transform.position);
                for (int i = 1; i < goItemTransitPos.Length; i++) {
                    charaNav.addNextPosition(goItemTransitPos[i].transform.position);
                }
                if (itemTransit.Length > 0) {
                    for (int i = 0; i < itemTransit.Length; i++) {
                        charaNav.addNextPosition(itemTransit[i].transform.position);
                    }
                }
                charaNav.addNextPosition(waiting.transform.position);
            } else if (itemTransit.Length > 0) {
                // アイテムポジションに直接行く場合
                startMoveChara(_chara, itemTransit[0].transform.position);
                for (int i = 1; i < itemTransit.Length; i++) {
                    charaNav.addNextPosition(itemTransit[i].transform.position);
                }
                charaNav.addNextPosition(waiting.transform.position);
            } else {
                startMoveChara(_chara, waiting.transform.position);
            }
        }
        return waitingScript.chara != null;
    }

    // キャラクター検知
    protected override void OnTriggerEnter2D(Collider2D collider) {
        base.OnTriggerEnter2D(collider);
        // Only the chara whose checkMyID matches the charaID reserved for this slot starts play;
        // other charas entering the trigger are ignored here.
        if (collider.tag == "chara" && collider.gameObject.GetComponent<chara>().checkMyID == charaID) {
            chara = collider.gameObject;
            var charaNav = chara.GetComponent<chara>();
            // The chara is hidden and its remaining waypoints are dropped while the item plays its
            // animation for that chara.
            chara.SetActive(false);
            charaNav.clearAllNextPosition();
            itemScript.startAnime(charaNav.CharaID);
            // Both the Coroutine and the enumerator are kept so that stopTime can pause and resume
            // this run.
            moveCharaCorutine = StartCoroutine(moveCharaIenumrator = playWaitAndComWaitPosChara());
        }
    }

    private IEnumerator playWaitAndComWaitPosChara() {
        // Counts the play time down in one-second steps, so a fractional time rounds up, e.g. 3.5
        // gives four waits.
        float playTime = fieldSean.instance.PlayTime;
        while (playTime > 0) {
            playTime--;
            yield return waitTime;
        }

        itemScript.stopAnime();
        if (chara != null) {
            // The chara reappears at startMove and heads off to collect its tip, and the item's
            // money is shown as earned.
            chara.transform.position = startMove.position;
            chara.SetActive(true);
            itemPosManager.goFinishPosition(chara, positionID, isMoveFinish);     // おひねりをゲットに行く
            showPrice(itemScript.Money);
        }
        init();
        // A waiting chara is promoted: it takes over chara and charaID, then after the resume
        // delay it either starts moving to the trigger if it already reached the waiting spot, or
        // gets the trigger appended to its unfinished path.
        if (waitingScript.chara != null) {
            chara = waitingScript.chara;
            charaID = waitingScript.charaID;
            yield return nextWaitingCharaWaitTime;
            if (waitingScript.isMoveFinish) {
                waitingScript.startMoveChara(chara, enablePos.transform.position);
            } else {
                var charaNav = chara.GetComponent<chara>();
                charaNav.addNextPosition(enablePos.transform.position);
            }
            // The waiting slot is reset only after its chara has been handed over.
            waitingScript.init();
        }
        // Clearing the handles marks the run as over, so stopTime ignores later pause events.
        moveCharaIenumrator = null;
        moveCharaCorutine = null;
    }

    // ポーズの処理
    private void stopTime(bool isStop) {
        // Ignored when no play run is active.
        if (moveCharaIenumrator == null || moveCharaCorutine == null) {
            return;
        }
        if (isStop) {
            // Stopping by the enumerator and starting the same enumerator again continues the
            // countdown from its current state instead of restarting it.
            StopCoroutine(moveCharaIenumrator);
        } else {
            moveCharaCorutine = StartCoroutine(moveCharaIenumrator);
        }
    }

    /// <summary>
    /// Counts occupied slots, from 0 to 2: the item slot and the waiting slot.
    /// </summary>
    public int hasAndWaitCharaCount() {
        int count = 0;
        if (chara != null) {
            count++;
        }
        if (waitingScript.chara != null) {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Shows money for charas that were at this slot before loading, e.g. Money 10 and a count of 2
    /// show 20; it reads itemScript.Money, so an item must be set.
    /// </summary>
    public void beforeHasLoadCharaPriceCount(int charaCount) {
        if (charaCount <= 0) {
            return;
        }
        showPrice(itemScript.Money * charaCount);
    }

    public void showPrice(int price) {
        // Non-positive amounts are ignored; without an item, the amount is held in
        // ifFirstLoadNullItem until setItem.
        if (price <= 0) {
            return;
        }
        if (itemScript == null) {
            ifFirstLoadNullItem += price;
        } else {
            coinBoxBalloon.showPrice(price);
        }
    }

    // アイテムが使われてないなら猫を入れ替える
    public bool notHasChara(int charaID) {
        // Returns false without an item and true when the slot is free. When charaID is positive
        // and the occupant's CharaID is 0, the occupant is evicted: its play run stops, and if it
        // had arrived it is shown again at startMove and the item's money is paid. It is then sent
        // to the finish and the slot is reset. Returns whether the slot is free afterwards.
        if (item == null) {
            return false;
        }
        if (chara == null) {
            return true;
        }
        if (charaID > 0) {
            var obj = chara.GetComponent<chara>();
            if (obj.CharaID == 0) {
                if (moveCharaCorutine != null) {
                    StopCoroutine(moveCharaCorutine);
                    moveCharaCorutine = null;
                }
                if (isMoveFinish) {
                    itemScript.stopAnime();
                    chara.transform.position = startMove.position;
                    chara.SetActive(true);
                    showPrice(itemScript.Money);
                }
                itemPosManager.goFinishPosition(chara, positionID, isMoveFinish);     // おひねりをゲットに行く
                init();
            }
        }
        return chara == null;
    }

    // 待機ポジションにいなかったら猫を入れ替える
    public bool notHasCharaWaiting(int charaID) {
        // Same check for the waiting slot: an occupant with CharaID 0 yields to a positive charaID
        // and is sent straight to the finish without any payment.
        if (item == null) {
            return false;
        }
        if (waitingScript.chara == null) {
            return true;
        }
        if (charaID > 0) {
            var obj = waitingScript.chara.GetComponent<chara>();
            if (obj.CharaID == 0) {
                itemPosManager.goFinishPosition(waitingScript.chara, positionID, waitingScript.isMoveFinish);     // おひねりをゲットに行く
                waitingScript.init();
            }
        }
        return waitingScript.chara == null;
    }

    public bool canDoSetChara(int charaID) {
        if (item == null) {
            return false;
        }
        // True only when the placed item lists charaID among its PlayCharaID.
        int idx = System.Array.IndexOf(itemScript.PlayCharaID, charaID);
        return idx >= 0;
    }

    // 使用できるアイテムのアクションを可能にするトリガーと表示を表示
    public void showEnablePosition() {
        userAction = true;
        enablePos.SetActive(true);
        enablePosArrow.SetActive(true);
    }
    // 使用できないアイテムのアクションを無効トリガーと矢印を非表示
    public void hideEnablePosition() {
        userAction = false;
        enablePos.SetActive(false);
        enablePosArrow.SetActive(false);
    }

    // 指定したアイテムが設置されてるか
    public bool hasItemID(int itemID) {
        // Reads the ID from the item's own component rather than from the cached itemID.
        return item != null && item.GetComponent<field_item>().ItemID == itemID;
    }

    // アイテムを削除した直後の処理
    public void disableItem(int itemID) {
        // A mismatched itemID is only logged; the slot is cleared regardless.
        if (item != null && itemScript.ItemID != itemID) {
            Debug.LogError("field_itemPosition disableItem itemIDが違うよ");
        }
        commentManager.instance.showEvent(commentEvent.removeItem, contentsType.item, 0);
        resetItemAndAllChara();
    }

    // アイテム自体と付随する猫先を削除
    public void resetItemAndAllChara() {
        // Cancels any play run through both handles before releasing the charas.
        if (moveCharaIenumrator != null) {
            StopCoroutine(moveCharaIenumrator);
            moveCharaIenumrator = null;
        }
        if (moveCharaCorutine != null) {
            StopCoroutine(moveCharaCorutine);
            moveCharaCorutine = null;
        }
        // Each chara is sent to the finish with its own arrival flag, and its slot is reset.
        if (chara != null) {
            chara.SetActive(true);
            itemPosManager.goFinishPosition(chara, positionID, isMoveFinish);     // おひねりをゲットに行く
            init();
        }
        if (waitingScript.chara != null) {
            itemPosManager.goFinishPosition(waitingScript.chara, positionID, waitingScript.isMoveFinish);     // おひねりをゲットに行く
            waitingScript.init();
        }
        // Removing the item undoes setItem: the manager is told, the save entry and the field
        // lookup are removed, the item is marked DISABLE, and itemID becomes -1.
        if (item != null) {
            itemPosManager.setItemComplete(false, itemID);
            dataManager.instance.saveObj.hasItemPos.Remove(positionID);
            fieldSean.instance.removePositionToChara(itemScript.ItemID);
            dataManager.instance.saveObj.itemSituation[itemScript.ItemID] = itemSituation.DISABLE;
            Destroy(item);
            item = null;
            itemScript = null;
            itemID = -1;
        }
        // Runs even when no item was set.
        coinBoxBalloon.clickGoCoinAnime();
    }

    // 再度遊びにくる猫を消す
    public int destroyChara(int maxCount) {
        // Destroys at most maxCount charas, the item slot's first, and each destroyed chara pays
        // the item's money. When the limit is reached after the first, the waiting chara is moved
        // up instead. E.g. with both slots full, maxCount 1 destroys the user, promotes the
        // waiting chara and returns 1, while maxCount 2 destroys both and returns 2.
        if (maxCount <= 0) {
            return 0;
        }
        int destroyCount = 0;
        if (moveCharaIenumrator != null) {
            StopCoroutine(moveCharaIenumrator);
            moveCharaIenumrator = null;
        }
        if (moveCharaCorutine != null) {
            StopCoroutine(moveCharaCorutine);
            moveCharaCorutine = null;
        }
        if (chara != null) {
            var obj = chara.GetComponent<chara>();
            obj.destroyChara();
            showPrice(itemScript.Money);
            init();


            if (item != null) {
                itemScript.stopAnime();
            }
            destroyCount++;
        }
        if (destroyCount == maxCount) {
            if (waitingScript.chara != null) {
                // 次のキャラの待機場所が空いてるなら配置
                chara = waitingScript.chara;
                charaID = waitingScript.charaID;
                if (waitingScript.isMoveFinish) {
                    waitingScript.startMoveChara(chara, enablePos.transform.position);
                } else {
                    var charaNav = chara.GetComponent<chara>();
                    // A waiting chara still on its way has its path redirected to the trigger.
                    charaNav.clearNextLastAndAddPosition(enablePos.transform.position);
                }
                waitingScript.init();
            }
            return destroyCount;
        }

        if (waitingScript.chara != null) {
            var obj = waitingScript.chara.GetComponent<chara>();
            obj.destroyChara();
            showPrice(itemScript.Money);
            waitingScript.init();
            destroyCount++;
        }
        return destroyCount;
    }

    // アイテムが置けるならボタンを実装
    public void OnPointerClick(PointerEventData eventData) {
        // Only active while showEnablePosition is in effect.
        if (!userAction) {
            return;
        }
        soundManager.instance.PlaySe("set_item", soundManger_clipState.SE);

        // Any current item and its charas are cleared before the manager's selected item is placed
        // here.
        resetItemAndAllChara();
        setItem(itemPosManager.itemID);

        // The placement comment is shown only while hasTutorial is false.
        if (!dataManager.instance.saveObj.hasTutorial) {
            commentManager.instance.showEvent(commentEvent.setItem, contentsType.item, itemPosManager.itemID);
        }
        gameManager.instance.tutorial(tutorialType.setItem, itemPosManager.itemID);
        itemPosManager.setItemComplete(true, itemPosManager.itemID);
    }
}

/*
 * Runs one eating seat. comChara takes the character waiting at beforeObj when the plate still has
 * food, consumes a serving and walks the character in through the entry transit points. When that
 * character reaches the trigger, a coroutine waits out the eat time or a Next press. It then sends
 * the character out along finishTransitPos, pays the food's price and shows the empty plate if
 * needed. The stop-time event pauses and resumes that same coroutine, and destroyCharaAndEatFood
 * ends a visit early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class field_eat : fieldPos
{
    // 自分からみて前の座席情報
    [SerializeField]
    public waitingPos beforeObj;

    // 料理管理
    public field_food food;

    // 異常状態のリソースパス接尾語
    [SerializeField]
    private string changeLayer;

    // carenderやrankingなどの裏を通るポジションクラス
    [SerializeField]
    private field_itemManager nextPos;

    // 金発生場所
    [SerializeField]
    private field_coinBox coinBox;


    // 入ってくるときの通過場所
    [SerializeField]
    private GameObject[] beforeTransitPos;

    // 終了するときの通過場所
    [SerializeField]
    private GameObject[] finishTransitPos;

    // 次に行く場合の座標
    public bool isNextGoTransit;

    // 次がトランジットかどうか
    public bool isNextGoTransit_before = true;

    // 二次元足して次動く
    private Vector3 addNextPos = new Vector3(0.3f, 1, 0);

    // 食べる処理エンター
    private IEnumerator eatCorutine;

    // next押したら次へいくフラグ
    private bool justGoNext;

    // 料理が残っているかどうか
    private bool hasFood = true;

    // 待ち時間な感じ
    private WaitForSeconds waitTime = new WaitForSeconds(1);


    // ----- override -----

    public override void Awake()
    {
        base.Awake();

        // とりあえず代入しとこう
        if (finishTransitPos[0] == null)
        {
            // With no first exit point set, the seat itself starts the exit path; the array still
            // needs at least one element for the check above.
            finishTransitPos[0] = this.gameObject;
        }



        // Lets the global stop-time event pause and resume the eating coroutine through stopTime.
        gameManager.instance.stopTimeEvent.AddListener(stopTime);
    }

    public override void startMoveChara(GameObject _chara, Vector2 pos)
    {
        if (_chara == null)
        {
            return;
        }

        // ----- 画像を変えるんだおわっ！！ -----
        chara script = _chara.GetComponent<chara>();
        // Switches the character to the sorting layer named by changeLayer before it starts
        // moving.
        script.changeSortingLayer(changeLayer);

        base.startMoveChara(_chara, pos);

        // トランジットデータ追加
        if (beforeTransitPos.Length > 1)
        {
            // pos, which comChara passes as beforeTransitPos[0], already went to the base move, so
            // queueing starts at index 1.
            for (int i = 1 ; i < beforeTransitPos.Length ; i++)
            {
                script.addNextPosition(beforeTransitPos[i].transform.position);
            }
        }

        // トランジットを考慮
        script.addNextPosition((Vector2)(transform.position + addNextPos));
        // The last two points approach from above and to the right, then land on the seat: a seat
        // at (2, 0) adds (2.3, 1) then (2, 0), and the Vector2 cast drops z.
        script.addNextPosition((Vector2)transform.position);
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);

        // オリジナル制御
        if (collider.tag == "chara" && collider.gameObject.GetComponent<chara>().checkMyID == charaID)
        {
            // Only the character whose ID matches the one reserved for this seat starts eating;
            // others crossing the trigger are ignored.
            chara script = this.chara.GetComponent<chara>();
            script.startAnime(charaMoveState.eat);

            // Kept in eatCorutine so stopTime can pause or resume it and destroyCharaAndEatFood
            // can stop it.
            StartCoroutine(eatCorutine = loop(script));
        }
    }

    // 食べるまで待つ
    IEnumerator loop(chara script)
    {
        // Each pass waits one second, then counts down. With EatTime 3 the count goes 3, 2, 1, 0
        // and breaks after the fourth wait. justGoNext is only checked between waits, so Next
        // still finishes the current second.
        float eatTime = fieldSean.instance.EatTime;

        // next押したら待たずに次へ
        while (!justGoNext)
        {
            yield return waitTime;

            if (!(eatTime > 0))
                break;

            eatTime--;
        }

        if (this.chara != null)
        {
            // Payment and the count drop happen only after nextPos has walked the character along
            // finishTransitPos.
            yield return StartCoroutine(nextPos.setCharaAndMoveToPosition(this.chara, charaID, orderLayer,finishTransitPos));

            coinBox.setAndShowCoins(food.Money, food.myposition);
            fieldSean.instance.charaDecrement(script.CharaID);
        }
        init();





        // hasFood was set when this character was seated; false means it took the last serving, so
        // the plate shows empty now.
        if (!hasFood)
        {
            hasFood = true;
            food.showEmptyFood();
        }


        // Clearing these makes stopTime ignore the finished coroutine.
        justGoNext = false;
        eatCorutine = null;
    }

    // Next ボタンで次に行くようのメソッド
    public void nextMoveChara()
    {
        if (chara != null)
        {
            justGoNext = true;
        }
    }

    public int getHasCharaID()
    {
        if (chara == null)
        {
            return -1;
        }
        chara script = chara.GetComponent<chara>();
        return script.CharaID;
    }

    // 前を見たりする
    public bool comChara()
    {
        // Refuses when the plate is empty, the seat is taken, or the waiting position has no
        // finished arrival.
        if (!food.hasFood || chara != null || beforeObj == null || !beforeObj.isMoveFinish)
            return false;

        if (beforeObj != null && beforeObj.chara != null)
        {
            // A serving is consumed at seating, before arrival: with two servings, the first
            // customer leaves hasFood true and the second makes it false.
            hasFood = food.eat();
            chara = beforeObj.chara;
            charaID = beforeObj.charaID;
            beforeObj.init();
            startMoveChara(chara, beforeTransitPos[0].transform.position);
            return true;
        }
        return false;
    }


    // 噛んでるとき以外しか使わない
    public void destroyCharaAndEatFood(bool ifNobodyDestroyFood, bool showEmpty)
    {
        if (chara != null)
        {
            // Stops the eat coroutine so it no longer runs for the removed character.
            if (eatCorutine != null)
                StopCoroutine(eatCorutine);

            chara script = chara.GetComponent<chara>();
            script.destroyChara();

            coinBox.setAndShowCoins(food.Money, food.myposition);
            fieldSean.instance.charaDecrement(script.CharaID);

            init();
            hasFood = food.eat();

            if (!hasFood)
            {

                // When showEmpty is false, the plate is not switched and the local flag stays
                // false.
                if (showEmpty)
                {
                    hasFood = true;
                    food.showEmptyFood(false);
                }

            }

            justGoNext = false;
            eatCorutine = null;
        }
        else if (ifNobodyDestroyFood)
        {
            // With nobody seated, ifNobodyDestroyFood still pays once and consumes a serving.
            coinBox.setAndShowCoins(food.Money, food.myposition);


            init();
            hasFood = food.eat();

            if (!hasFood)
            {

                if (showEmpty)
                {
                    hasFood = true;
                    food.showEmptyFood(false);
                }

            }
        }
    }

    // 完食した場合にチケットが払われる仕組み
    public void addCoinBox(int count)
    {
        // Pays for count servings at once: Money 50 with count 3 shows 150.
        coinBox.setAndShowCoins(food.Money * count, food.myposition);
    }

    // 停止走る止めない系
    void stopTime(bool isStop)
    {
        if (eatCorutine == null)
            return;


        if (isStop)
        {
            StopCoroutine(eatCorutine);
        }
        else
        {
            // Restarting the same enumerator continues after its last yield instead of rerunning
            // loop from the start.
            StartCoroutine(eatCorutine);
        }
    }
}

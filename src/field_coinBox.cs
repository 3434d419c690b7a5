/*
 * Spawns pooled coins for money earned and pays them out on a click. setAndShowCoins credits
 * saveObj.money at once, adds to a pending total and spawns coins from a greedy breakdown into
 * 500/100/50/10 denominations. A click queues the pending total, sends every active coin to
 * scorePos and, after a distance-based delay, passes one queued total to gameManager for display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class field_coinBox : MonoBehaviour, IPointerClickHandler {

    public GameObject coin;
    public Sprite[] coinSprite;
    public Vector2 scorePos;

    [SerializeField]private Pool coinPool;

    [SerializeField]private field_coinEffect EffectObj;

    private int totalPrice = 0;

    //コインの種類
    private int[] coins= new int[4]{500, 100, 50, 10};
    private List< int > showPrice = new List< int >();
    private int[] coinCount = new int[4];
    private Vector3 randomPosCurrent = Vector3.zero;
    private Vector3 objectToRectPositionCurrent = Vector3.zero;

    void Awake(){
        coinPool.setObjectPool (coin, gameObject);
    }

    public void OnPointerClick( PointerEventData eventData ){
        if (totalPrice <= 0) {
            return;
        }
        // Totals are queued so that clicks made before earlier payouts finish are each paid once,
        // oldest first.
        showPrice.Add (totalPrice);
        totalPrice = 0;
        foreach (Transform child in transform) {
            if (child.gameObject.tag != "coin" || !child.gameObject.activeInHierarchy) {
                continue;
            }
            child.gameObject.GetComponent< field_coin > ().moveToPos (scorePos);
        }
        var dis = Vector2.Distance (transform.position, objectToRectPosition (scorePos));
        // The delay grows with distance, at 0.03 s per world unit, e.g. 10 units gives 0.3 s.
        StartCoroutine (getCoinAnime (dis * 0.03f));
        soundManager.instance.PlaySe ("throw", soundManger_clipState.SE_PRELOAD);
    }

    private IEnumerator getCoinAnime(float delay){
        var wffs = new WaitForSeconds (delay);
        while (true) {
            yield return wffs;
            // If the queue is empty the coroutine keeps waiting; each coroutine pays out exactly
            // one entry.
            if (showPrice.Count == 0) {
                yield return null;
            } else {
                showAndAddScoreMoney (showPrice [0]);
                showPrice.RemoveAt (0);
                yield break;
            }
        }
    }

    public void showAndAddScoreMoney(int price){
        EffectObj.StartAnime ();
        gameManager.instance.addAndShowMoney (price, true);
    }

    //コイン出現
    //myPos 生成コインの種類を選ぶ、引数なければ１
    public void setAndShowCoins(int price, int myPos = 1){
        int[] counts = combertPriceToCoin (price);
        totalPrice += price;
        // Saved money rises immediately, while the shown score waits for the click payout.
        dataManager.instance.saveObj.money += price;
               for (int j = 0; j < counts.Length; j++) {
            if (counts [j] == 0) {
                continue;
            }

            for (int k = 0; k < counts[j]; k++) {
                GameObject o = coinPool.GetInstance ();
                o.transform.position = randomPos (myPos);
                o.GetComponent< SpriteRenderer > ().sprite = coinSprite [j];
            }
        }

        soundManager.instance.PlaySe ("drop_down_money", soundManger_clipState.SE_PRELOAD);
    }

    public int[] combertPriceToCoin( int price )
    {
        // The shared count array is reset and returned, so each call overwrites the result of the
        // previous one.
        for(int j = 0 ; j < coinCount.Length ; j++) {
            coinCount [j] = 0;
        }

        int i = 0;
        // Greedy breakdown, e.g. 680 gives one 500, one 100, one 50 and three 10 coins; zero or
        // negative gives all zeros.
        while (price > 0) {
            if (price - coins [i] >= 0) {
                price -= coins [i];
                coinCount [i] += 1;
            } else {
                i += 1;
            }
        }

        return coinCount;
    }

    private Vector3 randomPos(int myPos){
        // Coins spawn in a fixed world band, x from 5.74 to 8.6 and y close to -5.6.
        randomPosCurrent.x = Random.Range( 5.74f, 8.6f );
        randomPosCurrent.y = Random.Range( -5.58f, -5.7f );
        return randomPosCurrent;
    }

    public Vector3 objectToRectPosition(Vector3 WorldObject)
    {
        // scorePos is read as viewport coordinates; z is zeroed so that 2D distances match.
        objectToRectPositionCurrent = Camera.main.ViewportToWorldPoint(WorldObject);
        objectToRectPositionCurrent.z = 0f;
        return objectToRectPositionCurrent;
    }
}

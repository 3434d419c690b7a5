/*
 * Collects money earned at a position as pooled coin sprites and sends them to the coin box when
 * clicked. showPrice adds the price to saved money at once and to a running total, spawning coins
 * for each denomination from coinBox.combertPriceToCoin. A click queues that total in showPriceAry
 * and flies the active coins to the score. After a distance-based delay, getCoinAnime hands the
 * oldest queued amount to coinBox.showAndAddScoreMoney.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class field_itemPosCoinBox : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] Sprite balloonSprite;
    [SerializeField] SpriteRenderer render;
    [SerializeField] field_coinBox coinBox;
    [SerializeField] Pool pool;
    [SerializeField] GameObject prefab;

    /// <summary>
    /// Money shown since the last click; saved money is already increased in showPrice, so the
    /// click only displays it.
    /// </summary>
    private int totalPrice;
    private List<int> showPriceAry = new List<int>();
    private Vector3 randomPosCurrent = Vector3.zero;

    void Awake()
    {
        pool.setObjectPool(prefab, pool.gameObject);
    }

    public void showPrice(int price)
    {
        render.sprite = balloonSprite;
        gameObject.SetActive(true);
        // priceAry[i] is the number of coins drawn with coinSprite[i]; zero entries are skipped.
        int[] priceAry = coinBox.combertPriceToCoin(price);
        totalPrice += price;
        dataManager.instance.saveObj.money += price;
        for(int i=0; i< priceAry.Length; i++)
        {
            if (priceAry[i] == 0) continue;

            for (int j=0; j< priceAry[i]; j++)
            {
                GameObject go = pool.GetInstance();
                // The first coin of each denomination sits at the pool position; the others
                // scatter by ±0.4 in x and -0.1 to 0.3 in y.
                go.transform.position = randomPos(j == 0);
                go.GetComponent<SpriteRenderer>().sprite = coinBox.coinSprite[i];
            }
        }

        soundManager.instance.PlaySe("drop_down_money", soundManger_clipState.SE_PRELOAD);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        clickGoCoinAnime();
    }

    public void clickGoCoinAnime()
    {
        // Nothing to collect since the last click.
        if (totalPrice <= 0) return;

        showPriceAry.Add(totalPrice);
        totalPrice = 0;

        foreach (Transform go in pool.transform)
        {
            // Only active children tagged coin are sent flying.
            if (go.gameObject.tag != "coin") continue;
            if (!go.gameObject.activeInHierarchy) continue;

            go.gameObject.GetComponent<field_itemPosCoin>().moveToPos(coinBox.scorePos);
        }

        render.sprite = null;

        Vector3 targetWorldPos = coinBox.objectToRectPosition(coinBox.scorePos);
        float distance = Vector2.Distance(transform.position, targetWorldPos);
        // The delay is 0.03 s per unit of distance, e.g. 10 units gives 0.3 s.
        StartCoroutine(getCoinAnime(distance * 0.03f));

        soundManager.instance.PlaySe("throw", soundManger_clipState.SE_PRELOAD);
    }

    IEnumerator getCoinAnime(float delay)
    {
        yield return new WaitForSeconds(delay);

        while (showPriceAry.Count == 0)
        {
            yield return null;
        }

        coinBox.showAndAddScoreMoney(showPriceAry[0]);
        showPriceAry.RemoveAt(0);
        // The box hides once every queued amount has been shown.
        if (showPriceAry.Count == 0) gameObject.SetActive(false);
    }

    private Vector3 randomPos(bool isFirst)
    {
        randomPosCurrent = pool.transform.position;
        randomPosCurrent.z = 0.0f;

        if (!isFirst)
        {
            randomPosCurrent.x += UnityEngine.Random.Range(-0.4f, 0.4f);
            randomPosCurrent.y += UnityEngine.Random.Range(-0.1f, 0.3f);
        }

        return randomPosCurrent;
    }
}

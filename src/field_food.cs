/*
 * Holds a plate's servings and its full or empty look. Clicking an empty plate, or calling
 * setFoodCount, refills it (two servings unless told otherwise) and fires userClick. Each eat
 * takes one serving. When the count reaches zero, showEmptyFood switches to the empty sprite,
 * shows countion, raises emptyFoodEvent and sets the Animator's startMove flag, which marks the
 * plate as refillable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;



public class field_food : MonoBehaviour, IPointerClickHandler {
    [SerializeField]
    protected int foodID;

    // 値段表示用に使いたい
    [SerializeField]
    protected GameObject countion;

    // 写真切り替え用に必要
    [SerializeField]
    protected SpriteRenderer render;

    [SerializeField]
    protected Animator anim;

    /// <summary>
    /// Hashed once so Animator calls avoid string lookups.
    /// </summary>
    readonly int anim_startMove = Animator.StringToHash("startMove");

    // サービス回数－1までを格納する 3なら 2 が入ってる！！
    private int nowEatCount;

    [HideInInspector]
    public UnityEvent userClick;

    [HideInInspector]
    public UnityEvent emptyFoodEvent;

    // プロパティ ------
    public int Money { get { return dataManager.instance.foodState.param[foodID].money; } }
    /// <summary>
    /// Money and Food read foodState.param[foodID] on every access, so they follow setFoodID.
    /// </summary>
    public Sprite Food { get { return dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodID].foodImgName); } }
    /// <summary>
    /// Starts false, so a newly enabled plate goes through showEmptyFood and waits for a click.
    /// </summary>
    public bool hasFood { get; private set; }
    public int myposition { get; set; }

    private void OnEnable () {
        // Reapplies the serialized ID each time the object is enabled, refreshing the sprite.
        setFoodID(foodID);
	}

    // 欠かさずに使いをお願いします
    public void setFoodID(int id){
        // An inactive object only stores the ID and OnEnable applies it later; passing true to
        // showEmptyFood marks an already empty plate without level-up or tutorial calls.
        foodID = id;

        // Uninatとかの動的呼び出しの時用にActiveチェック
        if (!this.gameObject.activeInHierarchy)
            return;

        // Imageをもう一度問い合わせ方御願いします
        render.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodID].foodImgName);

		// ----- 空のものかどうかチェック -----
		showEmptyFood(true);
    }

    // 消費していきます
    public bool eat()
    {
        // Counts down one serving: from 2, the first eat leaves 1 and returns true, the second
        // leaves 0 and returns false.
        nowEatCount--;
        if (nowEatCount <= 0)
        {
            hasFood = false;
        }
        else
        {
            hasFood = true;
        }

        return hasFood;
    }
    public int getEatCount()
    {
        return nowEatCount;
    }

    // eat で nowCount が 0になった時に走らせるようにしたときに呼び出す場所
    public void showEmptyFood(bool isLoad = false)
    {
        if (hasFood)
            return;

        nowEatCount = 0;
        hasFood = false;

        emptyFoodEvent.Invoke();



        // Level-up checks and the tutorial run only for plates emptied in play, not on load.
        if (!isLoad)
        {
            // レベルデータ確認
            dataManager.instance.checkLevelUp(levelDataGoal.food, 1, true);

            // チュートリアル方御願いします
            gameManager.instance.tutorial(tutorialType.noGohan);
        }







        // clcikFood checks this flag before allowing a refill.
        anim.SetBool(anim_startMove, true);
        countion.SetActive(true);
        render.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodID].foodEmptyImg);
    }

    public void OnPointerClick(PointerEventData eventData){
        if (anim.GetBool(anim_startMove))
        {
            // The sound plays only when the click will actually refill.
            soundManager.instance.PlaySe("table", soundManger_clipState.SE_PRELOAD);
        }
        clcikFood();
    }

    public void clcikFood(int foodCount = 2)
    {
        // Refuses when the plate is not marked empty or the count is zero or less.
        if (!anim.GetBool(anim_startMove) || foodCount <= 0)
            return;

        countion.SetActive(false);
        anim.SetBool(anim_startMove, false);
        nowEatCount = foodCount;
        hasFood = true;
        render.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodID].foodImgName);

        userClick.Invoke();
    }

    public void setFoodCount(int foodCount)
    {
        // 現在の限界が2杯
        if (foodCount > 2)
            foodCount = 2;

        // Counts above 2 are cut to 2; clcikFood ignores zero or less.
        clcikFood(foodCount);
    }
}

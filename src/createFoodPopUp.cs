/*
 * Fills a food pop-up from the food's data row and lets the player buy it once with in-game money.
 * createContents must run before any click, because it sets foodID, loads the button labels and
 * picks the button sprite and label from the saved situation. A purchase marks the food DISABLE in
 * the save data, which blocks further clicks and shows the bought state the next time the pop-up
 * is filled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class createFoodPopUp : popUpContents 
{
    [SerializeField]
    Text nameTxt, discTxt, priceTxt;

    [SerializeField]
    Image sprite;
    [SerializeField]
    Sprite[] mySituationSprite;

    [SerializeField]
    Image buyBtnSprite;

    public UnityEvent tapBuyBtn;
	public int foodID{private set; get;}

    public Text buyBtnTxt;
    string[] LangData;

    protected override void Awake()
    {
        base.Awake();

        btn.onClick.AddListener(clickBuyBtn);
    }

    void clickBuyBtn()
    {

        // Free foods and anything not on SALE do nothing, and tapBuyBtn is not raised.
        if (dataManager.instance.foodState.param[foodID].price == 0 || dataManager.instance.saveObj.foodSituation[foodID] != itemSituation.SALE)
            return;

        if (dataManager.instance.foodState.param[foodID].price <= gameManager.instance.money)
        {
            dataManager.instance.saveObj.foodSituation[foodID]  = itemSituation.DISABLE;
            changeBtnState((int)itemSituation.DISABLE);
            btn.interactable= false;

            gameManager.instance.addAndShowMoney(-dataManager.instance.foodState.param[foodID].price, false);
            this.popUp.showMoney();
        }
        else if (dataManager.instance.foodState.param[foodID].price > gameManager.instance.money)
        {
            // Too little money closes the pop-up without touching the save data; tapBuyBtn still
            // fires below.
            closePopUp();
        }

        tapBuyBtn.Invoke();
    }

    public void createContents(int itemKey)
	{
        if (LangData == null)
        {
            // Labels are indexed by the situation's integer value; the two middle slots are empty
            // strings.
            LangData = new string[] {nekoLangs.POP_UP_BTN_BUY.load(),string.Empty,string.Empty, nekoLangs.POP_UP_BTN_HAS.load()};
        }

		nameTxt.text = dataManager.instance.foodState.param[itemKey].name;
        discTxt.text = dataManager.instance.foodState.param[itemKey].disc;
        priceTxt.text = dataManager.instance.foodState.param[itemKey].price.ToString("#,0");
		sprite.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[itemKey].foodImgName);
		foodID = itemKey;

        changeBtnState((int)dataManager.instance.saveObj.foodSituation[itemKey]);

        btn.interactable = dataManager.instance.saveObj.foodSituation[itemKey] == itemSituation.SALE;

        //押せるかどうか
        popUp.init(gameObject, btn.interactable);
    }

    void changeBtnState(int stateIdx)
    {
        // An out-of-range index leaves the sprite and label unchanged.
        if (stateIdx < 0 || mySituationSprite.Length - 1 < stateIdx)
            return;

        buyBtnSprite.sprite = mySituationSprite[stateIdx];
        buyBtnTxt.text = LangData[stateIdx];
    }

	public void showContents()
	{
        this.popUp.show();
	}
}

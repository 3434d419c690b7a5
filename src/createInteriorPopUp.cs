/*
 * Fills an interior pop-up and drives the item through its buy-and-place states with one button.
 * clickBuyBtn moves mySituation from SALE to BUY when the price is affordable, then cycles BUY to
 * SET, SET to DISABLE and DISABLE back to SET. It writes the result into the saved
 * interiorSituation and raises tapBuyBtn. createContents must run first, because it sets
 * interiorID and reads the starting state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class createInteriorPopUp : popUpContents 
{
    [SerializeField]
    Text nameTxt,discTxt, priceTxt;

    [SerializeField]
    Image sprite;

    [SerializeField]
    Sprite[] mySituationSprite;

    [SerializeField]
    Image buyBtnSprite;

    public UnityEvent tapBuyBtn;
	public int interiorID{private set; get;}

    public Button buyBtn;

    public Text buyBtnTxt;
    string[] LangData;

    public itemSituation mySituation {get;private set;}

    protected override void Awake()
    {
        base.Awake();

        buyBtn.onClick.AddListener(clickBuyBtn);
    }

    void clickBuyBtn()
    {

        if (dataManager.instance.interiorState.param[interiorID].price == 0)
            return;

        switch (mySituation)
        {
            case itemSituation.SALE:
                // If money falls short, the state stays SALE, SALE is written back to the save and
                // the pop-up still closes.
                if (dataManager.instance.interiorState.param[interiorID].price <= gameManager.instance.money)
                {
                    this.mySituation = itemSituation.BUY;

                    changeBtnState((int)this.mySituation);
                    gameManager.instance.addAndShowMoney(-dataManager.instance.interiorState.param[interiorID].price, false);
                }

                closePopUp();
                break;
            case itemSituation.BUY:
                this.mySituation = itemSituation.SET;
                closePopUp();
                break;
            case itemSituation.SET:
                this.mySituation = itemSituation.DISABLE;
                closePopUp();
                break;
            case itemSituation.DISABLE:
                this.mySituation = itemSituation.SET;
                closePopUp();
                break;
        }

        // The save is keyed by interiorID, the row's sprite value, not by the itemKey passed to
        // createContents.
        dataManager.instance.saveObj.interiorSituation[interiorID] = mySituation;

        tapBuyBtn.Invoke();
    }

    public void createContents(int itemKey)
	{
        if (LangData == null)
        {
            LangData = new string[] { nekoLangs.POP_UP_BTN_BUY.load(), nekoLangs.POP_UP_BTN_SET.load(), nekoLangs.POP_UP_BTN_HAS.load(), nekoLangs.POP_UP_BTN_HAS.load() };
        }
        var data = dataManager.instance.loadScriptableObject<valsara.inDirectoryCreateScriptable.sprite_inDirectoryCreateScriptable>(contentsType.interior, "icon");

        nameTxt.text = dataManager.instance.interiorState.param[itemKey].name;
        discTxt.text = dataManager.instance.interiorState.param[itemKey].disc;
        priceTxt.text = dataManager.instance.interiorState.param[itemKey].price.ToString("#,0");
        // First throws if no icon sprite carries the row's spriteImgIcon name.
        sprite.sprite = data.sprites.First(x => x.name == dataManager.instance.interiorState.param[itemKey].spriteImgIcon);

        interiorID = dataManager.instance.interiorState.param[itemKey].sprite;

        // An interior with no saved entry is treated as still on SALE.
        this.mySituation = !dataManager.instance.saveObj.interiorSituation.ContainsKey(interiorID) ? itemSituation.SALE : dataManager.instance.saveObj.interiorSituation[interiorID];

        //押せるかどうか
        var stateInt = this.mySituation != itemSituation.DISABLE ? (int) this.mySituation : (int)itemSituation.BUY;
        // A DISABLE item is drawn with BUY's sprite and label.
        changeBtnState(stateInt);

        // Only a SET item gets a non-interactable button.
        buyBtn.interactable = this.mySituation != itemSituation.SET;

        // The second argument is true only while the item is still for sale.
        popUp.init(gameObject, this.mySituation == itemSituation.SALE);
    }

    void changeBtnState(int stateIdx)
    {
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

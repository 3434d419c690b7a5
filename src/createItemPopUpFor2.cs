/*
 * Shows one item from dataManager.instance.itemStateFor2 in the shared popUp and handles its
 * button, with two behaviours chosen by the item's type. Non-room items are bought once: a
 * purchase marks them DISABLE in save data and locks the button. ROOM items cycle through SALE,
 * BUY, SET and DISABLE like a selectable item. createContents must run first to set itemID and
 * mySituation; clickBuyBtn then reads and writes saveObj.itemSituationFor2 and raises tapBuyBtn.
 */
using System.Linq;
using valsara.inDirectoryCreateScriptable;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class createItemPopUpFor2 : popUpContents {
    public int itemID { get; private set; }
    public itemSituation mySituation { get; private set; }

    [SerializeField] Text nameTxt;
    [SerializeField] Text discTxt;
    [SerializeField] Text priceTxt;
    [SerializeField] Image sprite;

    [SerializeField] Sprite[] mySituationSprite;
    [SerializeField] Image buyBtnSprite;
    
    public UnityEvent tapBuyBtn;

    public Button buyBtn;
    public Text buyBtnTxt;

    /// <summary>
    /// Four captions: buy, set, and POP_UP_BTN_HAS twice, so the third and fourth states show the
    /// same text.
    /// </summary>
    string[] LangData;

    protected override void Awake () {
        base.Awake ();
        buyBtn.onClick.AddListener (clickBuyBtn);
    }

    private void clickBuyBtn(){

        // The type is looked up with itemID, which comes from the param's sprite field, so itemID
        // must also be a valid param index here.
        if(dataManager.instance.itemStateFor2.param[itemID].type != (int)item2Type.ROOM){
            //ボタンが購入系
            if( dataManager.instance.saveObj.itemSituationFor2[itemID] == itemSituation.SALE  && dataManager.instance.itemStateFor2.param[itemID].price <= gameManager.instance.money){
                //はじめて買う時
                if(dataManager.instance.itemStateFor2.param[itemID].type == (int)item2Type.TABLE && dataManager.instance.itemStateFor2.param[itemID].count > dataManager.instance.saveObj.tableCount+1){
                    // A table whose count is more than one above tableCount cannot be bought yet:
                    // with tableCount 1, count 2 passes and count 3 stops here. Returning early
                    // also skips tapBuyBtn.
                    yesNobox.instance.setText(nekoLangs.ITEM_POP2_CANT_BUY_THIS_TABLE.load(),nekoLangs.COMMON_CLOSE.load(),null);
                    yesNobox.instance.setActive(true);
                    return;
                }else{
                    // Written straight to save data, since this branch never changes mySituation.
                    dataManager.instance.saveObj.itemSituationFor2[itemID] = itemSituation.DISABLE;
                    changeBtnState((int)itemSituation.DISABLE);
                    // Locked after the one-time purchase; createContents keeps it locked because
                    // the saved state is no longer SALE.
                    buyBtn.interactable = false;
                    gameManager.instance.addAndShowMoney(-dataManager.instance.itemStateFor2.param[itemID].price,false);
                    closePopUp ();
                }
            }else if(dataManager.instance.saveObj.itemSituationFor2[itemID] == itemSituation.SALE  && dataManager.instance.itemStateFor2.param[itemID].price > gameManager.instance.money){
                // Too little money just closes; any state other than SALE does nothing here but
                // still reaches tapBuyBtn.
                closePopUp ();
            }
        }else{
            //「ねこのさくひん」を開いたとき
            switch (mySituation) {
                case itemSituation.SALE:
                    // There is no price > 0 check here, and the popup closes whether or not the
                    // purchase happened.
                    if( dataManager.instance.itemStateFor2.param[itemID].price <= gameManager.instance.money) {
                        mySituation = itemSituation.BUY;
                        changeBtnState((int) mySituation);
                        gameManager.instance.addAndShowMoney(-dataManager.instance.itemStateFor2.param[itemID].price,false);
                    }
                    closePopUp();
                    break;
                case itemSituation.BUY:
                    mySituation = itemSituation.SET;
                    closePopUp ();
                    break;
                case itemSituation.SET:
                    mySituation = itemSituation.DISABLE;
                    closePopUp ();
                    break;
                case itemSituation.DISABLE:
                    mySituation = itemSituation.SET;
                    closePopUp ();
                    break;
            }
            // Saved only for ROOM items; the other branch writes its own change above.
            dataManager.instance.saveObj.itemSituationFor2[itemID] = mySituation;
        }
        tapBuyBtn.Invoke();
    }
    public void createContents (int itemKey) {
        if(LangData == null){
            LangData = new string[]{nekoLangs.POP_UP_BTN_BUY.load(),nekoLangs.POP_UP_BTN_SET.load(),nekoLangs.POP_UP_BTN_HAS.load(),nekoLangs.POP_UP_BTN_HAS.load()};
        }
        sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item2, "icon");
        nameTxt.text = dataManager.instance.itemStateFor2.param[itemKey].name;
        discTxt.text = dataManager.instance.itemStateFor2.param[itemKey].disc;
        priceTxt.text = dataManager.instance.itemStateFor2.param[itemKey].price.ToString("#,0");
        // First throws if no icon matches the item's spriteImg.
        sprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.itemStateFor2.param[itemKey].spriteImg);

        itemID = dataManager.instance.itemStateFor2.param[itemKey].sprite;
        // A missing save entry means SALE.
        mySituation = dataManager.instance.saveObj.itemSituationFor2.ContainsKey (itemID) == false
                    ? itemSituation.SALE :
                    dataManager.instance.saveObj.itemSituationFor2[itemID];

        if(dataManager.instance.itemStateFor2.param[itemID].type != (int)item2Type.ROOM){
            // Non-room items: the button works only while the item is for sale.
            changeBtnState((int)mySituation);
            buyBtn.interactable = mySituation == itemSituation.SALE;
        }else{
            // Room items show DISABLE with the BUY look, and the button is tappable in every state
            // except SET.
            var btnState = mySituation != itemSituation.DISABLE ? (int) mySituation : (int)itemSituation.BUY;
            changeBtnState (btnState);
            buyBtn.interactable = !(mySituation ==itemSituation.SET);
        }
        // The coin balance line is shown only while the item is still for sale.
        popUp.init(gameObject,mySituation == itemSituation.SALE);
    }
      /// <summary>
      /// Guards only mySituationSprite's length; LangData must be at least as long.
      /// </summary>
      private void changeBtnState(int stateIdx){
        if(stateIdx < 0 || mySituationSprite.Length-1 < stateIdx){
            return;
        }
        buyBtnSprite.sprite = mySituationSprite[stateIdx];
        buyBtnTxt.text = LangData[stateIdx];
    }

    public void showContents () {
        popUp.show ();
    }
}

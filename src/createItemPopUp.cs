/*
 * Shows one shop item in the shared popUp and runs its buy button as a small state machine over
 * itemSituation. createContents must run first: it fills the texts, icon and character row from
 * dataManager.instance.itemState, reads the saved situation for the item and attaches itself to
 * popUp through init. Each later button tap moves the situation one step, charges coins on
 * purchase, writes the result back to saveObj.itemSituation and raises tapBuyBtn.
 */
using System.Linq;
using valsara.inDirectoryCreateScriptable;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class createItemPopUp : popUpContents {
    public int itemID { get; private set; }
    public itemSituation mySituation { get; private set; }

    [SerializeField] Text nameTxt;
    [SerializeField] Text discTxt;
    [SerializeField] Text priceTxt;
    [SerializeField] Image sprite;

    public Button buyBtn;
    public Text buyBtnTxt;
    [SerializeField] Sprite[] mySituationSprite;
    [SerializeField] Image buyBtnSprite;
    [System.Serializable]public class CharaIcon
    {
        public Image wrap;
        public Image chara;
    }
    [SerializeField] CharaIcon[] chara;
    [SerializeField] ScrollRect charaRect;
    [SerializeField] Sprite iconSprite;
    [SerializeField] Sprite charaDefaultSprite;
    
    public UnityEvent tapBuyBtn;

    /// <summary>
    /// Cached by createContents; clickBuyBtn charges this amount, and a price of 0 blocks buying.
    /// </summary>
    int itemPrice = 0;
    /// <summary>
    /// Button captions indexed by the same number as mySituationSprite; loaded once, on the first
    /// createContents call.
    /// </summary>
    string[] LangData;
    protected override void Awake () {
        base.Awake ();
        buyBtn.onClick.AddListener (clickBuyBtn);
    }

    /// <summary>
    /// SALE becomes BUY only when the price is above 0 and affordable; the popup then stays open
    /// with the new button and coin count, otherwise it closes. BUY and DISABLE both go to SET, and
    /// SET goes to DISABLE, each closing the popup.
    /// </summary>
    private void clickBuyBtn () {
        switch (mySituation) {
            case itemSituation.SALE:
                if (itemPrice > 0 && itemPrice <= gameManager.instance.money) {
                    mySituation = itemSituation.BUY;
                    changeBtnState((int) mySituation);
                    gameManager.instance.addAndShowMoney(-itemPrice,false);
                    popUp.showMoney();
                    break;
                } else {
                    closePopUp ();
                    break;
                }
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
        // Every branch reaches this line, so the situation is saved even when it did not change;
        // an unaffordable SALE is saved as SALE.
        dataManager.instance.saveObj.itemSituation[itemID] = mySituation;
        tapBuyBtn.Invoke();
    }

    public void createContents (int itemKey) {
        if(LangData == null){
            LangData = new string[]{nekoLangs.POP_UP_BTN_BUY.load(),nekoLangs.POP_UP_BTN_SET.load(),nekoLangs.POP_UP_BTN_DELETE.load()};
        }
        nameTxt.text = dataManager.instance.itemState.param[itemKey].name;
        discTxt.text = dataManager.instance.itemState.param[itemKey].disc;
        priceTxt.text = dataManager.instance.itemState.param[itemKey].price.ToString("#,0");

        sprite_inDirectoryCreateScriptable iconSprites = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item, "icon");
        // First throws if no icon sprite carries the item's spriteImg name.
        sprite.sprite = iconSprites.sprites.First(x => x.name == dataManager.instance.itemState.param[itemKey].spriteImg);

        // Scroll back to the start so the previous item's position does not carry over.
        charaRect.horizontalNormalizedPosition = 0;
        int charaVisibleCount = 0;
        var hasKeys = new System.Collections.Generic.List<int>(dataManager.instance.saveObj.hasChara.Keys);
        // An id of 0 after the first slot marks an unused entry and is skipped, so playCharaID
        // {3,0,0} yields one icon. Each kept id takes the next chara slot, so chara needs at least
        // as many slots as kept ids.
        for(int i=0;i<dataManager.instance.itemState.param[itemKey].playCharaID.Length;i++)
        {
            int charaID = dataManager.instance.itemState.param[itemKey].playCharaID[i];
            if(charaID == 0 && i > 0){
                continue;
            }
            // Owned characters show their first walking frame inside the icon frame; unowned ones
            // show only the default frame.
            if(hasKeys.Contains(charaID))
            {
                this.chara[charaVisibleCount].wrap.sprite = iconSprite;
                this.chara[charaVisibleCount].chara.sprite = dataManager.instance.loadSprite(contentsType.chara,dataManager.instance.charaSprite.chara[charaID].walkImgName[0]);
                this.chara[charaVisibleCount].chara.gameObject.SetActive(true);

            }else{
                this.chara[charaVisibleCount].wrap.sprite =  charaDefaultSprite;
                this.chara[charaVisibleCount].chara.gameObject.SetActive(false);
            }
             this.chara[charaVisibleCount].wrap.gameObject.SetActive(true);
            charaVisibleCount++;
        }
        // Hide slots left over from an item that had more characters.
        for(int i=charaVisibleCount;i<chara.Length;i++)
        {
            this.chara[i].wrap.gameObject.SetActive(false);
        }
        // Horizontal scrolling is enabled only with four or more icons.
        charaRect.horizontal = charaVisibleCount > 3;
        // itemID, the save-data key, comes from the param's sprite field, not from itemKey.
        itemID = dataManager.instance.itemState.param[itemKey].sprite;
        itemPrice = dataManager.instance.itemState.param[itemKey].price;
        // Items with no saved entry start as SALE.
        mySituation = dataManager.instance.saveObj.itemSituation.ContainsKey (itemID) == false
            ? itemSituation.SALE :
             dataManager.instance.saveObj.itemSituation[itemID];
        // DISABLE reuses the BUY sprite and caption.
        var btnState = mySituation != itemSituation.DISABLE ? (int) mySituation : (int)itemSituation.BUY;
        changeBtnState (btnState);

        // The coin balance line is shown only while the item is still for sale.
        popUp.init(gameObject,mySituation == itemSituation.SALE);
    }
    /// <summary>
    /// The bounds check covers mySituationSprite only; LangData must hold at least as many entries.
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

/*
 * Runs a store menu with four catalogues (items, interiors, a second item set and food), each an
 * array of icon slots filled from dataManager's state lists. Awake fills every slot's sprite and
 * price, routes slot taps to a matching popup and each popup's buy button back here, and then
 * restores unlocked slots and "new" badges from the save object. Start waits for advert info to
 * load and shows advert slots only if some arrived. Badges are added or removed through
 * gameManager.newEvent, which the tap handlers raise themselves. Each buy handler branches on a
 * purchase situation: buy, place, unplace, or the not-enough-money prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using valsara.inDirectoryCreateScriptable;
using System.Linq;

public class storePanel : menuPanel
{
    [SerializeField]
    protected createItemPopUp popUp;
    [SerializeField]
    protected field_itemManager itemManager;
    /// <summary>
    /// Slots are indexed by content id: the restore loops and newIconEvent use a save key or event
    /// id directly as the slot index, so the array must be longer than every id that can arrive.
    /// </summary>
    public menuPanelIcons[] itemPrefab;

    [SerializeField]
    protected createInteriorPopUp interiorPopUp;
    [SerializeField]
    protected interiorManager interiorManager;
    public menuPanelIcons[] interiorPrefab;

    [SerializeField,Space(15f)]
    protected createFoodPopUp popUpFood;
    [SerializeField]
    protected field_setFood foodManager;
    public menuPanelIcons[] foodPrefab;

    [SerializeField,Space(15f)]
    protected createItemPopUpFor2 popUp2;
    [SerializeField]
    protected field_itemManagerFor2 itemManager2;
    public menuPanelIcons[] itemPrefab2;

    [Space(15f)]
    [SerializeField]
    protected GameObject adSepareter;
    [SerializeField]
    protected GameObject adPrefabWrap;
    [SerializeField]
    private storeAndSetGoodsInner storeAndSetGoodsInner;
    public menuPanelAdIcon[] adPrefab;

    /// <summary>
    /// Stays null until the callback passed to assetLoader in Start stores the loaded asset through
    /// set.
    /// </summary>
    private bunneyInfo info;

	// Use this for initialization
	public override void Awake ()
    {
        // The base panel's Awake runs before any slot is filled.
        base.Awake();


		// Item icons are matched by name against this one loaded sprite list; First throws if no
		// sprite carries the wanted name.
		sprite_inDirectoryCreateScriptable spriteList = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item, "icon");
        for (int i = 0; i < itemPrefab.Length; i++)
        {
			// With more slots than catalogue entries, filling stops and the extra slots keep their
			// prefab contents.
			if (i >= dataManager.instance.itemState.param.Count)
				break;
			
            // The slot's id comes from the entry's sprite field and is then used as an index back
            // into the same list for the sprite name and price, so that field must be a valid
            // index into param.
            itemPrefab[i].myID = dataManager.instance.itemState.param[i].sprite;
            itemPrefab[i].ItemSprite.sprite = spriteList.sprites.First(x => x.name == dataManager.instance.itemState.param[itemPrefab[i].myID].spriteImg);
            // The "#,0" format groups thousands with no decimals, so a price of 12345 shows as
            // "12,345".
            itemPrefab[i].price.text = dataManager.instance.itemState.param[itemPrefab[i].myID].price.ToString("#,0");
            // The tapped icon passes itself to the handler, which reads its myID.
            itemPrefab[i].tapIcon.AddListener(clickIcon);
        }

        this.popUp.tapBuyBtn.AddListener(clickBuyBtn);



        // The same variable is reused for the interior list; from here on the item sprites are no
        // longer reachable through it.
        spriteList = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.interior, "icon");
        for (int i = 0; i < interiorPrefab.Length; i++)
        {
			if (i >= dataManager.instance.interiorState.param.Count)
				break;
			
            interiorPrefab[i].myID = dataManager.instance.interiorState.param[i].sprite;
            interiorPrefab[i].ItemSprite.sprite = spriteList.sprites.First(x => x.name == dataManager.instance.interiorState.param[interiorPrefab[i].myID].spriteImgIcon);
            interiorPrefab[i].price.text = dataManager.instance.interiorState.param[interiorPrefab[i].myID].price.ToString("#,0");
            interiorPrefab[i].tapIcon.AddListener(clickInteriorIcon);
        }

        interiorPopUp.tapBuyBtn.AddListener(clickBuyInterior);


        spriteList = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item2, "icon");
        for (int i = 0; i < itemPrefab2.Length; i++)
        {
			if (i >= dataManager.instance.itemStateFor2.param.Count)
				break;
			
            itemPrefab2[i].myID = dataManager.instance.itemStateFor2.param[i].sprite;
            itemPrefab2[i].ItemSprite.sprite = spriteList.sprites.First(x => x.name == dataManager.instance.itemStateFor2.param[i].spriteImgIcon);
            itemPrefab2[i].price.text = dataManager.instance.itemStateFor2.param[itemPrefab2[i].myID].price.ToString("#,0");
            itemPrefab2[i].tapIcon.AddListener(clickIconFor2);
        }

        popUp2.tapBuyBtn.AddListener(clickBuyBtn2);

        // Food has no shared sprite list; each icon is loaded on its own by image name.
        for (int i = 0; i < foodPrefab.Length; i++)
        {
            if (i >= dataManager.instance.foodState.param.Count)
                break;

            foodPrefab[i].myID = dataManager.instance.foodState.param[i].sprite;
            foodPrefab[i].ItemSprite.sprite = dataManager.instance.loadSprite(contentsType.food, dataManager.instance.foodState.param[foodPrefab[i].myID].foodImgName);
            foodPrefab[i].price.text = dataManager.instance.foodState.param[foodPrefab[i].myID].price.ToString("#,0");
            foodPrefab[i].tapIcon.AddListener(clickIconFood);
        }

        popUpFood.tapBuyBtn.AddListener(clickBuyBtnFood);



        // The listener is attached here, but the restore loops below build their badges directly
        // instead of raising the event.
        gameManager.instance.newEvent.AddListener(newIconEvent);


        // Each key saved for items unlocks its slot unless its item object is already active. A
        // situation whose integer value is above zero shows the complete marker and hides the
        // price. A true flag means the entry is still unseen, so a badge cloned from
        // fieldSean.newIconPanel is parented under the slot. Passing false to SetParent keeps the
        // badge's local layout.
        foreach (int key in dataManager.instance.saveObj.hasItem.Keys)
        {
            if (!itemPrefab[key].item.activeInHierarchy)
            {
                itemPrefab[key].item.SetActive(true);
                itemPrefab[key].btn.interactable = true;
                var isSituation = (int)dataManager.instance.saveObj.itemSituation[key] > 0;
                itemPrefab[key].completeObj.SetActive(isSituation);
                itemPrefab[key].price.gameObject.SetActive(!isSituation);
                if (dataManager.instance.saveObj.hasItem[key])
                {
                    GameObject item = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    item.transform.SetParent(itemPrefab[key].gameObject.transform, false);
                }
            }
        }

        

        // Same restore for interiors, driven by hasInterior and interiorSituation.
        foreach (int key in dataManager.instance.saveObj.hasInterior.Keys)
        {
            if (!interiorPrefab[key].item.activeInHierarchy)
            {
                interiorPrefab[key].item.SetActive(true);
                interiorPrefab[key].btn.interactable = true;
                var isSituation = (int)dataManager.instance.saveObj.interiorSituation[key] > 0;
                interiorPrefab[key].completeObj.SetActive(isSituation);
                interiorPrefab[key].price.gameObject.SetActive(!isSituation);
                if (dataManager.instance.saveObj.hasInterior[key])
                {
                    GameObject item = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    item.transform.SetParent(interiorPrefab[key].gameObject.transform, false);
                }
            }
        }




        // Same restore for the second item set, driven by hasItemFor2 and itemSituationFor2.
        foreach (int key in dataManager.instance.saveObj.hasItemFor2.Keys)
        {
            if (!itemPrefab2[key].item.activeInHierarchy)
            {
                itemPrefab2[key].item.SetActive(true);
                itemPrefab2[key].btn.interactable = true;
                var isSituation = (int)dataManager.instance.saveObj.itemSituationFor2[key] > 0;
                itemPrefab2[key].completeObj.SetActive(isSituation);
                itemPrefab2[key].price.gameObject.SetActive(!isSituation);
                if (dataManager.instance.saveObj.hasItemFor2[key])
                {
                    GameObject item = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    item.transform.SetParent(itemPrefab2[key].gameObject.transform, false);
                }
            }
        }


        // Same restore for food, driven by hasFood and foodSituation.
        foreach (int key in dataManager.instance.saveObj.hasFood.Keys)
        {
            if (!foodPrefab[key].item.activeInHierarchy)
            {
                foodPrefab[key].item.SetActive(true);
                foodPrefab[key].btn.interactable = true;
                var isSituation = (int)dataManager.instance.saveObj.foodSituation[key] > 0;
                foodPrefab[key].completeObj.SetActive(isSituation);
                foodPrefab[key].price.gameObject.SetActive(!isSituation);
                if (dataManager.instance.saveObj.hasFood[key])
                {
                    GameObject item = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
                    item.transform.SetParent(foodPrefab[key].gameObject.transform, false);
                }
            }
        }


        

        // onActivePanel runs each time the inner goods object raises myOnEnable.
        this.storeAndSetGoodsInner.myOnEnable += onActivePanel;
    }


	/// <summary>
	/// Runs as a coroutine so the advert setup can wait until assetLoader has finished and
	/// delivered the asset through set.
	/// </summary>
	private IEnumerator Start()
	{
		yield return StartCoroutine(assetLoader.instance.load<bunneyInfo>("bunney", "bunneyInfo", set));

		// With no asset or an empty contents array, the advert area stays hidden.
		if (info == null || (info != null && info.cotents.Length == 0))
			yield break;

		// Slots are filled in order, and the break stops after the last contents entry. With three
		// slots and two entries, i=0 fills and 0>=1 is false; i=1 fills and 1>=1 breaks, leaving
		// the third slot hidden. Entries beyond the slot count are ignored.
		for (int i = 0; i < adPrefab.Length; i++)
		{
			adPrefab[i].setUrl(info.cotents[i].url_Android);
			adPrefab[i].setSprite(info.cotents[i].sprite);
			adPrefab[i].gameObject.SetActive(true);

			if (i >= info.cotents.Length - 1)
				break;
		}

		// The separator and wrapper appear only once at least one advert slot has been filled.
		adSepareter.SetActive(true);
		adPrefabWrap.SetActive(true);
	}





    /// <summary>
    /// With isShow true, a badge is cloned at the origin under the slot, and the slot becomes
    /// visible with its price shown and its button enabled; the save flag is not touched. With
    /// isShow false, the save flag is cleared and every child tagged "new" is removed. The same
    /// pattern repeats for each content type, and an unmatched type does nothing.
    /// </summary>
    private void newIconEvent(contentsType type, int id, bool isShow)
    {
        if (type == contentsType.item)
        {
            if (isShow)
            {
                GameObject item = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                item.transform.SetParent(itemPrefab[id].gameObject.transform, false);
                itemPrefab[id].item.SetActive(true);
                itemPrefab[id].price.gameObject.SetActive(true);
                itemPrefab[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasItem[id] = false;
                // Destroy is deferred to the end of the frame, so removing children while
                // enumerating the transform does not disturb the loop.
                foreach (Transform item in itemPrefab[id].gameObject.transform)
                {
                    if (item.tag == "new")
                        Destroy(item.gameObject);
                }
            }
        }
        else if (type == contentsType.interior)
        {
            if (isShow)
            {
                GameObject item = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                item.transform.SetParent(interiorPrefab[id].gameObject.transform, false);
                interiorPrefab[id].item.SetActive(true);
                interiorPrefab[id].price.gameObject.SetActive(true);
                interiorPrefab[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasInterior[id] = false;
                foreach (Transform item in interiorPrefab[id].gameObject.transform)
                {
                    if (item.tag == "new")
                        Destroy(item.gameObject);
                }
            }
        }
        else if (type == contentsType.item2)
        {
            if (isShow)
            {
                GameObject item = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                item.transform.SetParent(itemPrefab2[id].gameObject.transform, false);
                itemPrefab2[id].item.SetActive(true);
                itemPrefab2[id].price.gameObject.SetActive(true);
                itemPrefab2[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasItemFor2[id] = false;
                foreach (Transform item in itemPrefab2[id].gameObject.transform)
                {
                    if (item.tag == "new")
                        Destroy(item.gameObject);
                }
            }
        }
        else if(type == contentsType.food)
        {
            if (isShow)
            {
                GameObject item = Instantiate(fieldSean.instance.newIconPanel, Vector3.zero, Quaternion.identity);
                item.transform.SetParent(foodPrefab[id].gameObject.transform, false);
                foodPrefab[id].item.SetActive(true);
                foodPrefab[id].price.gameObject.SetActive(true);
                foodPrefab[id].btn.interactable = true;
            }
            else
            {
                dataManager.instance.saveObj.hasFood[id] = false;
                foreach (Transform item in foodPrefab[id].gameObject.transform)
                {
                    if (item.tag == "new")
                        Destroy(item.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The popup is built for the tapped id before it is shown. If the save still marks that id as
    /// new, the event is raised with false, which through newIconEvent clears the flag and the
    /// badge. Later taps therefore skip the event.
    /// </summary>
    void clickIcon(menuPanelIcons icon)
    {
        this.popUp.createContents(icon.myID);
        this.popUp.showContents();

        if (dataManager.instance.saveObj.hasItem[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.item, icon.myID, false);
        }
    }
    /// <summary>
    /// Interior counterpart of clickIcon.
    /// </summary>
    void clickInteriorIcon(menuPanelIcons icon)
    {
        interiorPopUp.createContents(icon.myID);
        interiorPopUp.showContents();

        if (dataManager.instance.saveObj.hasInterior[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.interior, icon.myID, false);
        }
    }
    /// <summary>
    /// Counterpart of clickIcon for the second item set.
    /// </summary>
    void clickIconFor2(menuPanelIcons icon)
    {
        popUp2.createContents(icon.myID);
        popUp2.showContents();

        if (dataManager.instance.saveObj.hasItemFor2[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.item2, icon.myID, false);
        }
    }
    /// <summary>
    /// Food counterpart of clickIcon.
    /// </summary>
    void clickIconFood(menuPanelIcons icon)
    {
        popUpFood.createContents(icon.myID);
        popUpFood.showContents();

        if (dataManager.instance.saveObj.hasFood[icon.myID])
        {
            gameManager.instance.newEvent.Invoke(contentsType.food, icon.myID, false);
        }
    }

    /// <summary>
    /// Branches on the situation the popup computed for its item. BUY marks the slot owned, shows a
    /// comment, advances the tutorial, raises buyEvent, checks for a level-up by one and leaves the
    /// panel open. SET and DISABLE hand the id to the field item manager and close the panel. SALE
    /// shows the money prompt and keeps the panel open. Any other value does nothing.
    /// </summary>
    void clickBuyBtn()
    {
        switch (this.popUp.mySituation)
        {
            case itemSituation.BUY:
                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                //アイテム購入
                itemPrefab[this.popUp.itemID].completeObj.SetActive(true);
                itemPrefab[this.popUp.itemID].price.gameObject.SetActive(false);
				commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item, this.popUp.itemID);
                gameManager.instance.tutorial(tutorialType.buyItem, this.popUp.itemID);
                gameManager.instance.buyEvent.Invoke(contentsType.item, this.popUp.itemID);
                dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);
                break;

            case itemSituation.SET:
                //アイテムセット
                this.itemManager.showCanDoSetItemPos(this.popUp.itemID);
                close();
                break;


            case itemSituation.DISABLE:
                //アイテム配置解除
                this.itemManager.disableItemPos(this.popUp.itemID);
                close();
                break;

            case itemSituation.SALE:
                //お金が足りない表示
                this.animateMenuPanels.showMoneyRecommend();
                break;



            default:
                break;
        }
    }

    /// <summary>
    /// Unlike items, a purchased interior is applied at once through setAction and the panel
    /// closes, with no level-up check. Every situation other than BUY and SALE is treated as
    /// placing the interior.
    /// </summary>
    void clickBuyInterior()
    {
        switch (interiorPopUp.mySituation)
        {
            case itemSituation.BUY:
                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                // アイテム購入
                interiorPrefab[interiorPopUp.interiorID].completeObj.SetActive(true);
                interiorPrefab[interiorPopUp.interiorID].price.gameObject.SetActive(false);

                interiorManager.setAction(interiorPopUp.interiorID);
                
				commentManager.instance.showEvent(commentEvent.buyItem, contentsType.interior, interiorPopUp.interiorID);
                gameManager.instance.buyEvent.Invoke(contentsType.interior, interiorPopUp.interiorID);
                close();
                break;

            case itemSituation.SALE:
                //お金が足りない表示
                this.animateMenuPanels.showMoneyRecommend();
                break;

            default:
                // アイテムセット

                interiorManager.setAction(interiorPopUp.interiorID);

                soundManager.instance.PlaySe("set_item", soundManger_clipState.SE);
                close();
                break;
        }
    }
            

    /// <summary>
    /// Entries whose type is not ROOM ignore the popup's situation and read the saved one. Any
    /// saved value except SALE is handled as a purchase that applies the item and closes, with no
    /// level-up check. ROOM entries go through the switch below.
    /// </summary>
    void clickBuyBtn2()
    {
        if (dataManager.instance.itemStateFor2.param[popUp2.itemID].type != (int)item2Type.ROOM)
        {
            if (dataManager.instance.saveObj.itemSituationFor2[popUp2.itemID] == itemSituation.SALE)
            {
                //お金が足りない表示
                this.animateMenuPanels.showMoneyRecommend();
                return;
            }
            else
            {
                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                //アイテム購入
                itemPrefab2[popUp2.itemID].completeObj.SetActive(true);
                itemPrefab2[popUp2.itemID].price.gameObject.SetActive(false);

                itemManager2.setAction(popUp2.itemID);
                
                commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item2, popUp2.itemID);
                close();
                return;
            }
        }

        // For ROOM entries, BUY applies the item and checks for a level-up but leaves the panel
        // open. SALE prompts for money, and any other situation re-applies the item with the
        // placing sound and closes.
        switch (popUp2.mySituation)
        {
            case itemSituation.BUY:
                soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

                //アイテム購入
                itemPrefab2[popUp2.itemID].completeObj.SetActive(true);
                itemPrefab2[popUp2.itemID].price.gameObject.SetActive(false);

                itemManager2.setAction(popUp2.itemID);
                
				commentManager.instance.showEvent(commentEvent.buyItem, contentsType.item2, popUp2.itemID);
                dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);
                break;

            case itemSituation.SALE:
                //お金が足りない表示
                this.animateMenuPanels.showMoneyRecommend();
                break;

            default:
                //アイテムセット
                itemManager2.setAction(popUp2.itemID);

                soundManager.instance.PlaySe("set_item", soundManger_clipState.SE);
                close();
                break;
        }
    }


    /// <summary>
    /// The decision comes from the saved food situation rather than from the popup. Anything other
    /// than SALE is bought and handed to the food manager, followed by a level-up check and closing
    /// the panel.
    /// </summary>
    void clickBuyBtnFood()
    {
        if (dataManager.instance.saveObj.foodSituation[popUpFood.foodID] == itemSituation.SALE)
        {
            //お金が足りない表示
            this.animateMenuPanels.showMoneyRecommend();
            return;
        }
        else
        {
            soundManager.instance.PlaySe("buy_item", soundManger_clipState.SE);

            //アイテム購入
            foodPrefab[popUpFood.foodID].completeObj.SetActive(true);
            foodPrefab[popUpFood.foodID].price.gameObject.SetActive(false);
            foodManager.setFood(popUpFood.foodID);

            commentManager.instance.showEvent(commentEvent.buyItem, contentsType.food, popUpFood.foodID);
            dataManager.instance.checkLevelUp(levelDataGoal.item, 1, true);
            close();
            return;
        }

    }


    /// <summary>
    /// Callback for the advert asset load; a null value is accepted and handled by the check in
    /// Start.
    /// </summary>
    private void set(bunneyInfo _info)
    {
        info = _info;
    }
}

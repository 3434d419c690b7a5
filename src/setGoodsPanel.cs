/*
 * A panel that lists unlocked goods as icons, each of which opens a popup when tapped. Awake shows
 * every item whose saved state is not NONE, then listens to the popup's buy button, the item
 * manager's set-item event and the game manager's new-event. Each icon's set mark follows both the
 * popup result and item manager changes. A completion effect is added under an icon once every
 * character its item lists is owned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using valsara.inDirectoryCreateScriptable;

public class setGoodsPanel : menuPanel
{
    [SerializeField]
    protected createItemPopUp popUp;
    [SerializeField]
    protected createItemPopUpFor2 popUp2;
    [SerializeField]
    private field_itemManager itemManager;

    [SerializeField]
    private GameObject completeCharaPrefab;

    public menuPanelIconsSetItem[] itemPrefab;

    /// <summary>
    /// Items that already have the completion effect; newEvent skips them so the effect is not
    /// spawned twice.
    /// </summary>
    private List<int> completeCharaItemID = new List<int>();//コンプリート処理を行ってある itemIDが入る

    public override void Awake()
    {
        base.Awake();
        
        var sp = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item,"icon");

        // Save keys are used directly as indices into itemPrefab, so each key must be below its
        // length.
        foreach(var item in dataManager.instance.saveObj.itemSituation.Keys)
        {
            if(dataManager.instance.saveObj.itemSituation[item] == itemSituation.NONE) continue;//未解放なら生成しない
            itemPrefab[item].gameObject.SetActive(true);
            // myID holds the item's sprite param, which clickIcon later hands to
            // popUp.createContents.
            itemPrefab[item].myID = dataManager.instance.itemState.param[item].sprite;

			// First throws InvalidOperationException if no sprite has this name.
			itemPrefab[item].ItemSprite.sprite = sp.sprites.First(x => x.name == dataManager.instance.itemState.param[item].spriteImg);

            //セットしてあるかどうかで表示を切り替える
            itemPrefab[item].setNowItem.SetActive(dataManager.instance.saveObj.itemSituation[item] == itemSituation.SET);
            itemPrefab[item].tapIcon.AddListener(clickIcon);

            checkAndShowCompleteCharaObj(item);

        }

        this.popUp.tapBuyBtn.AddListener(clickBuyBtn);//ポップアップ内のボタンに登録 ポップアップを開く時にタイプを切り替えるのでここでは開かない

        // Keeps the set marks in sync when the item manager sets or clears an item.
        itemManager.OnSetItem += setItemEvent;

        gameManager.instance.newEvent.AddListener(newEvent);

    }
    private void clickIcon(menuPanelIconsSetItem icon)
    {
        this.popUp.createContents(icon.myID);
        this.popUp.showContents();
    }
    private void clickBuyBtn()
    {
        // mySituation is the action the popup has just taken on popUp.itemID.
        switch (popUp.mySituation)
        {
            case itemSituation.BUY:
                itemPrefab[popUp.itemID].gameObject.SetActive(true);
                itemPrefab[popUp.itemID].myID = dataManager.instance.itemState.param[popUp.itemID].sprite;
                var sp = dataManager.instance.loadScriptableObject<sprite_inDirectoryCreateScriptable>(contentsType.item,"icon");
                itemPrefab[popUp.itemID].ItemSprite.sprite = sp.sprites.First(x => x.name == dataManager.instance.itemState.param[popUp.itemID].spriteImg);
                // Removing the listener first keeps a single one if Awake already wired this icon.
                itemPrefab[popUp.itemID].tapIcon.RemoveListener(clickIcon);
                itemPrefab[popUp.itemID].tapIcon.AddListener(clickIcon);//購入したときに情報をアップデートする

                break;
            case itemSituation.SET:
                //セットしているアイテムを変更する
                itemPrefab[popUp.itemID].setNowItem.SetActive(true);
                close();
                break;
            case itemSituation.DISABLE:
                itemPrefab[popUp.itemID].setNowItem.SetActive(false);
                close();
                break;
        }
    }

    /// <summary>itemManager側のセットアイテム処理のタイミングで呼ばれる 表示を切り替えます</summary>
    private void setItemEvent(bool isSet,int itemID)
    {
        itemPrefab[itemID].setNowItem.SetActive(isSet);
    }

    /// <summary>キャラクターが撫でられた時に呼ばれる処理 アイテムのコンプリートがあるかどうかを判定する</summary>
    private void newEvent(contentsType type,int id,bool isShow)
    {
        if(type != contentsType.chara)return;//キャラ以外なら早期リターン

        // Only items that are currently SET, not yet completed, and list this character are
        // checked; petting character 5 checks a set item whose playCharaID contains 5.
        if(isShow)
        {    
            //現在セットしているアイテムの中でIDを持つキャラがいるかないか
            var setItem = dataManager.instance.saveObj.itemSituation.Where(x => x.Value == itemSituation.SET && completeCharaItemID.Any(a => a == x.Key) is false && dataManager.instance.itemState.param[x.Key].playCharaID.Any(y => y == id)).ToList();//いまセットしてるアイテムのなかで idがあるアイテムを見つける
       
            //設定したアイテムのリストを作って 中にあるアイテムの中で プレイ可能なコンプリートしていないキャラが含まれているかを検索する コンプリートしている場合はスルーする
            setItem.ForEach(x =>
            {
                checkAndShowCompleteCharaObj(x.Key);
            });
        }
    }
    private void checkAndShowCompleteCharaObj(int itemID)
    {
        // True when no listed character is missing from hasChara; an empty playCharaID list counts
        // as complete.
        var isComplete = !dataManager.instance.itemState.param[itemID].playCharaID.Any(x => dataManager.instance.saveObj.hasChara.ContainsKey(x) is false);
        if (isComplete)
        {//全てのキャラを持っていたら素敵になれるのでその処理
            showCompleteCharaObj(itemID);
        }

    }
    /// <summary> 完全になった演出を表示する </summary>
    private void showCompleteCharaObj(int itemID)
    {

        completeCharaItemID.Add(itemID);//被らないように
        // The effect is spawned as a child of the icon and keeps its local transform values,
        // because worldPositionStays is false.
        Instantiate(completeCharaPrefab, itemPrefab[itemID].transform, false);
        
    }
}

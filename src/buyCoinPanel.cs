/*
 * Fills the coin store entries from the IAP manager's item names and prices, and drives their
 * loading spinners and button states through a purchase. Entry index i maps to product key
 * myIAPKeys[i], which indexes IAPManager.itemNames, itemPrices and gameManager.BuyItemsIAP;
 * MyCoin[i] holds the coin count parsed from that entry's name. A click fires IAPClickBuyBtnEvent
 * and locks the buttons. IAPEvent then reacts to init, to init failure and to per-item results,
 * unlocking the buttons when the returned item name matches an entry. Each time the inner panel is
 * enabled, the entries are refreshed unless the device is offline.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Unity IAPのコールバックを受けて、パネル上にアイテム情報を展開するスクリプト
/// </summary>
public class buyCoinPanel : menuPanel
{
    [SerializeField]
    private buyCoinContent[] buyCoinContents;
    [SerializeField]
    buyCoinPanel_Inner Innner;
    [SerializeField]
    Button BuyMoneyBtn;
    int[] MyCoin;
    /// <summary>
    /// Entry i uses key myIAPKeys[i], so buyCoinContents may hold at most three entries; index 0
    /// maps to key 1.
    /// </summary>
    int[] myIAPKeys = { 1, 2, 3 };

    // 正規表現オブジェクト　数字以外を抜くために使用
    Regex regexInt = new Regex("[^0-9]");

    public override void Awake()
    {
        base.Awake();

        // Without IAP, MyCoin stays null, the buy buttons get no handler and IAPEvent is never
        // subscribed. Only the enable hook below is wired in both cases.
        if (gameManager.USE_IAP)
        {
            MyCoin = new int[buyCoinContents.Length];
            for (int i = 0; i < buyCoinContents.Length; i++)
            {
                buyCoinContents[i].myID = i;
                MyCoin[i] = 0;
                buyCoinContents[i].btnClickAction = ClickBuyBtn;
            }

            IAPManager.instance.IAPEvent.AddListener(IAPEvent);
        }

        Innner.myOnEnable += myOnEnable;
    }

    void myOnEnable()
    {
        // インターネット接続できてるか
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // When offline, an alert is shown and the entries are not refreshed; the alert's
            // callback does nothing. onActivePanel still runs after either branch.
            NativeMessenger.ShowAlert(nekoLangs.ERRO_CANT_CONNECT.load(), () =>
            {
                return;
            });
        }
        else if (gameManager.USE_IAP)
        {
            showContentTxt();
        }

        onActivePanel();
    }

    /// <summary>
    /// コイン購入ボタンのクリック処理
    /// </summary>
    /// <param name="id">Buy coins contentsにアタッチされてるスクリプトから渡される0～2 numbers</param>
    void ClickBuyBtn(int id)
    {
        // A purchase is requested only when the manager reports the product usable or a coin count
        // was parsed for it. The spinner below is turned on for this entry either way, which also
        // disables its button.
        if (IAPManager.instance.isItemCanUse(gameManager.instance.BuyItemsIAP[myIAPKeys[id]]) || MyCoin[id] != 0)
        {
            // 購入クリックイベント通知
            IAPManager.instance.IAPClickBuyBtnEvent.Invoke(myIAPKeys[id]);
            // 購入処理中は全ボタンを押せなくする
            btnAllInteractable(false);
        }

        nowLoadingSetActive(true, id);
    }

    /// <summary>
    /// IAPManagerのIAPEventリスナー
    /// ここからUI表示めいりんぐ
    /// </summary>
    /// <param name="type"></param>
    /// <param name="itemName"></param>
    void IAPEvent(IAPType type, string itemName)
    {
        // 初期化成功
        if (type == IAPType.init)
        {
            BuyMoneyBtn.interactable = true;

            // アイテム名のストリング情報から数字のみ抽出して、コイン数として保存する
            for (int i = 0; i < buyCoinContents.Length; i++)
            {
                int key = myIAPKeys[i];
                // Entries whose name or price is still empty keep their previous count, which is 0
                // after Awake.
                if (IAPManager.instance.itemNames[key] != string.Empty && IAPManager.instance.itemPrices[key] != string.Empty)
                {
                    MyCoin[i] = combertIAPString(IAPManager.instance.itemNames[key]);
                }
            }
        }

        // UnityIAP初期化失敗
        if (type == IAPType.initFail)
        {
            // This overload turns the spinner on for every entry, so all buy buttons stay disabled
            // after a failed init.
            nowLoadingSetActive(true);
        }

        // A non-empty item name means a purchase result for that product. If it matches an entry,
        // that entry's spinner is hidden and every button is re-enabled, undoing ClickBuyBtn.
        if (!string.IsNullOrEmpty(itemName))
        {
            int key = itemNameCombertToMyKey(itemName);
            // 対象のアイテムのローディングを消して、全ボタンを押せるように戻す
            if (itemName == string.Empty || key >= 0)
            {
                nowLoadingSetActive(false, key);
                btnAllInteractable(true);
            }
        }
    }

    void showContentTxt()
    {
        for (int i = 0; i < buyCoinContents.Length; i++)
        {
            int key = myIAPKeys[i];

            // Each refresh hides every spinner first, which also re-enables each button.
            nowLoadingSetActive(false, i);

            // Entries with a positive count keep their current visibility and labels. Otherwise
            // only entry 0 is shown, and only when its name and price are known; the others are
            // hidden.
            if (MyCoin[i] <= 0 && IAPManager.instance.itemNames != null && IAPManager.instance.itemPrices != null)
            {
                if (IAPManager.instance.itemNames[key] != string.Empty && IAPManager.instance.itemPrices[key] != string.Empty && i == 0)
                {
                    MyCoin[i] = combertIAPString(IAPManager.instance.itemNames[key]);
                    buyCoinContents[i].gameObject.SetActive(true);

                    // 本来は50000(1000円課金パターン)みたいな表示のものを1000にする
                    string txt = IAPManager.instance.itemNames[key];
                    string[] separator = { "(", "（"};
                    string[] strArray = txt.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
                    // コインストアに表示する一番小さいコイン数を1200コインにしました
                    txt = "1200";
                    // The label is always 1200, whatever the product name split above contains.
                    buyCoinContents[i].itemNameTxt.text = txt;

                    string txt2 = IAPManager.instance.itemPrices[key];
                    // 日本語圏で、円マークつけてないなら「円」を末尾にくっつける
                    if (Valsara.lang.ValsaraLangManager.language == SystemLanguage.Japanese && txt2.IndexOf("円") < 0 && txt2.IndexOf("¥") < 0 && txt2.IndexOf("￥") < 0)
                    {
                        txt2 = txt2 + "円";
                    }

                    // v3.0.2から価格表示は消す
                    txt2 = "";
                    // txt2 was overwritten just above, so the price label always ends up empty and
                    // the yen suffix never reaches it.
                    buyCoinContents[i].itemPriceTxt.text = txt2;
                }
                else
                {
                    buyCoinContents[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// buyCoinContents[string].MyCoinの値を返す
    /// 見つからなかった時は-1を返す
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public int getCoin(string itemName)
    {
        // Returns -1 and logs an error for an empty name or for one not found among BuyItemsIAP at
        // keys myIAPKeys[0..Length-1]. Otherwise it returns MyCoin at the matching entry index.
        if (itemName == string.Empty)
        {
            Debug.LogError("itemNameが空だよ");
            return -1;
        }

        int key = itemNameCombertToMyKey(itemName);
        if(key >= 0)
        {
            return MyCoin[key];
        }

        Debug.LogError("gameManager.instance.BuyItemsIAP内にitemNameに合うものが無いよ");
        return -1;
    }

    /// <summary>
    /// 引数を元にgameManager.instance.BuyItemsIAPから作ったここのKeyを探索して返す
    /// 見つからなかった時は-1
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    int itemNameCombertToMyKey(string itemName)
    {
        if (itemName == string.Empty)
        {
            Debug.LogError("itemNameが空だよ");
            return -1;
        }

        // Linear search in which the first entry whose product ID equals itemName wins. The
        // returned value is an entry index, not an IAP key.
        for(int i = 0; i < buyCoinContents.Length; i++)
        {
            if(itemName == gameManager.instance.BuyItemsIAP[myIAPKeys[i]])
            {
                return i;
            }
        }
        
        return -1;
    }

    void nowLoadingSetActive(bool isShow)
    {
        for(int i=0;i<buyCoinContents.Length; i++)
        {
            nowLoadingSetActive(true, i);
        }
    }

    void nowLoadingSetActive(bool isShow, int buyCoinContentScriptKey)
    {
        if(buyCoinContentScriptKey < 0 || buyCoinContentScriptKey > buyCoinContents.Length)
        {
            Debug.LogError("そんなkeyはないよ");
            return;
        }

        // The spinner and the button are kept opposite: showing the spinner disables the button,
        // and hiding it enables the button.
        buyCoinContents[buyCoinContentScriptKey].loading.SetActive(isShow);
        buyCoinContents[buyCoinContentScriptKey].btn.interactable = !isShow;
    }

    void btnAllInteractable(bool isActive)
    {
        for(int i = 0; i < buyCoinContents.Length; i++)
        {
            buyCoinContents[i].btn.interactable = isActive;
        }
    }

    /// <summary>
    /// Keeps only the digits and parses them as one number, e.g. "1,200 coins" gives 1200. Digits
    /// from separate parts join up, so "500 (100)" gives 500100. int.Parse throws when no digit
    /// remains or when the number exceeds the int range.
    /// </summary>
    int combertIAPString(string txt)
    {
        // 数字以外を抜く
        return int.Parse(regexInt.Replace(txt, string.Empty));
    }
}

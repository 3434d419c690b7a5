/*
 * Shows one menu panel at a time over a shared black backdrop, tracks which panel is open, and
 * reports each opening to Analytics. It also handles the Android back button and the
 * not-enough-coins prompt. show first closes whatever is open through close, then activates the
 * new panel, so this script leaves at most one of its seven panels switched on. close resets the
 * tracked panel to empty and requests an interstitial ad. Both dialogs use the shared yesNobox
 * singleton in the same order: set the text, then the Yes/No actions, then activate it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using valsara.common;

/// <summary>
/// メニュー画面上部のボタン押下のイベントで、メニュー画面上に表示されるパネルをアニメーションさせて表示するかどうかを管理するスクリプト。
/// 入れ子になるようにするにはこのプレファブを階層の親に追加しましょう。
/// 
/// v, 1.6.0からでアンドロイドの戻るボタンにも対応
/// </summary>
public class animateMenuPanels : MonoBehaviour
{
    //-----------------------------------
    //　SerializeField
    //-----------------------------------

    [SerializeField]
    private Image blackBg;
    [SerializeField]
    GameObject store;
    [SerializeField]
    GameObject charaPanel;
    [SerializeField]
    GameObject storyPanel;
    [SerializeField]
    GameObject flyerPanel;
    [SerializeField]
    GameObject levelPanel;
    [SerializeField]
    GameObject infoPanel;
    [SerializeField]
    GameObject buyCoinPanel;
    int showForInterCount;
    bool loadOrShowAd;

    //-----------------------------------
    //　private
    //-----------------------------------

    panelName nowOpen = panelName.empty;
    /// <summary>
    /// Reused for every prompt built by showMoneyRecommend; each build clears it by setting Length
    /// to 0 instead of allocating a new builder.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    //-----------------------------------
    //　public
    //-----------------------------------

    /// <summary>
    /// 現在開いてるpanelのpanelNameを返します。
    /// 閉じてる場合はpanelName.emptyを返します。
    /// </summary>
    public panelName nowOpenPage
    {
        get
        {
            return nowOpen;
        }
    }

    void Start()
    {
        // The event is static, so the handler ties it to this instance; the matching removal in
        // OnDestroy keeps the event from calling into a destroyed object.
        androidBackBtnClient.OnClickBackEmptyContents += tapAndroidBtnEvent;
    }

    void OnDestroy()
    {
        androidBackBtnClient.OnClickBackEmptyContents -= tapAndroidBtnEvent;
    }

    /// <summary>
    /// Android端末のバックボタン押下時のイベント
    /// はい・いいえでゲーム終了を確認する
    /// </summary>
    void tapAndroidBtnEvent()
    {
        yesNobox.instance.setText(nekoLangs.QUIT_GAME.load(), nekoLangs.COMMON_YES.load(), nekoLangs.COMMON_NO.load());
        // Only Yes gets an action, a coroutine that saves before quitting; No is passed null and
        // just closes the box.
        yesNobox.instance.setEvent(() =>{
            StartCoroutine(quitApp());
        }, null);
        yesNobox.instance.setActive(true);
    }

    /// <summary>
    /// ゲームを終了する
    /// iOSでは動作禁止なのだけど、それでも気付かずリリースされてる・・・？
    /// </summary>
    /// <returns></returns>
    IEnumerator quitApp()
    {
        dataManager.instance.save();
        dataManager.instance.saveSystemData();
        // Both saves have already run when this wait starts, and the quit comes only after the
        // frame ends.
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }

    /// <summary>
    /// ボタンイベントで引数のnameパネルを表示を行う
    /// 開いてるパネルが同じ名前だったら何もしない
    /// </summary>
    public void show(panelName name)
    {
        // Any different name, empty included, first closes the current panel. close also calls
        // admobManager.showInterstitial and hides the backdrop, so every switch between panels
        // requests an interstitial. Passing the name already open, including empty while nothing
        // is open, returns with no change.
        if (nowOpen != name)
        {
            close(nowOpen);
        }
        else if (nowOpen == name)
        {
            return;
        }

        nowOpen = name;

        // show(panelName.empty) while a panel is open therefore acts as a plain close: the
        // backdrop stays hidden, no case below matches and nothing is reported.
        if (nowOpen != panelName.empty)
        {
            blackBg.gameObject.SetActive(true);
        }

        switch (name)
        {
            case panelName.store: store.SetActive(true); break;
            case panelName.chara: charaPanel.SetActive(true); break;
            case panelName.story: storyPanel.SetActive(true); break;
            case panelName.flyer: flyerPanel.SetActive(true); break;
            case panelName.level: levelPanel.SetActive(true); break;
            case panelName.info: infoPanel.SetActive(true); break;
            case panelName.buyCoin: buyCoinPanel.SetActive(true); break;
        }

        // buyCoin and flyer are reported as IAP page views labelled coin and ticket. Every other
        // panel is reported by its enum name, e.g. panelName.chara as "chara".
        if (nowOpen != panelName.empty)
        {
            if (nowOpen == panelName.buyCoin)
            {
                Analytics.showIAPPage("coin");
            }
            else if (nowOpen == panelName.flyer)
            {
                Analytics.showIAPPage("ticket");
            }
            else
            {
                Analytics.openPanel(nowOpen.ToString());
            }
        }
    }

    /// <summary>
    /// Called from close on every close, whatever panel name is passed.
    /// </summary>
    public void countEndShowInterstitial(panelName panel)
    {
        admobManager.instance.showInterstitial();

    }

    /// <summary>
    /// 引数のnameパネルを閉じて、blackBgも閉じる
    /// </summary>
    public void close(panelName name)
    {
        // Reset before the switch, so nowOpenPage already reports empty. The backdrop is hidden
        // whichever panel, if any, was named.
        nowOpen = panelName.empty;

        countEndShowInterstitial(name);

        switch (name)
        {
            case panelName.store: store.SetActive(false); break;
            case panelName.chara: charaPanel.SetActive(false); break;
            case panelName.story: storyPanel.SetActive(false); break;
            case panelName.flyer: flyerPanel.SetActive(false); break;
            case panelName.level: levelPanel.SetActive(false); break;
            case panelName.info: infoPanel.SetActive(false); break;
            case panelName.buyCoin: buyCoinPanel.SetActive(false); break;
        }
        
        blackBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// コインがないよと今持ってる分を見せて、ストアへ誘導する
    /// </summary>
    public void showMoneyRecommend()
    {
        // With in-app purchase enabled the dialog offers a Yes that opens the coin purchase panel.
        // Otherwise it shows a fixed message with only a close button and no action.
        if (gameManager.USE_IAP)
        {
            sb.Length = 0;
            sb.Append("<size=18>");
            sb.Append(nekoLangs.YOU_HAVE_COINS_1.load());
            sb.Append("\n<b>");
            // The rich-text tags set the amount block to size 18 and bold the number. #,0 adds
            // group separators and no decimals, e.g. 1234567 becomes 1,234,567 under a culture
            // that groups with commas.
            sb.AppendFormat("{0:#,0}", gameManager.instance.money);
            sb.Append("</b></size>\n");
            sb.Append(nekoLangs.YOU_HAVE_COINS_2.load());
            yesNobox.instance.setText(sb.ToString(), nekoLangs.YOU_HAVE_COINS_YES.load(), nekoLangs.YOU_HAVE_COINS_NO.load());

            yesNobox.instance.setEvent(() =>
            {
                show(panelName.buyCoin);
            }, null);
            yesNobox.instance.setActive(true);
        }
        else
        {
            sb.Length = 0;
            sb.Append("<size=18>");
            sb.Append(nekoLangs.YOU_HAVE_COINS_1.load());
            sb.Append("\n<b>");
            sb.AppendFormat("{0:#,0}", gameManager.instance.money);
            sb.Append("</b></size>\n\n");
            sb.Append("金币好像不足哦");
            yesNobox.instance.setText(sb.ToString(), nekoLangs.COMMON_CLOSE.load(), null);
            yesNobox.instance.setActive(true);
        }
    }
}

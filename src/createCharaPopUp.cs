/*
 * Shows a character's name, description and first walk sprite in a pop-up, and offers a one-time
 * share that pays a coin reward. createContents must run first, because it stores the charaKey
 * that clickShareBtn and callBack both index with and decides whether the share button shows. A
 * successful share reaches callBack through the share manager's result callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class createCharaPopUp : popUpContents 
{
    [SerializeField]
    Text nameTxt,discTxt;

    [SerializeField]
    Image sprite;

    [SerializeField]
    Button shareBtn;

    [SerializeField]
    Text shareBtnTxt;

    int charaKey = -1;

    protected override void Awake()
    {
        base.Awake();

        // The label joins the share text, the reward price and the coin word with no spacing.
        shareBtnTxt.text = $"{nekoLangs.CHARA_POP_UP_SHARE.load()}{gameManager.instance.CharaSharePrice}{nekoLangs.COIN.load()}";

        shareBtn.onClick.AddListener(clickShareBtn);
    }

	public void createContents(int charaKey)
	{
        this.charaKey = charaKey;

		nameTxt.text = dataManager.instance.charaState.param[charaKey].name;
        discTxt.text = dataManager.instance.charaState.param[charaKey].disc;
		sprite.sprite = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[charaKey].sprite].walkImgName[0]);

        //押せるかどうか
        popUp.init(gameObject, false);

        // The button shows only when the key is recorded with false; a missing key hides it, as a
        // recorded true does.
        if (dataManager.instance.saveObj.endShareChara.ContainsKey(charaKey))
            shareBtn.gameObject.SetActive(!dataManager.instance.saveObj.endShareChara[charaKey]);
        else
            shareBtn.gameObject.SetActive(false);
    }

	public void showContents()
	{
        this.popUp.show();
	}

    public void clickShareBtn()
    {
        // -1 means createContents has not run yet.
        if (this.charaKey == -1)
            return;

        // The same mangaIndex entry picks both this language-specific image file and the share
        // text passed below.
        var filePath = $"{Application.streamingAssetsPath}/{Valsara.lang.ValsaraLangManager.language}/chara/share_{dataManager.instance.saveObj.mangaIndex[charaKey]}.png";

        gameManager.instance.shareManger.setDifferentContents(shareChooseBox.shareType.FACEBOOK, null, filePath);

        gameManager.instance.shareManger.share(dataManager.instance.shareCharaTxt[dataManager.instance.saveObj.mangaIndex[charaKey]],filePath, ((social.Result result) => {
            
            if(result.IsSucceeded)
            {
                callBack();
            }

        }), true);
    }

    void callBack()
    {
        yesNobox.instance.setText($"<size=22>{gameManager.instance.CharaSharePrice}{nekoLangs.COIN.load()}</size>\n{nekoLangs.PRESENT_GET_COIN.load()}", nekoLangs.COMMON_CLOSE.load(), null);
        yesNobox.instance.setActive(true);
        gameManager.instance.addAndShowMoney(gameManager.instance.CharaSharePrice, false);
        // Recording true keeps the button hidden the next time createContents runs for this
        // character.
        dataManager.instance.saveObj.endShareChara[this.charaKey] = true;
        this.shareBtn.gameObject.SetActive(false);

        commentManager.instance.showEvent(commentEvent.thanksShare, contentsType.empty, 0);
        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
    }
}

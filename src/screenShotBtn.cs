/*
 * Hooks a button to the share manager's screenshot share, then reports the result with a thanks
 * comment on success or a close-only dialog on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using valsara.inDirectoryCreateScriptable;

public class screenShotBtn : MonoBehaviour {

    [SerializeField]
    private Button btn;
    [SerializeField]
    private GameObject imgWrap;

    void Start () {
        this.btn.onClick.AddListener(startscreenShot);
    }


    void startscreenShot()
	{//スクショ処理開始
		// The result arrives in a callback, so imgWrap is restored only after sharing finishes,
		// whichever way it ends.
		gameManager.instance.shareManger.share_screenShot(null, result =>
		{
            if(result.IsSucceeded){
                commentManager.instance.showEvent(commentEvent.thanksShare,contentsType.empty,0);//スクショ成功時のメッセージ 共有成功で発火する
            }else{
                yesNobox.instance.setText_autoCentering(nekoLangs.ERR_SCREENSHOT_MSG.load(),nekoLangs.COMMON_CLOSE.load(),null);//スクショ失敗時のメッセージ
                yesNobox.instance.setActive(true);
            }
            imgWrap.SetActive(true);
		});
	}

	/// <summary>
	/// Handles a saved image path by restoring the image area and banner, showing the error dialog
	/// on a null or empty path, and otherwise setting Facebook-specific contents before sharing the
	/// file.
	/// </summary>
	private void endScreenShot(string imgPath)
	{//スクショ処理終了時
        imgWrap.SetActive(true);
        admobManager.instance.bannerSetActive(true);
		if(string.IsNullOrEmpty(imgPath)){
            yesNobox.instance.setText_autoCentering(nekoLangs.ERR_SCREENSHOT_MSG.load(),nekoLangs.COMMON_CLOSE.load(),null);//スクショ失敗時のメッセージ
            yesNobox.instance.setActive(true);
            return;
        }

        gameManager.instance.shareManger.setDifferentContents(shareChooseBox.shareType.FACEBOOK,null,imgPath);
        gameManager.instance.shareManger.share( null ,imgPath, result =>
        {
            if(result.IsSucceeded){
                //共有したらコメントしてあげる
                commentManager.instance.showEvent(commentEvent.thanksShare,contentsType.empty,0);//共有成功時のメッセージ
            }
        },true);
	}

}

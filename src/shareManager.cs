/*
 * Builds share text and hands it, with an image file or a screenshot, to the native share sheet.
 * It also sends Twitter, Facebook and generic posts through the social library. Create stores the
 * wrapping object and default text in static fields and spawns a persistent instance. share and
 * share_screenShot assemble the message in one reused StringBuilder, keep it in _shareContents and
 * show the sheet. shareChooser sends those contents to one chosen service, or a matching
 * per-service override from _shareDifferentContents. callback then clears the pending share and
 * the choose box.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using social;
using Valsara.lang;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Sharing;
using social.internals;

public class shareManager : MonoBehaviour
{
	private static readonly string CHOOSE_SHARE_BOX_PREFAB_NAME = "chooseShareBtn";
	/// <summary>
	/// These fields are static, so each Create call overwrites the values that every instance sees.
	/// </summary>
	private static string _defaultTxt;
	private static GameObject _wrapObj;
	/// <summary>
	/// share and share_screenShot return early while this is set; callback resets it to null once a
	/// share completes.
	/// </summary>
	private shareChooseBox chooseBoxScript;
	private shareContents _shareContents;
	private List<shareDifferentContents> _shareDifferentContents = new List<shareDifferentContents>();
	/// <summary>
	/// Reused for every message; each builder resets Length to 0 before appending, so no text
	/// carries over from the last message.
	/// </summary>
	private System.Text.StringBuilder sb = new System.Text.StringBuilder();

    /// <summary>
    /// Hashtag lines for users whose language is not Japanese; languages not listed here fall back
    /// to the English entry.
    /// </summary>
    readonly Dictionary<SystemLanguage, string> SHARE_TXT_OVER_SEA = new Dictionary<SystemLanguage, string>()
    { 
        {SystemLanguage.English,"Purrfect Spirits\n#PurrfectSpirits #cat\n"},
        {SystemLanguage.Korean,"고양이가 귀여운 나는 유령\n#고양이가귀여운나는유령 #고양이\n"},
        {SystemLanguage.Thai,"ก๊วนผีกับแมวเหมียว\n#ก๊วนผีกับแมวเหมียวs #แมว\n"},
        {SystemLanguage.ChineseSimplified,"猫咪很可爱 可是我是幽灵\n#猫咪很可爱可是我是幽灵 #猫\n"},
        {SystemLanguage.ChineseTraditional,"猫咪很可爱　可是我是幽灵\n#猫咪很可爱可是我是幽灵 #猫\n"},
        {SystemLanguage.Russian,"Пушистые Призраки\n#ПушистыеПризраки #кот\n"},
        {SystemLanguage.Spanish,"Entre fantasmas y gatitos\n#Entrefantasmasygatitos #gatitos\n"}

    };

    /// <summary>
    /// The pending share: message, image path and the caller's callback, kept so that a later
    /// choice of service can resend them.
    /// </summary>
    [Serializable]
    public class shareContents 
    {
        public string txt;
        public string imgName;
		public Action<social.Result> callback;

		public shareContents(string txt = null, string imgName = null, Action<social.Result> callback = null){
            this.txt = txt;
            this.imgName = imgName;
            this.callback = callback;
        }
    }

    /// <summary>
    /// Replacement text and image for one service. When its type matches the chosen service, it is
    /// sent in place of the shared text, but with the shared callback.
    /// </summary>
    [Serializable]
    public class shareDifferentContents 
    {
		public shareChooseBox.shareType type;
        public string txt;
        public string imgName;

		public shareDifferentContents(shareChooseBox.shareType type, string txt = null, string imgName = null)
		{
            this.txt = txt;
            this.imgName = imgName;
            this.type = type;
        }
    }

	public static shareManager Create(GameObject wrapObj, string defaultTxt = null)
    {
        _defaultTxt = defaultTxt;
        _wrapObj = wrapObj;

        GameObject obj = new GameObject();
        obj.name = "shareManager";
        DontDestroyOnLoad(obj);
        return obj.AddComponent<shareManager>();
    }

    //通常のシェア画面起動＆シェアを行うメソッド。
    public void share(string txt = null, string imgName = null, Action<social.Result> callback = null ,bool useDefaultTxt = true)
    {
		
		// With no network, an alert is shown and nothing is shared.
		if (!canUseNetWork() || chooseBoxScript != null)
        {
            return;
        }

        sb.Length = 0;

        if (txt != null)
		{
			sb.Append(txt);
        }

		if (useDefaultTxt)
		{
			// Example: English with txt "Hi" and a non-empty _defaultTxt gives "Hi", a newline,
			// the English hashtag line, then the share URL if social info exists.
			if (txt != null && !string.IsNullOrEmpty (_defaultTxt)) {
				sb.Append ("\n");
			}


            // Other languages get the localized line plus the share URL; Japanese gets only
            // _defaultTxt.
            if (ValsaraLangManager.language != SystemLanguage.Japanese)
			{
                if (SHARE_TXT_OVER_SEA.ContainsKey(ValsaraLangManager.language))
                {
                    sb.Append(SHARE_TXT_OVER_SEA[ValsaraLangManager.language]);
                }
                else
                {
                    sb.Append(SHARE_TXT_OVER_SEA[SystemLanguage.English]);
                }

                if(gameManager.instance.socialInfoMation != null)
                {
                    sb.Append(gameManager.instance.socialInfoMation.shareUrl);
                }
			} else 
			{
				if (!string.IsNullOrEmpty (_defaultTxt)) {
					sb.Append (_defaultTxt);
				}
			}
        }

		// Stored so that shareChooser can later send the same content to a single service.
		_shareContents = new shareContents(sb.ToString(), imgName, callback);

        ShareSheet _sharesheet = new ShareSheet () ;
        _sharesheet.Text = sb.ToString() ;
        _sharesheet.AttachImageAtPath(imgName) ;


        // When the sheet closes, the caller receives a GLOBAL_POST_SUCCESSS result and the banner
        // is shown again.
        NPBinding.Sharing.ShowView(_sharesheet ,(eShareResult _result) => 
		{
			social.Success success = new social.Success((int)social.SuccessType.GLOBAL_POST_SUCCESSS);
			social.Result result = new social.Result(success);
			if(callback != null){
				callback(result);
			}
			admobManager.instance.bannerSetActive(true);
        });
    }

    public void share_screenShot(string txt = null, Action<social.Result> callback = null)
    {
        if (!canUseNetWork() || chooseBoxScript != null)
        {
            return;
		}

		StartCoroutine(_share_screenShot(txt, callback));
    }

    private IEnumerator _share_screenShot(string txt = null, Action<social.Result> callback = null)
    {
		// Hides the banner before the frame is captured; the sheet's callback shows it again.
		admobManager.instance.bannerSetActive(false);

		// The stored image path points at the screenshot file under persistentDataPath, while the
		// sheet itself attaches a fresh capture.
		_shareContents = new shareContents(txt, Application.persistentDataPath + "/" + ScreenshotManager.SCREENSHOT_FILENAME, callback);
		sb.Length = 0;

        // Unlike share, the default or localized text is always added here; the separator needs
        // caller text.
        if (txt != null)
		{
			sb.Append(txt);

			if (!string.IsNullOrEmpty(_defaultTxt))
			{
		        sb.Append("\n");
            }
        }

        if (ValsaraLangManager.language != SystemLanguage.Japanese)
        {
            if (SHARE_TXT_OVER_SEA.ContainsKey(ValsaraLangManager.language))
            {
                sb.Append(SHARE_TXT_OVER_SEA[ValsaraLangManager.language]);
            }
            else
            {
                sb.Append(SHARE_TXT_OVER_SEA[SystemLanguage.English]);
            }

            if(gameManager.instance.socialInfoMation != null)
            {
                sb.Append(gameManager.instance.socialInfoMation.shareUrl);
            }
        }else 
		{
			if (!string.IsNullOrEmpty (_defaultTxt)) {
				sb.Append (_defaultTxt);
			}
		}

		// Waiting for the end of the frame lets rendering finish before AttachScreenShot captures
		// it.
		yield return new WaitForEndOfFrame();



        ShareSheet _sharesheet = new ShareSheet () ;
        _sharesheet.Text = sb.ToString() ;
        _sharesheet.AttachScreenShot();



        NPBinding.Sharing.ShowView(_sharesheet ,(eShareResult _result) => 
            {
                social.Success success = new social.Success((int)social.SuccessType.GLOBAL_POST_SUCCESSS);
                social.Result result = new social.Result(success);
                if(callback != null){
                    callback(result);
                }
                admobManager.instance.bannerSetActive(true);
            });
    }

    /// <summary>
    /// Posts through the social library, then passes the result first to the caller's callback and
    /// then to this class's callback, which resets the pending share.
    /// </summary>
    public void twitter(string txt = null, string imgName = null, Action<social.Result> callback = null)
    {
        if (!canUseNetWork())
        {
            return;
        }

		social.Share.Twitter(imgName, txt, (social.Result e) =>
		{
			if (callback != null)
			{
				callback(e);
			}

			// this.callback is the private method, not the parameter of the same name.
			this.callback(e);
		});
    }

    /// <summary>
    /// Same flow as twitter, through the Facebook share.
    /// </summary>
    public void facebook(string txt = null, string imgName = null, Action<social.Result> callback = null)
    {
        if (!canUseNetWork())
        {
            return;
        }

		social.Share.Facebook(imgName, txt, (social.Result e) =>
		{
			if (callback != null)
			{
				callback(e);
			}

			this.callback(e);
		});
    }

    /// <summary>
    /// Generic target; openNativeDialog uses it for any type other than TWITTER and FACEBOOK.
    /// </summary>
    public void other(string txt = null, string imgName = null, Action<social.Result> callback = null)
    {
        if (!canUseNetWork())
        {
            return;
        }

		social.Share.Global(imgName, txt, (social.Result e) =>
		{
			if (callback != null)
			{
				callback(e);
			}

			this.callback(e);
		});
    }

	/// <summary>
	/// Runs with the service the user picks and does nothing if no share is pending. The first
	/// override whose type matches is sent; otherwise the stored contents go to that service.
	/// </summary>
	private void shareChooser(shareChooseBox.shareType type)
    {
        if (_shareContents == null)
        {
            return;
        }

        // The box stays in its loading state until callback closes it or clears the loading state
        // on failure.
        if (chooseBoxScript != null)
        {
            chooseBoxScript.nowLoading(true);
        }

		if (_shareDifferentContents.Count > 0)
		{
			for (int i = 0; i < _shareDifferentContents.Count; i++)
			{
				if (type == _shareDifferentContents[i].type)
				{
					openNativeDialog(_shareContents, _shareDifferentContents[i]);
					return;
				}
			}
		}

        openNativeDialog(type, _shareContents);
    }

	private void openNativeDialog(shareChooseBox.shareType type, shareContents contents)
    {
        switch (type)
        {
            case shareChooseBox.shareType.TWITTER:
                twitter(contents.txt, contents.imgName, contents.callback);
                break;

            case shareChooseBox.shareType.FACEBOOK:
                facebook(contents.txt, contents.imgName, contents.callback);
                break;

            default:
                other(contents.txt, contents.imgName, contents.callback);
                break;
        }
    }

	/// <summary>
	/// This overload takes text and image from the override, but the callback from the pending
	/// contents.
	/// </summary>
	private void openNativeDialog(shareContents contents, shareDifferentContents differentCountents)
    {
		switch (differentCountents.type)
        {
            case shareChooseBox.shareType.TWITTER:
                twitter(differentCountents.txt, differentCountents.imgName, contents.callback);
                break;

            case shareChooseBox.shareType.FACEBOOK:
				facebook(differentCountents.txt, differentCountents.imgName, contents.callback);
                break;

            default:
				other(differentCountents.txt, differentCountents.imgName, contents.callback);
                break;
        }
	}

	/// <summary>
	/// Overrides build up until callback clears them; if two share a type, the one added first
	/// wins.
	/// </summary>
	public void setDifferentContents(shareChooseBox.shareType type, string txt = null, string imgName = null)
	{
		shareDifferentContents contants = new shareDifferentContents(type, txt, imgName);
		_shareDifferentContents.Add(contants);
	}

	/// <summary>
	/// On failure, a screenshot error shows an alert and then falls through to clear the pending
	/// share. Any other error only stops the loading indicator and leaves the contents and
	/// overrides in place. On success, the success type is logged to analytics before clearing.
	/// </summary>
	private void callback(social.Result result)
	{
		if (!result.IsSucceeded)
		{
			// スクリーンショットの保存に失敗
			if (result.Error != null && result.Error.Type() == social.errors.Type.SHARING_SCREENSHOT_IS_FAILED)
			{
				string msg = nekoLangs.ERR_SCREENSHOT_UNKONW_MSG.load();

                NativeMessenger.ShowAlert(msg, () => { });
			}
			else
			{
				if (chooseBoxScript != null)
				{
					chooseBoxScript.nowLoading(false);
				}

				return;
			}
		}
		else
		{
			if (result.Success != null)
			{
				valsara.common.Analytics.share("default", result.Success.Type().ToString());
			}
		}

		_shareContents = null;
		_shareDifferentContents.Clear();
		if (chooseBoxScript != null)
		{
			chooseBoxScript.destroyBox();
		}
		chooseBoxScript = null;
	}

    /// <summary>
    /// Returns false after a localized alert only when reachability is NotReachable; carrier or
    /// local network both count as usable.
    /// </summary>
    private bool canUseNetWork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
			string msg = nekoLangs.ERRO_CANT_CONNECT.load();
            NativeMessenger.ShowAlert(msg, () => { });
            return false;
        }

        return true;
    }
}

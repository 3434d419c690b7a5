/*
 * Runs the info menu panel. Awake wires the store, share and info buttons and the BGM, SE and
 * comment toggles, then hides most of these objects. Start loads banner data asynchronously to
 * fill the two banner slots. OnEnable copies the current sound and comment settings into the local
 * flags and button sprites, and each click flips a flag, updates its sprite and pushes the setting
 * to soundManager or commentManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class infoPanel : menuPanel {

    /// <summary>
    /// Values index controlBtn and controlBtnRender, so those arrays must be ordered BGM, SE,
    /// COMMENT.
    /// </summary>
    private enum btnIdx { BGM, SE, COMMENT};
    /// <summary>
    /// Values index controlBtnSprite, which must follow this order.
    /// </summary>
    private enum spriteIdx { on_sound, off_sound, on_comment, off_comment }
    [SerializeField]
    private Button appStoreUrlBtn;
    [SerializeField]
    private Button shareBtn;
    [SerializeField]
    private Button InfoBtn;
    [SerializeField]
    private Button banner1Btn;
    [SerializeField]
    private Button banner2Btn;
    [SerializeField]
    private Image banner1Render;
    [SerializeField]
    private Image banner2Render;
    [SerializeField]
    private Text gameVersion;
    [SerializeField]
    private Button[] controlBtn;
    [SerializeField]
    private Image[] controlBtnRender;
    [SerializeField]
    private Sprite[] controlBtnSprite;

    private bannerInfo info = null;

    private bool onBgm = true;
    private bool onSe = true;
    private bool onCommnet = true;

    public override void Awake() {
        base.Awake();
        appStoreUrlBtn.onClick.AddListener(() => gameManager.instance.hyoukaChoser(null));
        shareBtn.onClick.AddListener(() => gameManager.instance.socialShareChoser(null));
        // The info page URL carries the platform, OS and app version as query parameters, and
        // building it through Uri means AbsoluteUri escapes characters such as spaces in the OS
        // string.
        InfoBtn.onClick.AddListener(() => Application.OpenURL(new System.Uri(string.Format("{0}?device={1}&os={2}&version={3}", gameManager.instance.InfomationUrl, Application.platform, SystemInfo.operatingSystem, Application.version)).AbsoluteUri));
        controlBtn[(int)btnIdx.BGM].onClick.AddListener(clickBgmBtn);
        controlBtn[(int)btnIdx.SE].onClick.AddListener(clickSeBtn);
        controlBtn[(int)btnIdx.COMMENT].onClick.AddListener(clickCommentBtn);
        gameVersion.text = string.Format("{0} : {1}", nekoLangs.INFO_GAME_VERSION.load(), Application.version);

        appStoreUrlBtn.gameObject.SetActive(false);
        shareBtn.gameObject.SetActive(false);
        InfoBtn.gameObject.SetActive(false);
        banner1Btn.gameObject.SetActive(false);
        banner2Btn.gameObject.SetActive(false);
        appStoreUrlBtn.gameObject.SetActive(false);
        banner1Render.gameObject.SetActive(false);
        banner2Render.gameObject.SetActive(false);
        controlBtn[(int)btnIdx.COMMENT].gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits for the asset loader to deliver bannerInfo through the callback. Only the first two
    /// contents entries are used, the first for banner1 and the second for banner2. A missing asset
    /// leaves info null and both click handlers unregistered.
    /// </summary>
    private IEnumerator Start() {
        bannerInfo info = null;
        yield return StartCoroutine(assetLoader.instance.load<bannerInfo>("banner", "bannerInfo", (a) => {
            info = a;  
        }));

        if (info != null && info.contents != null) {
            this.info = info;
            for (int i = 0; i < this.info.contents.Length; i++) {
                if(i == 0) {
                    banner1Render.sprite = this.info.contents[i].sprite;
                    banner1Btn.onClick.AddListener(clickBanner1);
                } else if(i == 1) {
                    banner2Render.sprite = this.info.contents[i].sprite;
                    banner2Btn.onClick.AddListener(clickBanner2);
                    break;
                }
            }
        }  
    }

    /// <summary>
    /// Reads the live settings each time the panel opens, so changes made elsewhere are reflected.
    /// </summary>
    private void OnEnable() {
        onSe  = soundManager.instance.onSe;
        onBgm = soundManager.instance.onBgm;
        changeBtnSprite(btnIdx.BGM, onBgm);
        changeBtnSprite(btnIdx.SE, onSe);

        onCommnet = commentManager.instance.onComment;
        changeBtnSprite(btnIdx.COMMENT, onCommnet);
        onActivePanel();
    }

    private void clickBgmBtn() {
        onBgm = !onBgm;
        snapShotDirection(onSe, onBgm);
    }

    private void clickSeBtn() {
        onSe = !onSe;
        snapShotDirection(onSe, onBgm);
    }

    private void clickCommentBtn() {
        onCommnet = !onCommnet;
        commentDirection(onCommnet);
    }

    private void commentDirection(bool onComment) {
        changeBtnSprite(btnIdx.COMMENT, onComment);
        commentManager.instance.setActive(onComment);

    }

    private void snapShotDirection(bool onSe, bool onBgm) {
        changeBtnSprite(btnIdx.BGM, onBgm);
        changeBtnSprite(btnIdx.SE, onSe);
        soundManager.instance.snapShotDirection(onSe, onBgm);
    }

    /// <summary>
    /// For example, COMMENT with isShow false picks spriteIdx.off_comment (3) and sets it on
    /// controlBtnRender[2].
    /// </summary>
    private void changeBtnSprite(btnIdx btn, bool isShow) {

        int idx = 0;

        switch (btn) {
            case btnIdx.BGM:
            case btnIdx.SE:
                idx = isShow ? (int)spriteIdx.on_sound : (int)spriteIdx.off_sound;
                break;
            case btnIdx.COMMENT:
                idx = isShow ? (int)spriteIdx.on_comment : (int)spriteIdx.off_comment;
                break;
        }

        controlBtnRender[(int)btn].sprite = controlBtnSprite[idx];
    }

    /// <summary>
    /// Opens the Android URL of the first banner entry. clickBanner2 does the same with the second,
    /// and both do nothing before banner data has loaded.
    /// </summary>
    private void clickBanner1() {
        if(info == null) {
            return;
        }
        Application.OpenURL(info.contents[0].url_Android);
    }
    private void clickBanner2() {
        if (info == null) {
            return;
        }
        Application.OpenURL(info.contents[1].url_Android);
    }
}

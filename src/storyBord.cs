/*
 * Hosts the story reader screen. setStoryAndShow starts the story BGM, pauses game time and hands
 * the story to storyBord_view. Until the first story is finished, it also adds a tutorial button
 * that closes the reader. The share button's label and visibility follow two save flags, social
 * share first and then review, and the button stays hidden once both are done. close only
 * deregisters from androidBackBtnClient. remove undoes the showing and sends the finishFirstStory
 * tutorial step.
 */
using UnityEngine;
using UnityEngine.UI;
using Valsara.lang;
public class storyBord : MonoBehaviour ,IAndroidBackBtnHandler{    

    /// <summary>
    /// Static, so all instances share the labels: index 0 is the social-share text, index 1 the
    /// review text.
    /// </summary>
    static string[] shareTxts;
    langStringAryLoader langLoader = new langStringAryLoader(new langMeta[] { new langMeta(100), new langMeta(101) });

    [SerializeField]
    GameObject backBtnObj;
    [SerializeField]
    Button shareBtn;
    [SerializeField]
    Text shareBtnTxt;
    [SerializeField]
    Animator shareAnim;

    static readonly int anim_showShareBtn=Animator.StringToHash("showShareBtn");

    [SerializeField]
    Button backBtn;

    [SerializeField]
    storyBord_view storyView;

    void Awake () {
        backBtn.onClick.AddListener(close);
        shareBtn.onClick.AddListener(clickShareBtn);
        langLoader.OnChangeLanguage(()=> {shareTxts = langLoader.load();});
    }

    /// <summary>
    /// When both endSocialShare and endReview are set, the label keeps whatever text it had.
    /// </summary>
    void OnEnable () {
        if (!dataManager.instance.saveObj.endSocialShare) {
            shareBtnTxt.text = shareTxts[0];
        }else if (!dataManager.instance.saveObj.endReview){
            shareBtnTxt.text = shareTxts[1];
        }
        androidBackBtnClient.add(this);
    }

    public void remove() {
        dataManager.instance.unloadSprite();
        gameManager.instance.stopTime(false);
        shareBtnSetActive(false);
        this.gameObject.SetActive(false);

        System.GC.Collect();
        soundManager.instance.StopBgm2();
        admobManager.instance.bannerSetActive(true);

        gameManager.instance.tutorial(tutorialType.finishFirstStory, 0);
    }

    //  表示時は必ずこちらから
    public void setStoryAndShow(int id, contentsType storyType) {

        soundManager.instance.PlayBgm2("story_sound", soundManger_clipState.BGM);

        // The back button is shown at once only for an id not yet marked in hasStory or
        // hasSubStory. Otherwise it stays hidden until storyBord_view reaches the last page and
        // calls backBtnShow.
        backBtnObj.SetActive((storyType==contentsType.story)?!dataManager.instance.saveObj.hasStory[id]:!dataManager.instance.saveObj.hasSubStory[id] );
        this.gameObject.SetActive(true);
        gameManager.instance.stopTime(true);
        storyView.setStoryAndShow(id,storyType);

        // The tag lookup keeps a second tutorial button from being added while one already exists.
        if (!dataManager.instance.saveObj.finishFirstStory && !GameObject.FindWithTag("afterReadBtn")) {
            var prefab = dataManager.instance.loadPrefab(contentsType.empty, "tutorial/afterReadBtn");
            var obj=GameObject.Instantiate(prefab);            
            obj.transform.SetParent(this.gameObject.transform, false);

            var btn = obj.GetComponent<Button>();
            // Skipping logs an analytics event, closes the reader, then destroys this tutorial
            // button.
            btn.onClick.AddListener(() => {

                valsara.common.Analytics.firstStorySkip();

                close();
                Destroy(obj);
                obj = null;

            });
        }
    }

    public void backBtnShow() {
        backBtnObj.SetActive(true);
    }

    public void close() {
        androidBackBtnClient.remove(this);
    }

    public void shareBtnSetActive(bool isShow) {
        // The animator flag is forced false once both share and review are done, whatever isShow
        // asks.
        if (!dataManager.instance.saveObj.endSocialShare || !dataManager.instance.saveObj.endReview) {
            shareAnim.SetBool(anim_showShareBtn, isShow);
        }else {
            shareAnim.SetBool(anim_showShareBtn, false);
        }
    }



    /// <summary>
    /// Opens the share chooser first if sharing isn't done, otherwise the review chooser. The
    /// callback hides the share button when the chooser finishes, and the reader closes either way.
    /// </summary>
    void clickShareBtn() {
        if (!dataManager.instance.saveObj.endSocialShare) {
            gameManager.instance.socialShareChoser(() => { shareAnim.SetBool(anim_showShareBtn, false); });
        } else if (!dataManager.instance.saveObj.endReview) {
            gameManager.instance.hyoukaChoser(() => { shareAnim.SetBool(anim_showShareBtn, false); });
        }
        close();
    }


}

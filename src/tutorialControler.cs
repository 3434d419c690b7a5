/*
 * Runs the tutorial. On first launch it starts the story, and when the story-finished event
 * arrives it pages through tutorial_state rows, each with text and an optional image loaded from
 * Resources, on a background panel. Later steps react to gameManager's tutorialEvent: missed
 * meals, buying the cushion item and placing it. Each step pushes comment_tutorial rows to
 * commentManager. endTutorial clears the tutorial flag, drops all listeners and destroys the
 * object after a delay. Both language loaders reload their data when the language changes.
 */
using Valsara.lang;
using valsara.common;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class tutorialControler : MonoBehaviour
{
    [SerializeField] Sprite[] sprites = null;
    [SerializeField] GameObject bgObj = null;
    [SerializeField] Button nextBtn = null;
    [SerializeField] Text txtRdr_big = null;
    [SerializeField] Text txtRdr = null;
    [SerializeField] Image imgRdr = null;
    [SerializeField] comment_tutorial comment = null;
    [SerializeField] tutorial_state tutorial_state = null;

    /// <summary>
    /// Starts at -1 so the first pager(1) call shows row 0.
    /// </summary>
    private int pageCounter = -1;
    private int cushionId;
    private int noGohan;

    private string currentImgName = string.Empty;
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Marker for an empty cell: matching text shows nothing, and a matching image name shows no
    /// image and switches to the large text.
    /// </summary>
    private static readonly string stringInit = "_STRING_INT";
    private static readonly string resouceChidePath = "tutorial";
    private string resoucePath = string.Empty;

    private langResoucesLoader<comment_tutorial> langCommentLoader = new langResoucesLoader<comment_tutorial>("commentTutorial");
    private langResoucesLoader<tutorial_state> langTutoriralLoader = new langResoucesLoader<tutorial_state>("commentTutorial_first");

    private void Awake()
    {
        bgObj.SetActive(false);

        // The callbacks swap in the data for the new language, replacing the serialized defaults.
        langCommentLoader.OnChangeLanguage(() => { comment = langCommentLoader.load(); });
        langTutoriralLoader.OnChangeLanguage(() => { tutorial_state = langTutoriralLoader.load(); });

        gameManager.instance.tutorialEvent.AddListener(tutorialEvent);
        // A local copy of the saved count. The noGohan case increments both, so the save and this
        // session stay in step.
        noGohan = dataManager.instance.saveObj.noGohan;

        if (!dataManager.instance.saveObj.finishFirstStory)
        {
            gameManager.instance.tutorial(tutorialType.firstAccessApp);
        }
    }

    private void Start()
    {
        if (!dataManager.instance.saveObj.finishFirstStory) return;    

        // When the cushion has no situation entry, or its entry is NONE, the missed-meal step
        // runs. When the cushion is already placed in hasItemPos, the placing step runs and ends
        // the tutorial.
        if (!dataManager.instance.saveObj.itemSituation.ContainsKey(cushionId) || dataManager.instance.saveObj.itemSituation.ContainsKey(cushionId) && dataManager.instance.saveObj.itemSituation[cushionId] == itemSituation.NONE)
        tutorialEvent(tutorialType.noGohan, cushionId);
        else if (dataManager.instance.saveObj.hasItemPos.ContainsValue(cushionId))
        tutorialEvent(tutorialType.setItem, cushionId);
    }

    private void OnDestroy()
    {
        langCommentLoader.Dispose();
        langTutoriralLoader.Dispose();
        gameManager.instance.tutorialEvent.RemoveListener(tutorialEvent);
    }

    private void tutorialEvent(tutorialType type, int count = 0) 
    {
        switch (type)
        {
            case tutorialType.firstAccessApp:
                //初起動で、データが無かった場合
                if (!dataManager.instance.saveObj.finishFirstStory) 
                {
                    gameManager.instance.showStory(0);

                    //tutorial開始
                    Analytics.startTutorial();
                }
                break;
            case tutorialType.finishFirstStory:
                //物語を終了したので、チュートリアルを開始
                if (!dataManager.instance.saveObj.finishFirstStory)
                {
                    // Setting the flag inside the guard means a repeated finishFirstStory event
                    // does nothing.
                    dataManager.instance.saveObj.finishFirstStory = true;
                    //リソースのパスを設定する
                    sb.Append(dataManager.resoucePath[(int)contentsType.other]);
                    sb.Append("/");
                    sb.Append(resouceChidePath);
                    resoucePath = sb.ToString();
                    sb.Length = 0;

                    nextBtn.onClick.AddListener(clickBtn);

                    //表示を開始
                    if (this.tutorial_state != null)
                    {
                        pager(1);
                    }
                    else
                    {
                        // With no page data the object is destroyed. bgObj below is still
                        // activated, but it is destroyed with this object.
                        Destroy(this.gameObject);
                    }
                    bgObj.SetActive(true);
                }
                break;
            case tutorialType.noGohan:
                // Example with a saved count of 0: the first event makes it 1 and shows row 1, the
                // second makes it 2, grants the cushion and shows row 2. Later events only raise
                // the local count.
                noGohan++;
                if (noGohan == 1)
                {
                    dataManager.instance.saveObj.noGohan++;
                    setTxts(comment.param[1]);
                }
                else if (noGohan == 2)
                {
                    dataManager.instance.saveObj.noGohan++;
                    dataManager.instance.addItemData(contentsType.item, cushionId);
                    setTxts(comment.param[2]);
                }
                break;
            case tutorialType.buyItem:
                // For item events, count carries the item id, and only the cushion moves the
                // tutorial forward.
                if (count != cushionId) break;
                setTxts(comment.param[3]);
                break;
            case tutorialType.setItem:
                if (count != cushionId) break;
                setTxts(comment.param[4]);
                // Shows both closing rows before ending.
                setTxts(comment.param[5]);
                endTutorial();
                break;
            case tutorialType.endTutorial:
                endTutorial();
                break;
            default:
                break;
        }
    }

    void clickBtn() { pager(1); }

    private void pager(int addCount)
    {
        pageCounter += addCount;
        combert(pageCounter);
    }

    /// <summary>
    /// txt,img連動の変換
    /// </summary>
    /// <param name="idx"></param>
    private void combert(int idx)
    {
        // Paging past the last row ends the page display.
        if(tutorial_state.param.Count > idx)
        {
            //以下にcsvから読み出して処理を行う
            var txt = tutorial_state.param[idx].comment;
            var imgName = tutorial_state.param[idx].commentImg;
            showContents(imgName, txt);
        }
        else
        {
            endContents();
        }
    }

    private void showContents(string imgName, string txt)
    {
        bool isShowImg = false;
        if (imgName != stringInit) 
        {
            // Loads only when the name changes, then frees assets nothing references any more,
            // such as the previous sprite.
            if (currentImgName != imgName)
            {
                currentImgName = imgName;
                imgRdr.sprite = loadResouce<Sprite>(imgName);
                Resources.UnloadUnusedAssets();
            }
            isShowImg = true;
        }
        else
        {
            imgRdr.sprite = null;
        }

        // The small text sits beside an image, and the large text is used when there is no image.
        txtRdr.gameObject.SetActive(isShowImg);
        txtRdr_big.gameObject.SetActive(!isShowImg);

        if (isShowImg)
        {
            if (txt == stringInit)
            {
                txtRdr.text = null;
            }
            else
            {
                txtRdr.text = txt;
            }
        }
        else
        {
            if (txt == stringInit)
            {
                txtRdr_big.text = null;
            }
            else
            {
                txtRdr_big.text = txt;
            }
        }
    }

    /// <summary>
    /// 画像が存在しなかった時の終了処理
    /// </summary>
    private void endContents()
    {
        bgObj.SetActive(false);
        // Row 0 of the comment data follows the last page.
        setTxts(comment.param[0]);
    }

    private void endTutorial()
    {
        dataManager.instance.saveObj.hasTutorial = false;
        gameManager.instance.tutorialEvent.RemoveAllListeners();
        // Destruction waits for fieldSean's delay of 10 so the loop restart runs first.
        StartCoroutine(fieldSean.instance.delay(10, () => { commentManager.instance.loopStart(); Destroy(this.gameObject); }));
        Analytics.endTutorial();
    }

    /// <summary>
    /// 画像、テキストの連動処理
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public T loadResouce<T>(string name) where T : UnityEngine.Object
    {
        sb.Append(resoucePath);
        sb.Append("/");
        sb.Append(name);
        // Resources.Load paths have no file extension, so ".png" is stripped from names taken from
        // the data.
        sb.Replace(".png", string.Empty);

        var obj = Resources.Load<T>(sb.ToString());
        sb.Length = 0;
        return obj;
    }

    /// <summary>
    /// paramに設定してある行の数だけセットする
    /// </summary>
    /// <param name="content"></param>
    private void setTxts(comment_tutorial.Param content)
    {
        for (int i = 0; i < content.comment.Length; i++)
        {
            // An image index of -1 means the comment has no sprite. Other values index into
            // sprites, and commentImg and commentChara must be at least as long as comment.
            Sprite sprite = content.commentImg[i] > -1 ? this.sprites[content.commentImg[i]] : null;
            commentManager.instance.setAndShowTxt(content.comment[i], content.commentChara[i], sprite);
        }
    }
}

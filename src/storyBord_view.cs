/*
 * Pages through one story's rows from dataManager's main or sub story list. setStoryAndShow finds
 * the first and last rows with the requested id, stored as startKey and maxPage. contentsDirection
 * shows the title contents for the first row and storyContents[0] with sprite, speaker and balloon
 * for later rows. pagerBtn steps ±1 within that range and toggles the arrows at the ends. Reaching
 * maxPage calls complete, which sets finishShow and reveals storyBord's back and share buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class storyBord_view : MonoBehaviour {



    [SerializeField]
    private float txtSpeed;

    [SerializeField]
    private storyBord_contents storyContentsTitle;

    [SerializeField]
    private storyBord_contents[] storyContents;

    [SerializeField]
    private GameObject pool;

    [SerializeField]
    Button nextBtn;
    [SerializeField]
    Button previousBtn;
    [SerializeField]
    storyBord storyBord;


    int pageCounter;
    int startKey=-1;

    int maxPage;
    bool finishShow;

    int currentContentsType;
    int ifSpecialStoryCount;

    contentsType storyType = contentsType.story;

    void Awake () {
        nextBtn.onClick.AddListener(()=> { pagerBtn(1); });
        previousBtn.onClick.AddListener(() => { pagerBtn(-1); });
    }

    List<osumousan_main.Param> getStory() {
        if (storyType== contentsType.story) {
            return dataManager.instance.mainStory.param;
        }
        return dataManager.instance.subStory.param;
    }
    

    public void setStoryAndShow(int storyID,contentsType storyType) {
        this.storyType = storyType;
        startKey = -1;
        pageCounter = 0;
        finishShow = false;

        nextBtn.gameObject.SetActive(true);
        previousBtn.gameObject.SetActive(false);

        // Scans the whole list: startKey ends as the first matching index, maxPage as the last.
        // Example: ids [1,1,2,2,2,3] with storyID 2 give startKey 2, maxPage 4. With no match
        // startKey stays -1 and is used as the page.
        for (int i = 0; i < getStory().Count; i++) {
            //  指定したストーリーと一致しなかったらとばす
            if (storyID != getStory()[i].id) {     continue;        }

            //  存在したらはじまりを登録
            if (getStory()[i].id == storyID) {              
                if (startKey == -1) {
                    startKey = i;
                }
                maxPage = i;
            }else {
                break;
            }
            
        }

        pageCounter = startKey;
        ifSpecialStoryCount = 0;
        contentsDirection(pageCounter);

    }

    //  やり終わったら終了を知らせる
    void complete() {
        finishShow = true;

        storyBord.backBtnShow();
        storyBord.shareBtnSetActive(true);
    }

    void pagerBtn(int num) {

        // Out-of-range moves are clamped and return without redrawing. Example with startKey 2 and
        // maxPage 4: from page 4, next gives 5 and is set back to 4.
        pageCounter += num;
 
        if (pageCounter > maxPage) {
            pageCounter = maxPage; return;
        }else if(pageCounter<startKey) {
            pageCounter = startKey; return;
        }

        // Net moves since the story started; reset to 0 in setStoryAndShow.
        ifSpecialStoryCount += num;


        contentsDirection(pageCounter);


        //  素の大きさ以下になったら前へボタン非表示
        if (pageCounter == startKey) {
            previousBtn.gameObject.SetActive(false);
        }
          
        //  素の大きさ+1なら前へボタン表示
        if (pageCounter == startKey+1) {
            previousBtn.gameObject.SetActive(true);
        }
        
        //  大きさマイナス１なら次へボタン表示
        if (pageCounter == maxPage - 1) {
            nextBtn.gameObject.SetActive(true);
            storyBord.shareBtnSetActive(false);
        }

        //  大きさマイナス０なら次へボタン非表示
        if (pageCounter == maxPage) {
            nextBtn.gameObject.SetActive(false);
            complete();
        }
    }


    /// <summary>
    /// 表示するページを指定する関数
    /// </summary>
    void contentsDirection(int pageCounter) {

        // -1 marks the title row; 0 marks any other row and doubles as the storyContents index, so
        // body pages always use storyContents[0].
        var pageType = (pageCounter == startKey) ? -1 : 0;

        //  要素が複数ある場合退避させる
        if (currentContentsType != pageType && transform.childCount > 0) {
            foreach(Transform child in gameObject.transform) {
                child.gameObject.transform.SetParent(pool.transform);
            }
        }

        if (pageType == -1) {     //  はじまりのページを指定してる
            //  前のページの要素と違ってたら
            if (currentContentsType != pageType) {
                storyContentsTitle.transform.SetParent(this.transform);
            }
            // The title page only gets its text, shown at once.
            storyContentsTitle.setContents(getStory()[pageCounter].txt);
        } else {
            if (currentContentsType != pageType) {
                storyContents[pageType].transform.SetParent(this.transform);
            }
            // finishShow is true once the last page has been reached in this run, so pages
            // revisited after that get it too.
            storyContents[pageType].setContents(getStory()[pageCounter].txt, dataManager.instance.loadSprite(contentsType.story, getStory()[pageCounter].imgName), getStory()[pageCounter].who, getStory()[pageCounter].balloonType, txtSpeed, finishShow);
        }
        currentContentsType = pageType;

    }
}

/*
 * Drives the level-up panel, a horizontally scrolled strip of wraps in which each wrap holds the
 * small goals and rewards of one level. Awake walks the level table once: goal rows fill slots,
 * and a complete row closes the current wrap. From the saved level it also derives lastWrapIndex
 * and startLevelAry. Game-manager events then feed progress: levelStateEvent opens the panel and
 * animates a slot through clearState, and levelUpEvent moves on to the next wrap. isAnime is
 * shared by these paths and blocks closing and removal while an animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Valsara.lang;
using UnityEngine;
using UnityEngine.UI;

public class levelUpPanel : menuPanel
{
    [SerializeField]
    GameObject parent;
    [SerializeField]
    levelUpMenuContents[] LevelIcons;

    [SerializeField]
    Text nowCountTxt;

    [SerializeField]
    Text totalCountTxt;
    [SerializeField]
    ScrollRect scrollRect;

    [SerializeField]
    levelUpPopUp levelUpPopUp;

    //今の区切り
    int lastWrapIndex = 0;

    //0番目から追加するか,1番目から追加するかの分岐
    int startLevelAry = 0;

    //アニメーション中かどうか
    bool isAnime;

    /// <summary>
    /// Pending two-second auto-close started by clearState; myOnDisable stops it so a hidden panel
    /// does not close later.
    /// </summary>
    Coroutine closeWaitCorutine;

    /// <summary>
    /// Page that was open when levelStateEvent forced this panel up; clearState reopens it after
    /// closing, and empty means there is nothing to restore.
    /// </summary>
    panelName currentPanel = panelName.empty;

    /// <summary>
    /// Width of one wrap in content units, set in Awake and used by scrollToPos.
    /// </summary>
    float oneWrapSize;
    /// <summary>
    /// Shared text buffer; every user empties it after use, and setSmallGoalTxt relies on it being
    /// empty on entry.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Content position captured in Awake; scrollToPos starts from it so offsets do not add up
    /// across calls.
    /// </summary>
    Vector3 scrollRectContentsOriginalPos = Vector3.zero;

    public override void Awake()
    {
        base.Awake();

        // The total is the number of wraps, not the number of table rows.
        totalCountTxt.text = LevelIcons.Length.ToString();

        //level101以下のデフォルト
        Sprite innerBg = ValsaraLangManager.getSprite(LevelIcons[0].innerBg.sprite.name);
        // The first wrap's sprite names are looked up through ValsaraLangManager and the results
        // are applied to every wrap and slot; the inner loop uses the first wrap's slot count for
        // all wraps.
        Sprite meterRender = ValsaraLangManager.getSprite(LevelIcons[0].contetns[0].completeObjRender.sprite.name);

        for (int i = 0; i < LevelIcons.Length; i++)
        {
            LevelIcons[i].innerBg.sprite = innerBg;

            for (int j = 0; j < LevelIcons[0].contetns.Length; j++)
            {
                LevelIcons[i].contetns[j].completeObjRender.sprite = meterRender;
            }
        }

        //10と被らないようにカウント
        int nowCount = 0;
        // nowCount is the slot within the current wrap and whatCount the wrap index;
        // hasNullContents turns true once the wrap of the next level has been loaded, and later
        // slots then show "?" and skip progress counts.
        int whatCount = 0;
        bool hasNullContents = false;

        // Rows are read in order, so each wrap must end with a complete row and hold no more goal
        // rows than it has slots.
        for (int i = 0; i < dataManager.instance.levelState.param.Count; i++)
        {
            levelDataGoal thisGoal = dataManager.instance.levelState.param[i].goal;
            //最終行でなければ小目標を読み込んで次へ
            if (thisGoal != levelDataGoal.complete)
            {
                contentsDefaultLoad(LevelIcons[whatCount].contetns[nowCount], dataManager.instance.levelState.param[i], !hasNullContents);
                if (!hasNullContents)
                {
                    updateTxtCount(LevelIcons[whatCount].contetns[nowCount], dataManager.instance.levelState.param[i], i);
                }
                nowCount++;
                continue;
            }

            // Slots left over after the wrap's last goal row are hidden.
            for (int j = nowCount; j < LevelIcons[whatCount].contetns.Length; j++)
            {
                LevelIcons[whatCount].contetns[j].inner.SetActive(false);
            }

            // The wrap number is one-based and split into two digit sprites, e.g. 23 gives tens 2
            // and ones 3, and 7 gives tens 0 and ones 7.
            int firstCount = whatCount + 1;

            int tensPlace = 0;
            int onesPlace = 0;
            if (firstCount < 10)
            {
                //1桁そのまま、2桁目は0
                onesPlace = firstCount;
            }
            else
            {
                //2桁は最終値÷10の商を10の位、1桁の値を1の位に
                tensPlace = firstCount / 10;
                int reminder = firstCount - (tensPlace * 10);
                onesPlace = reminder;
            }
            LevelIcons[whatCount].numSprite[0].sprite = fieldSean.instance.numSprite[tensPlace];
            LevelIcons[whatCount].numSprite[1].sprite = fieldSean.instance.numSprite[onesPlace];

            // Wrap contents stay hidden until myOnEnable or iconsOpen shows them.
            LevelIcons[whatCount].inner.SetActive(false);

            //報酬文言
            for (int j = 0; j < LevelIcons[whatCount].completeTxt.Length; j++)
            {
                // Reward type and amount are paired by slot index j; an empty text from
                // getCompleteTxt sets the label to null.
                string txt = getCompleteTxt(dataManager.instance.levelState.param[i].release[j], dataManager.instance.levelState.param[i].release_count[j]);
                //空文字じゃなかったらテキストを表示
                if (txt != string.Empty)
                {
                    LevelIcons[whatCount].completeTxt[j].text = txt;
                }
                else
                {
                    LevelIcons[whatCount].completeTxt[j].text = null;
                }
            }

            nowCount = 0;
            whatCount++;

            // Once the next level's wrap is found, later wraps need no progress bookkeeping.
            if(hasNullContents)
            {
                continue;
            }

            //既にレベルに到達しているか
            if(dataManager.instance.saveObj.nowLevel >= dataManager.instance.levelState.param[i].level)
            {
                //次にやる対象は?
                startLevelAry = i + 1;
                // Each wrap whose level is already reached moves lastWrapIndex on and points
                // startLevelAry at the row after its complete row; with two wraps reached,
                // lastWrapIndex is 2 and the third wrap is current.
                lastWrapIndex++;
            }
            else if(dataManager.instance.saveObj.nowLevel + 1 == dataManager.instance.levelState.param[i].level)
            {
                // The wrap for the level right after the saved one has just been loaded with real
                // counts; setting the flag here marks every later wrap as unknown.
                hasNullContents = true;
            }
            continue;
        }

        nowCountTxt.text = dataManager.instance.saveObj.nowLevel.ToString();

        //最大レベルでなかったらイベントを登録
        if (dataManager.instance.saveObj.nowLevel < LevelIcons.Length)
        {
            // Listeners are only added below the cap, so at the cap the panel no longer reacts to
            // progress or level-up events.
            gameManager.instance.levelUpEvent.AddListener(levelUpEvent);
            gameManager.instance.levelStateEvent.AddListener(levelStateEvent);
        }

        scrollRectContentsOriginalPos = scrollRect.content.transform.localPosition;
        // For example, content 3000 wide with 10 wraps gives 300 per wrap.
        oneWrapSize = scrollRect.content.sizeDelta.x / LevelIcons.Length;
    }

    public override void remove()
    {
        // While an animation runs the panel is not removed; it is instead added back to
        // androidBackBtnClient after two seconds.
        if(isAnime)
        {
            StartCoroutine(deleyAddMeClient());
            return;
        }

        base.remove();
    }

    IEnumerator deleyAddMeClient()
    {
        yield return new WaitForSeconds(2f);

        androidBackBtnClient.add(this);
    }

    public void myOnEnable()
    {
        // Only the current wrap and its neighbours are shown at first, e.g. index 0 shows 0 to 2,
        // index 4 shows 3 to 5, and with 10 wraps index 9 shows 7 to 9; iconsOpen then reveals
        // every wrap one per frame.
        int open = lastWrapIndex - 1;
        int close = lastWrapIndex + 1;
        if (lastWrapIndex == 0)
        {
            open = 0;
            close++;
        }
        else if (lastWrapIndex >= LevelIcons.Length - 1)
        {
            open -= 1;
            close = LevelIcons.Length - 1;
        }

        for (int i = open; i <= close; i++)
        {
            LevelIcons[i].inner.SetActive(true);
        }

        //前回開いたのは何番目からだっけ？
        int contents = 0;
        bool isComplete = false;
        if (lastWrapIndex < LevelIcons.Length)
        {
            // Refreshes the remaining counts of the current wrap's slots, from startLevelAry up to
            // the next complete row; this also replaces the "?" that Awake left in a wrap that has
            // since become current.
            for (int i = startLevelAry; i < dataManager.instance.levelState.param.Count; i++)
            {
                if (isComplete)
                    break;

                levelDataGoal thisGoal = dataManager.instance.levelState.param[i].goal;
                //最終行なら終了
                if (thisGoal == levelDataGoal.complete)
                {
                    isComplete = true;
                    continue;
                }
                //ラストじゃないなら
                else
                {
                    updateTxtCount(LevelIcons[lastWrapIndex].contetns[contents], dataManager.instance.levelState.param[i], i);
                    contents++;
                }
            }
        }

        // Scrolling happens before the staggered reveal, and onActivePanel then registers the
        // back-button handler.
        scrollToPos(lastWrapIndex);

        StartCoroutine(iconsOpen());

        onActivePanel();
    }

    public void myOnDisable()
    {
        // Stops a pending auto-close and resets the animation lock and scrolling, so the next open
        // starts unlocked; all wraps are hidden so myOnEnable can reveal them again.
        if(closeWaitCorutine != null)
        {
            StopCoroutine(closeWaitCorutine);
        }
        isAnime = false;
        scrollRect.horizontal = true;
        for (int i = 0; i < LevelIcons.Length; i++)
        {
            LevelIcons[i].inner.SetActive(false);
        }
    }

    IEnumerator iconsOpen()
    {
        for (int i = 0; i < LevelIcons.Length; i++)
        {
            LevelIcons[i].inner.SetActive(true);
            yield return null;
        }
    }

    public void scrollToPos(int index)
    {
        //初期座標に戻しておく
        scrollRect.content.transform.localPosition = scrollRectContentsOriginalPos;

        // Middle indexes shift the content left by whole wraps less 18 units, e.g. width 300 and
        // index 3 move it 882 left; index 0 keeps the start position.
        if (index > 0 && index < LevelIcons.Length - 1)
        {
            RectTransform temp = scrollRect.content;
            temp.transform.localPosition = temp.localPosition - new Vector3((oneWrapSize * index) - 18f, 0, 0);
        }
        //終わりの方　左端に移動してしまうので右端を固定値に
        else if (index >= LevelIcons.Length - 1)
        {
            scrollRect.horizontalNormalizedPosition = 1;
        }
    }

    /// <summary>
    /// タップしたときの更新
    /// </summary>
    /// <param name="script"></param>
    /// <param name="content"></param>
    /// <param name="index"></param>
    void updateTxtCount(levelUpMenuPanelIcon script, status_level.Param content, int index)
    {
        //表示中はスルー
        if (script.completeObj.activeInHierarchy)
        {
            return;
        }

        // Progress comes from the saved counter for the goal type, so slots with the same goal
        // type share one counter; a missing key counts as 0.
        string txt = string.Empty;

        //目標数
        int goalCount = dataManager.instance.levelState.param[index].count;
        //現在の値
        int nowCount = dataManager.instance.saveObj.levelGoalCount.ContainsKey((int)content.goal) ? dataManager.instance.saveObj.levelGoalCount[(int)content.goal] : 0;

        //クリアしていたら0コ件
        //または、プレイヤーレベルが既に到達している場合も0件
        if (nowCount >= goalCount || dataManager.instance.levelState.param[index].level <= dataManager.instance.saveObj.nowLevel)
        {
            // A met goal or an already reached level shows 0, and the slot switches straight to
            // its cleared look unless clearState's animation is running.
            txt = 0.ToString();
            //アニメーション中はスルー。この直下のアニメーションを優先する
            if (!isAnime)
            {
                script.showSateClearSmallGoal();
            }
        }
        else
        {
            // Otherwise the remaining amount is shown, e.g. goal 5 with 2 done shows 3.
            txt = (content.count - nowCount).ToString();
        }

        script.howCountTxt.text = txt;
    }

    /// <summary>
    /// 達成時のアニメーションと更新
    /// </summary>
    /// <param name="script"></param>
    /// <param name="content"></param>
    public void clearState(levelUpMenuPanelIcon script, status_level.Param content,int index)
    {
        //クリア中は連続して遷移先タップ不可
        isAnime = true;

        // The isAnime flag set above blocks close and remove until the clear animation's finish
        // handler runs.
        script.howCountTxt.text = 0.ToString();

        scrollToPos(lastWrapIndex);

        script.showClearSmallGoal();
        // The handler clears all finish listeners first, so each clearState call reacts to one
        // finish only.
        script.finishEvent.AddListener(() =>
        {
            script.finishEvent.RemoveAllListeners();

            isAnime = false;

            scrollRect.horizontal = true;

            //位置が変わってたら閉じない
            float beforeScroll = scrollRect.horizontalNormalizedPosition;

            // After two seconds the panel closes only if the player did not scroll and the level
            // panel was not the page open when the event came; in either of those cases only
            // currentPanel is reset.
            closeWaitCorutine = StartCoroutine(fieldSean.instance.delay(2f, () =>
            {
                //動いていたら閉じない
                if (beforeScroll != scrollRect.horizontalNormalizedPosition || currentPanel == panelName.level)
                {
                    currentPanel = panelName.empty;
                    return;
                }

                // This is read before close, because close calls showLevelUpPopUp, which resets
                // showLevelUpStory to -1.
                bool hasLevelUpStory = dataManager.instance.saveObj.showLevelUpStory != -1;
                close();

                //演出中でないかつ、テストフィールドでない場合は戻す
                if (currentPanel != panelName.empty && hasLevelUpStory)
                {
                    // The page that levelStateEvent replaced is reopened only when a level-up
                    // story was pending.
                    animateMenuPanels.show(currentPanel);
                }
                currentPanel = panelName.empty;
            }));
        });
    }

    public void contentsDefaultLoad(levelUpMenuPanelIcon script ,status_level.Param content,bool isNotComplete = true)
    {
        //小達成条件
        setSmallGoalTxt(script, content, isNotComplete);

        // The reward label for slot i uses release[i] and release_count[i]; types with no text
        // here hide the label.
        for (int i = 0; i < script.clearTxt.Length; i++)
        {
            string text = string.Empty;
            switch (content.release[i])
            {
                case levelDataGoal.item:
                    text = nekoLangs.NEW_ITEM.load();
                    break;
                case levelDataGoal.table:
                    text = nekoLangs.NEW_TABLE.load();
                    break;
                case levelDataGoal.food:
                    text = nekoLangs.NEW_FOOD.load();
                    break;
                case levelDataGoal.interior:
                    text = nekoLangs.NEW_INTERIOR.load();
                    break;
                case levelDataGoal.room:
                    text = nekoLangs.NEW_ROOM.load();
                    break;
                case levelDataGoal.money:
                    sb.Length = 0;
                    // For example, 12000 becomes 12,000 (group separator from the current
                    // culture), followed by the coin word.
                    sb.Append(string.Format("{0:#,0}", content.release_count[i]));
                    sb.Append(nekoLangs.COIN.load());
                    text = sb.ToString();
                    sb.Length = 0;
                    break;
            }
            //テキストとして無かったら
            if (text == string.Empty)
            {
                script.clearTxt[i].gameObject.SetActive(false);
            }
            else
            {
                script.clearTxt[i].text = text;
            }
        }

        // Unknown wraps show "?" until levelUpEvent and myOnEnable fill in real values.
        if (isNotComplete)
        {
            script.howCountTxt.text = content.count.ToString();
        }
        else
        {
            script.howCountTxt.text = "?";
        }
    }

    void setSmallGoalTxt(levelUpMenuPanelIcon script, status_level.Param content, bool isNotComplete = true)
    {
        // The text is the count or "?" followed by the goal phrase; a goal type not listed leaves
        // sprite and labels unchanged and shows only the count.
        if (isNotComplete)
        {
            sb.Append(content.count);
        }
        else
        {
            sb.Append("?");
        }

        switch (content.goal)
        {
            case levelDataGoal.chara:
                script.ItemSprite.sprite = fieldSean.instance.defaultCharaIdle[0];
                script.whoTxt.text = nekoLangs.CAT.load();
                sb.Append(nekoLangs.GET_CAT.load());
                break;
            case levelDataGoal.food:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[0];
                script.whoTxt.text = nekoLangs.FOOD.load();
                sb.Append(nekoLangs.GET_FOOD.load());
                break;
            case levelDataGoal.reaChara:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[1];
                script.whoTxt.text = nekoLangs.REA_CAT.load();
                sb.Append(nekoLangs.GET_CAT.load());
                break;
            case levelDataGoal.item:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[2];
                script.whoTxt.text = nekoLangs.ITEM.load();
                sb.Append(nekoLangs.GET_ITEM.load());
                break;
            case levelDataGoal.table:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[3];
                script.whoTxt.text = nekoLangs.TABLE.load();
                sb.Append(nekoLangs.GET_TABLE.load());
                break;
            case levelDataGoal.story:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[4];
                script.whoTxt.text = nekoLangs.STORY.load();
                sb.Append(nekoLangs.GET_STORY.load());
                break;
            // Story and sub-story share sprite 4 and the GET_STORY phrase, and differ only in the
            // label.
            case levelDataGoal.subStory:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[4];
                script.whoTxt.text = nekoLangs.SUB_STORY.load();
                sb.Append(nekoLangs.GET_STORY.load());
                break;
            case levelDataGoal.field:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[5];
                script.whoTxt.text = nekoLangs.ALL_CAT.load();
                sb.Append(nekoLangs.GET_ALL_CAT.load());
                break;
            case levelDataGoal.room:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[6];
                script.whoTxt.text = nekoLangs.NEW_ROOM.load();
                sb.Append(nekoLangs.GET_NEW_ROOM.load());
                break;
            case levelDataGoal.flyer:
                script.ItemSprite.sprite = fieldSean.instance.levelPanelSprite[7];
                script.whoTxt.text = nekoLangs.FLAYER.load();
                sb.Append(nekoLangs.GET_FLAYER.load());
                break;
        }

        script.howTxt.text = sb.ToString();
        sb.Length = 0;
    }

    /// <summary>
    /// 報酬文言
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    string getCompleteTxt(levelDataGoal content, int value)
    {
        // Unlike the reward switch in contentsDefaultLoad, this one also covers field, story and
        // subStory; any other type returns string.Empty, which Awake turns into a null label.
        string text = string.Empty;
        switch (content)
        {
            case levelDataGoal.item:
                text = nekoLangs.NEW_ITEM.load();
                break;
            case levelDataGoal.table:
                text = nekoLangs.NEW_TABLE.load();
                break;
            case levelDataGoal.food:
                text = nekoLangs.NEW_FOOD.load();
                break;
            case levelDataGoal.interior:
                text = nekoLangs.NEW_INTERIOR.load();
                break;
            case levelDataGoal.field:
                text = nekoLangs.LAST_ITEM.load();
                break;
            case levelDataGoal.room:
                text = nekoLangs.NEW_ROOM.load();
                break;
            case levelDataGoal.story:
                text = nekoLangs.NEW_STORY.load();
                break;
            case levelDataGoal.subStory:
                text = nekoLangs.NEW_SUB_STORY.load();
                break;
            case levelDataGoal.money:
                sb.Length = 0;
                sb.Append(string.Format("{0:#,0}", value));
                sb.Append(nekoLangs.COIN.load());
                text = sb.ToString();
                sb.Length = 0;
                break;
        }

        return text;
    }
    /// <summary>
    /// 進行状況演出クラス
    /// </summary>
    /// <param name="type"></param>
    /// <param name="index"></param>
    public void levelStateEvent(levelDataGoal type, int index)
    {
        //違うならスルー
        if (dataManager.instance.levelState.param[index].goal != type)
        {
            return;
        }

        // The event acts only when the row at index has the given type; it then locks the panel,
        // remembers the open page and brings the level panel up with scrolling off.
        isAnime = true;
        currentPanel = animateMenuPanels.nowOpenPage;
        animateMenuPanels.show(panelName.level);

        //レベルアップ演出中はスクロール不可
        scrollRect.horizontal = false;

        int contents = 0;
        // The slot is found by walking from startLevelAry and counting slots until the first row
        // of this type; reaching a complete row first means no slot in the current wrap matches,
        // so nothing is animated.
        for (int i = startLevelAry; i < dataManager.instance.levelState.param.Count; i++)
        {
            if (dataManager.instance.levelState.param[i].goal == levelDataGoal.complete)
            {
                return;
            }
            else
            {
                if (dataManager.instance.levelState.param[i].goal == type)
                {
                    clearState(LevelIcons[lastWrapIndex].contetns[contents], dataManager.instance.levelState.param[i],i);
                    break;
                }
                contents++;
            }
        }
    }

    public void showLevelUpPopUp()
    {
        // -1 means no story is pending; the value is consumed so the popup appears once.
        if (dataManager.instance.saveObj.showLevelUpStory == -1)
        {
            return;
        }

        levelUpPopUp.init(dataManager.instance.saveObj.showLevelUpStory);

        //表示を戻しておく
        dataManager.instance.saveObj.showLevelUpStory = -1;
    }

    void levelUpEvent(levelUpState type, int completeIndex)
    {
        nowCountTxt.text = dataManager.instance.saveObj.nowLevel.ToString();

        //レベル更新あるいは
        if (type == levelUpState.levelUp || type == levelUpState.complete)
        {
            // completeIndex, the row of the complete entry just reached, is stored for the popup
            // shown on close.
            dataManager.instance.saveObj.showLevelUpStory = completeIndex;
            lastWrapIndex++;

            if (lastWrapIndex < LevelIcons.Length)
            {
                // The next wrap starts one row after it; its goal texts are rebuilt with real
                // counts, replacing the "?" from Awake, and the count labels are refreshed on the
                // next myOnEnable.
                startLevelAry = completeIndex + 1;
                int tar = 0;
                for (int i = startLevelAry; i < dataManager.instance.levelState.param.Count; i++)
                {
                    if (dataManager.instance.levelState.param[i].goal == levelDataGoal.complete)
                    {
                        return;
                    }
                    else
                    {
                        setSmallGoalTxt(LevelIcons[lastWrapIndex].contetns[tar], dataManager.instance.levelState.param[i], true);
                        tar++;
                        continue;
                    }
                }

            }
        }
    }

    public override void close()
    {
        // Ignored during animations; otherwise a pending level-up popup is shown before the base
        // close unregisters the back-button handler.
        if(isAnime)
        {
            return;
        }

        showLevelUpPopUp();
        base.close();
    }
}

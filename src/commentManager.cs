/*
 * Feeds a chat-style message stream through nikonikoText, taking lines from language-dependent
 * comment and comment_maltiple sheets by entry id or at random, each with a txtColor colour and an
 * optional sprite. Lines come from game events (newEvent, showEvent), from app opens, and from
 * timers that loopStart sets up: hourly time lines, two repeating coroutines and greetings for
 * eight clock windows. Sheet lookups cache the last sheet and its index, and _showComment caches
 * the rows matching the last requested id. Text containing a loopCommentName entry is swapped for
 * a random line from that sheet. The on/off state persists in PlayerPrefs.
 */
using UnityEngine;
using Valsara.lang;
using System.Collections;
using System.Collections.Generic;

public class commentManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key holding the on/off state as 1 or 0.
    /// </summary>
    static readonly string commnetPrfx = "commentManager_comentState";

    [SerializeField]
    comment comment;
    [SerializeField]
    comment_maltiple comment_maltiple;
    [SerializeField]
    Sprite[] sprites;
    [SerializeField]
    Color[] txtColor;
    /// <summary>
    /// Display target: every shown line ends in its setAndShow, and setActive toggles it.
    /// </summary>
    [SerializeField]
    public nikonikoText nikonikoText;

    /// <summary>
    /// Cache for getIdx_Comment_maltiple: the last sheet asked for and its position in
    /// comment_maltiple.sheets.
    /// </summary>
    commentSheetName_maltiple currentCommentName_maltiple;
    int currentCommentNameIdx_maltiple;
    /// <summary>
    /// Cache shared by getIdx_Comment and get_txtContents: the last enum sheet and its position in
    /// comment.sheets.
    /// </summary>
    commentSheetName currentCommentName;
    int currentCommentNameIdx;

    /// <summary>
    /// Sheet names that setAndShowTxt looks for inside a line's text; index 1 is also shown
    /// directly on level-ups, purchases and completions.
    /// </summary>
    readonly string[] loopCommentName = new string[] {"kawaiiOsumousan", "omedetou"};
    /// <summary>
    /// Placeholder in hanyou entries 5 and 6 that openApp replaces with the open count; the text
    /// needs it once so the split yields two parts.
    /// </summary>
    readonly string houmonPrfx = "---";

    /// <summary>
    /// Seconds between repeats of the two loopMsgs coroutines started in loopSetUp.
    /// </summary>
    readonly float defaultMsgLoopTime = 55f;
    readonly float importantMsgLoopTime = 33f;

    /// <summary>
    /// Cache for getIdx_Comment_string: the last raw sheet name and its index.
    /// </summary>
    string currentCommentName_string = string.Empty;
    int currentCommentName_stringIdx;
    /// <summary>
    /// _showComment state: the sheet and id of the last id-based request, and the row indices in
    /// that sheet whose id matched.
    /// </summary>
    int _showCommentSheetIdx;
    int _showCommentIdxCurrent;
    List<int> _showCommentIdx = new List<int>();
    public static commentManager instance { get; private set; }
    //時報やメッセージが流れないようにする。
    public bool onComment { get; private set; }
    /// <summary>
    /// Awake hands each loader a callback that replaces the matching sheet field with its load()
    /// result.
    /// </summary>
    Valsara.lang.langResoucesLoader<comment> commentLoader = new Valsara.lang.langResoucesLoader<comment>("comment");
    Valsara.lang.langResoucesLoader<comment_maltiple> commentMaltipleLoader = new Valsara.lang.langResoucesLoader<comment_maltiple>("commentMaltiple");

    /// <summary>
    /// A duplicate destroys itself and returns before registering anything, so only the first
    /// instance subscribes to language changes and gameManager.newEvent; gameManager.instance must
    /// already be set here.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        

        commentLoader.OnChangeLanguage(() => {
            comment = commentLoader.load();
        });
        commentMaltipleLoader.OnChangeLanguage(() => {
            comment_maltiple = commentMaltipleLoader.load();
        });

        gameManager.instance.newEvent.AddListener(newIconEvent);
    }

    // Start is called before the first frame update
    void Start()
    {
        // openApp runs before the loops, and the loops and greetings start here only while the
        // tutorial flag is off.
        openApp();
        if(!(dataManager.instance.saveObj.hasTutorial))
        {
            loopStart();
        }
        
        // With no saved value messages default to on; setActive then pushes the state to
        // nikonikoText and writes it back.
        if(PlayerPrefs.HasKey(commnetPrfx))
        {
            onComment = PlayerPrefs.GetInt(commnetPrfx) == 1;
        }else{
            onComment = true;
        }
        setActive(onComment);
    }

    /// <summary>
    /// Ids of the last story and sub-story whose new-icon event came with isShow false, or -1 until
    /// one does; the importantMsgLoopTime loop reads them.
    /// </summary>
    int lastSeeStory = -1;
    int lastSeeSubStory = -1;

    void newIconEvent(contentsType type, int id, bool isShow)
    {
        if(type == contentsType.story && !isShow)
        {
            lastSeeStory = id;
        }else if(type == contentsType.subStory && !isShow)
        {
            lastSeeSubStory = id;
        }
    }

    /// <summary>
    /// Treats a return from the background as an app open; openApp skips it when closeToOpenSeconds
    /// is below 10.
    /// </summary>
    void OnApplicationPause (bool pauseStatus) {
        if(!pauseStatus)
        {
            openApp();
        }
    }
    //管理者から告知を表示
    void managementMsg()
    {
        
    }

    //会話のON　OFF
    public void setActive(bool isShow)
    {
        // Saved so Start restores it on the next launch.
        onComment = isShow;
        nikonikoText.setActive(isShow);
        PlayerPrefs.SetInt(commnetPrfx, isShow ? 1 : 0);
    }

    //起動正面
    public void loopStart()
    {
        loopSetUp();
        aisatsuSetUp();
    }


    //常時タイマーをセット
    void loopSetUp()
    {
        // Each hourly callback puts the time string it receives in front of hanyou entry 7.
        timeManager.instance.hourly((string time)=>{
            var a = get_txtContents(commentSheetName.hanyou, 7);
            a.txt = string.Format("{0} {1}",time, a.txt);
            show_txtContents(a);
        });

        // Every 55 seconds one random defaultTolk row, since idx -1 means any row.
        StartCoroutine(loopMsgs(defaultMsgLoopTime, ()=>{
            showComment(commentSheetName.defaultTolk, -1, 1);
        }));

        // Every 33 seconds; if no story event has set lastSeeStory, it becomes the key just before
        // the first true entry in hasStory's enumeration order, e.g. {0:false, 1:false, 2:true}
        // gives 1, and a leading true entry or an empty dictionary leaves -1.
        StartCoroutine(loopMsgs(importantMsgLoopTime, ()=>{
            if(lastSeeStory == -1)
            {
                foreach(var storys in dataManager.instance.saveObj.hasStory)
                {
                    if(storys.Value)
                    {
                        break;
                    }
                    lastSeeStory = storys.Key;
                }
            }

            // Shows one row for that id from the story sheet; an id with no rows shows nothing.
            if(lastSeeStory >= 0)
            {
                showComment(commentSheetName.story, lastSeeStory);
            }

            // Same search over hasSubStory for the sub-story sheet.
            if(lastSeeSubStory == -1)
            {
                foreach(var storys in dataManager.instance.saveObj.hasSubStory)
                {
                    if(storys.Value)
                    {
                        break;
                    }
                    lastSeeSubStory = storys.Key;
                }
            }
            if(lastSeeSubStory >= 0)
            {
                showComment(commentSheetName.subStory, lastSeeSubStory);
            }
        }));
    }
    //ゲーム中に新イベントが発生したとき
    public void newEvent(contentsType type, int idx = -1)
    {
        // An index of -1 shows nothing.
        if(idx == -1)
        {
            return;
        }

        string name = string.Empty;
        switch (type)
        {
            case contentsType.chara:
                // Character index 0 gets no line; others show every text of the osumousan entry
                // with that id.
                if(idx > 0) {
                    showComment_maltiple(commentSheetName_maltiple.osumousan, idx);
                }
                break;
            case contentsType.item:
            case contentsType.item2:
            case contentsType.food:
            case contentsType.story:
            case contentsType.subStory:
            case contentsType.interior:
                // The name comes from the parameter table for the type; story numbers are shown
                // 1-based, so idx 0 reads as 1 between the two language strings.
                if(type == contentsType.item)
                {
                    name = dataManager.instance.itemState.param[idx].name;
                }else if(type == contentsType.item2){
                    name = dataManager.instance.itemStateFor2.param[idx].name;

                    //ごはんの正体をうまく誘導するコメントの擬態
                    if (idx == 1)
                    {
                        // Hint texts go straight to setAndShowTxt through fieldSean.instance.delay
                        // with 12f, bypassing the sheets.
                        StartCoroutine(fieldSean.instance.delay(12f, ()=>{
                            setAndShowTxt(nekoLangs.COMENT_HINT_GOHAN1.load());
                        }));
                    }else if(idx == 2)
                    {
                        StartCoroutine(fieldSean.instance.delay(12f, ()=>{
                            setAndShowTxt(nekoLangs.COMENT_HINT_GOHAN2.load());
                        }));
                    }
                }else if(type == contentsType.interior)
                {
                    name = dataManager.instance.interiorState.param[idx].name;
                }else if(type == contentsType.food)
                {
                    name = dataManager.instance.foodState.param[idx].name;
                }else if(type == contentsType.story)
                {
                    name = string.Format("{0}{1}{2}", nekoLangs.COMENT_UNLOCK_STORY.load(), (idx + 1),nekoLangs.COMENT_UNLOCK_STORY_END.load());
                }else if(type == contentsType.subStory)
                {
                    name = string.Format("{0}{1}{2}", nekoLangs.COMENT_UNLOCK_SUB_STORY.load(), (idx + 1),nekoLangs.COMENT_UNLOCK_STORY_END.load());
                }
                // Two lines follow, both prefixed with the name: hanyou entry 0, then entry 2 for
                // items or entry 14 for stories.
                var txt = get_txtContents(commentSheetName.hanyou, 0);
                txt.txt = string.Format("{0} {1}",name, txt.txt);
                show_txtContents(txt);

                if(type != contentsType.story && type != contentsType.subStory)
                {
                    txt = get_txtContents(commentSheetName.hanyou, 2);
                }else{
                    txt = get_txtContents(commentSheetName.hanyou, 14);
                }
                txt.txt = string.Format("{0} {1}",name, txt.txt);
                show_txtContents(txt);
                break;
            case contentsType.level:
                // Only level index 0 produces lines, hanyou entries 15 and 16.
                if(idx == 0)
                {
                    showComment(commentSheetName.hanyou, 15, 1);
                    showComment(commentSheetName.hanyou, 16, 1);
                }

                break;
        }
    }

    //ゲームイベントによって台詞を表示
    public void showEvent(commentEvent type, contentsType contentType = contentsType.empty, int itemId = 0)
    {
        switch (type)
        {
            // Types without a table leave the name empty, so the entry 8 line starts with a space;
            // outside the tutorial two random celebration lines follow.
            case commentEvent.buyItem:
            string name = string.Empty;
            if(contentType == contentsType.item)
            {
                name = dataManager.instance.itemState.param[itemId].name;
            }else if(contentType == contentsType.item2){
                name = dataManager.instance.itemStateFor2.param[itemId].name;
            }else if(contentType == contentsType.food) {
                name = dataManager.instance.foodState.param[itemId].name;
            }else if(contentType == contentsType.interior) {
                name = dataManager.instance.interiorState.param[itemId].name;
            }
            var txt = get_txtContents(commentSheetName.hanyou, 8);
            txt.txt = string.Format("{0} {1}",name, txt.txt);
            show_txtContents(txt);
            if(!dataManager.instance.saveObj.hasTutorial)
            {
                showComment_string(loopCommentName[1], -1, 2);
            }
                break;
            case commentEvent.setItem:
                // Silent during the tutorial; otherwise every text of the items entry with id
                // itemId is shown.
                if(dataManager.instance.saveObj.hasTutorial)
                {
                    return;
                }
                showComment_maltiple(commentSheetName_maltiple.items, itemId);
                break;
            case commentEvent.removeItem:
                showComment(commentSheetName.hanyou, 1, 1);
                break;
            case commentEvent.levelUp:
                showComment(commentSheetName.hanyou, 9, 1);
                showComment_string(loopCommentName[1], -1, 2);
                break;
            case commentEvent.flyerStart:
                showComment(commentSheetName.hanyou, 3, 1);
                break;
            case commentEvent.flyerEnd:
                showComment(commentSheetName.hanyou, 4, 1);
                break;
            case commentEvent.thanksShare:
                showComment(commentSheetName.hanyou, 13, 1);
                break;
            case commentEvent.thanksHyouka:
                showComment(commentSheetName.hanyou, 12, 1);
                break;
        }
    }

    //挨拶のタイマーをセット
    void aisatsuSetUp()
    {
        // Registers one greeting per clock window, aisatsu entries 0 to 7; each window starts one
        // minute after the previous one ends, e.g. 9:00 then 9:01.
        System.DateTime start = default;
        System.DateTime end = default;

        start = timeManager.instance.createDate(5, 30, 0);
        end = timeManager.instance.createDate(9, 0, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 0, 1);
        });

        start = timeManager.instance.createDate(9, 1, 0);
        end = timeManager.instance.createDate(11, 30, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 1, 1);
        });

        start = timeManager.instance.createDate(11, 31, 0);
        end = timeManager.instance.createDate(15, 0, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 2, 1);
        });

        start = timeManager.instance.createDate(15, 1, 0);
        end = timeManager.instance.createDate(17, 30, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 3, 1);
        });

        start = timeManager.instance.createDate(17, 31, 0);
        end = timeManager.instance.createDate(19, 0, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 4, 1);
        });

        start = timeManager.instance.createDate(19, 1, 0);
        end = timeManager.instance.createDate(23, 59, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 5, 1);
        });

        // The span from midnight to 5:29 is split into 0:00–2:00 and 2:01–5:29.
        start = timeManager.instance.createDate(0, 0, 0);
        end = timeManager.instance.createDate(2, 0, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 6, 1);
        });

        start = timeManager.instance.createDate(2, 1, 0);
        end = timeManager.instance.createDate(5, 29, 0);
        timeManager.instance.setTimer(start, end, () => {
            showComment(commentSheetName.aisatsu, 7, 1);
        });
    }

    /// <summary>
    /// Returns early if no instance has been assigned; otherwise hanyou entry 17 and three random
    /// celebration lines.
    /// </summary>
    public void completeAllStage()
    {
        if(instance == null)
        {
            return;
        }

        showComment(commentSheetName.hanyou, 17, 1);
        showComment_string(loopCommentName[1], -1, 3);
    }

    /// <summary>
    /// Same pattern with hanyou entry 18 and five celebration lines.
    /// </summary>
    public void completeAllCHARA()
    {
        if(instance == null)
        {
            return;
        }

        showComment(commentSheetName.hanyou, 18, 1);
        showComment_string(loopCommentName[1], -1, 5);
    }

    //アプリを開いたり閉じたり
    void openApp()
    {
        //finishからのopenじゃない場合。最小化対策
        if(gameManager.instance.closeToOpenSeconds < 10) {
            return;
        }
        // The count rises before the tutorial check, so tutorial opens are counted too.
        dataManager.instance.saveObj.openCloseApp += 1;

        if(dataManager.instance.saveObj.hasTutorial)
        {
            return;
        }

        //正買い促進
        if(dataManager.instance.saveObj.openCloseApp % 100 == 0)
        {
            // Every 100th open (100, 200, …) uses hanyou entry 6 plus two celebration lines, other
            // opens entry 5; the count replaces the placeholder, e.g. "A---B" becomes "A37B" on
            // the 37th open.
            var txt = get_txtContents(commentSheetName.hanyou, 6);
            var split = txt.txt.Split(new string[]{houmonPrfx}, System.StringSplitOptions.None);
            txt.txt = split[0] + dataManager.instance.saveObj.openCloseApp.ToString() + split[1];
            show_txtContents(txt);
            showComment_string(loopCommentName[1],-1, 2);
        }else if(!dataManager.instance.saveObj.hasTutorial){
            var txt = get_txtContents(commentSheetName.hanyou, 5);
            var split = txt.txt.Split(new string[]{houmonPrfx}, System.StringSplitOptions.None);
            txt.txt = split[0] + dataManager.instance.saveObj.openCloseApp.ToString() + split[1];
            show_txtContents(txt);
        }

        //ここからは管理者からの告知
        managementMsg();
    }

    /// <summary>
    /// Matches the enum's name against sheet names, reusing the cached index when the same sheet is
    /// asked again; a miss logs an error and returns -1, which is cached as well.
    /// </summary>
    public int getIdx_Comment_maltiple(commentSheetName_maltiple sheet)
    {
        var idx = -1;
        if(currentCommentName_maltiple == sheet)
        {
            idx = currentCommentNameIdx_maltiple;
        }else{
            var path = sheet.ToString();    
            for(var i = 0; i < comment_maltiple.sheets.Count; i++)
            {
                if(comment_maltiple.sheets[i].name == path)
                {
                    idx = i;
                    break;
                }
            }
            if(idx == -1)
            {
                Debug.LogError("commentSheetName内に存在しない値を指定しているよ。");
            }
        }

        currentCommentName_maltiple = sheet;
        currentCommentNameIdx_maltiple = idx;
        return idx;
    }

    /// <summary>
    /// Finds the first entry whose id equals idx and shows its texts in order, stopping at the
    /// first empty one; an absent id shows nothing.
    /// </summary>
    public void showComment_maltiple(commentSheetName_maltiple sheet, int idx)
    {
        var idx_pram = getIdx_Comment_maltiple(sheet);
        for(var i = 0; i < comment_maltiple.sheets[idx_pram].list.Count; i++)
        {
            if(comment_maltiple.sheets[idx_pram].list[i].id == idx)
            {
                for(var contentIdx = 0; contentIdx < comment_maltiple.sheets[idx_pram].list[i].comment.Length; contentIdx++) {
                    if(string.IsNullOrEmpty(comment_maltiple.sheets[idx_pram].list[i].comment[contentIdx]))
                    {
                        return;
                    }
                    _showComment_maltiple(idx_pram, i, contentIdx);
                }
                return;
            }
        }
    }


    /// <summary>
    /// Shows one text of a multi-text entry with its per-text colour and sprite index, where a
    /// sprite index of -1 or below means no sprite; nothing is shown during the tutorial.
    /// </summary>
    public void _showComment_maltiple(int sheetIdx, int listIdx, int contentIdx)
    {
        if(dataManager.instance.saveObj.hasTutorial)
        {
            return;
        }

        var txt = comment_maltiple.sheets[sheetIdx].list[listIdx].comment[contentIdx];

        if(string.IsNullOrEmpty(txt))
        {
            return;
        }

        var color = comment_maltiple.sheets[sheetIdx].list[listIdx].commentChara[contentIdx];
        var sprite = comment_maltiple.sheets[sheetIdx].list[listIdx].commentImg[contentIdx] <= -1 ? null : sprites[comment_maltiple.sheets[sheetIdx].list[listIdx].commentImg[contentIdx]];

        setAndShowTxt(txt, color, sprite);
    }


    /// <summary>
    /// Same lookup for comment.sheets, sharing its cache with get_txtContents.
    /// </summary>
    public int getIdx_Comment(commentSheetName sheet)
    {
        var idx = -1;
        if(currentCommentName == sheet)
        {
            idx = currentCommentNameIdx;
        }else{
            var path = sheet.ToString();    
            for(var i = 0; i < comment.sheets.Count; i++)
            {
                if(comment.sheets[i].name == path)
                {
                    idx = i;
                    break;
                }
            }
            if(idx == -1)
            {
                Debug.LogError("commentSheetName内に存在しない値を指定しているよ。");
            }
        }

        currentCommentName = sheet;
        currentCommentNameIdx = idx;

        return idx;
    }


    /// <summary>
    /// length repeats the pick, so with idx -1 each repeat draws a fresh random row and with an id
    /// each repeat draws among that id's rows; repeats can show the same row.
    /// </summary>
    public void showComment(commentSheetName sheet, int idx = -1, int length = 1)
    {
        var idx_pram = getIdx_Comment(sheet);
        for(var ix = 0; ix < length; ix++)
        {
            _showComment(idx_pram, idx);
        }
    }

    /// <summary>
    /// Same lookup keyed by raw sheet name, used for the loopCommentName sheets, with its own
    /// cache.
    /// </summary>
    public int getIdx_Comment_string(string sheetName)
    {
        var idx = -1;
        if(currentCommentName_string == sheetName)
        {
            idx = currentCommentName_stringIdx;
        }else{
            for(var i = 0; i < comment.sheets.Count; i++)
            {
                if(comment.sheets[i].name == sheetName)
                {
                    idx = i;
                    break;
                }
            }
            if(idx == -1)
            {
                Debug.LogError("commentSheetName内に存在しない値を指定しているよ。");
            }
        }

        currentCommentName_string = sheetName;
        currentCommentName_stringIdx = idx;
        return idx;
    }

    void showComment_string(string sheetName, int idx = -1, int length = 1)
    {
        var idx_pram = getIdx_Comment_string(sheetName);
        for(var ix = 0; ix < length; ix++)
        {
            _showComment(idx_pram, idx);
        }
    }

    /// <summary>
    /// With idx -1 any row is picked, Random.Range's int upper bound being exclusive; otherwise idx
    /// is an entry id whose matching rows are gathered once per new sheet and id pair and reused
    /// for repeats.
    /// </summary>
    public void _showComment(int sheetIdx, int idx = -1)
    {
        if(idx == -1)
        {
            var randomIdx = Random.Range(0, comment.sheets[sheetIdx].list.Count);
            idx = randomIdx;
        }
        else
        {
            if(!((_showCommentSheetIdx == sheetIdx) && (_showCommentIdxCurrent == idx)))
            {
                _showCommentSheetIdx = sheetIdx;
                _showCommentIdxCurrent = idx;
                _showCommentIdx.Clear();

                var empty = true;

                // The scan stops at the first non-match after a match, keeping only the first run
                // of rows with that id: ids [3,5,5,7,5] with idx 5 keep rows 1 and 2.
                for(var i = 0; i < comment.sheets[sheetIdx].list.Count; i++)
                {
                    if(comment.sheets[sheetIdx].list[i].id == idx)
                    {
                        _showCommentIdx.Add(i);
                        empty = false;
                    }else if(!empty && _showCommentIdx.Count > 0)
                    {
                        break;
                    }
                 }
            }

            // With no matching rows nothing is shown.
            var randomIdx = Random.Range(0, _showCommentIdx.Count);
            if(_showCommentIdx.Count > 0)
            {
                idx = _showCommentIdx[randomIdx];
            }else{
                return;
            }
            
        }



        var txt = comment.sheets[sheetIdx].list[idx].comment;
        if(string.IsNullOrEmpty(txt))
        {
            return;
        }

        var color = comment.sheets[sheetIdx].list[idx].commentChara;
        var sprite = comment.sheets[sheetIdx].list[idx].commentImg <= -1 ? null : sprites[comment.sheets[sheetIdx].list[idx].commentImg];

        setAndShowTxt(txt, color, sprite);
    }

    /// <summary>
    /// Returns text, colour index and sprite without showing them, so callers can edit the text
    /// first; it repeats the getIdx_Comment lookup inline and updates the same cache, and an id
    /// maps to its first matching row, not a random one.
    /// </summary>
    public txtContents get_txtContents(commentSheetName sheet, int idx = -1)
    {
        var sheetIdx = -1;
        if(currentCommentName == sheet)
        {
            sheetIdx = currentCommentNameIdx;
        }else{
            var path = sheet.ToString();    
            for(var i = 0; i < comment.sheets.Count; i++)
            {
                if(comment.sheets[i].name == path)
                {
                    sheetIdx = i;
                    break;
                }
            }
            if(sheetIdx == -1)
            {
                Debug.LogError("commentSheetName内に存在しない値を指定しているよ。");
            }
        }
        currentCommentName = sheet;
        currentCommentNameIdx = sheetIdx;

        if(idx == -1)
        {
            var randomIdx = Random.Range(0, comment.sheets[sheetIdx].list.Count);
            idx = randomIdx;
        }else{
            for(var ix = 0; ix < comment.sheets[sheetIdx].list.Count; ix++)
            {
                if(comment.sheets[sheetIdx].list[ix].id == idx)
                {
                    idx = ix;
                    break;
                }
            }
        }

        
        return new txtContents(){
            txt = comment.sheets[sheetIdx].list[idx].comment,
            colorIndex = comment.sheets[sheetIdx].list[idx].commentChara,
            sprite = comment.sheets[sheetIdx].list[idx].commentImg <= -1 ? null : sprites[comment.sheets[sheetIdx].list[idx].commentImg],
            };
    }

    //設定したオブジェクトを表示する
    public void show_txtContents(txtContents content)
    {
        // Empty text is dropped here and again in setAndShowTxt.
        if(string.IsNullOrEmpty(content.txt))
        {
            return;
        }

        setAndShowTxt(content.txt, content.colorIndex, content.sprite);
    }

    /// <summary>
    /// Maps colorIndex to txtColor; if the text contains a loopCommentName entry, checked in array
    /// order, a random line from that sheet is shown instead, else the text goes to nikonikoText.
    /// </summary>
    public void setAndShowTxt(string txt, int colorIndex = 0, Sprite sprite = null)
    {
        if(string.IsNullOrEmpty(txt))
        {
            return;
        }

        Color color = txtColor[colorIndex];

        for(var i = 0; i < loopCommentName.Length; i++) {
            if(txt.IndexOf(loopCommentName[i]) != -1)
            {
                showComment_string(loopCommentName[i], -1);
                return;
            }
        }

        nikonikoText.setAndShow(txt, sprite, color);
    }
    /// <summary>
    /// One line as get_txtContents returns it and show_txtContents takes it; being a struct, each
    /// caller edits its own copy.
    /// </summary>
    public struct txtContents {
        public string txt;
        public int colorIndex;
        public Sprite sprite;
    }
    /// <summary>
    /// Calls callBack after every wait of time seconds, reusing one WaitForSeconds; it ends only
    /// when this object's coroutines stop.
    /// </summary>
    IEnumerator loopMsgs(float time, System.Action callBack)
    {
        WaitForSeconds wait = new WaitForSeconds(time);

        while(true)
        {
            yield return wait;

            callBack();
        }
    }
}

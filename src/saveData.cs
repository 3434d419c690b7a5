// The player's game save (dataManager.saveObj), packed by saveMsgPack; a new save starts from these values.
using System;
using System.Collections.Generic;

[Serializable]
public class saveData
{
    // coins and flyers
    public int money;
    public int buyFlyerCount;
    public bool showFlyerBtn;
    public int presentTime;
    public int openCloseApp;
    public int roomAddFlyerTime;

    // tutorial and story
    public bool hasTutorial = true;
    public bool finishFirstStory;
    public int noGohan;
    public bool setCushionAfterHasChara;
    public Dictionary<int, bool> hasStory = new Dictionary<int, bool>();
    public Dictionary<int, bool> hasSubStory = new Dictionary<int, bool>();
    public bool showSecondStory;
    public bool showSecondStoryBtn;

    // share and review rewards
    public bool shareSpecialBtn;
    public bool shareSpecial;
    public bool endSocialShare;
    public bool hyoukaSpecialBtn;
    public bool hyoukaSpecial;
    public bool endReview;
    public Dictionary<int, bool> endShareChara = new Dictionary<int, bool>();
    public List<int> mangaIndex = new List<int>();

    // level progress (keys are (int)levelDataGoal)
    public int nowLevel;
    public int showLevelUpStory = -1;
    public Dictionary<int, int> levelAryIndex = new Dictionary<int, int>();
    public Dictionary<int, int> levelGoalCount = new Dictionary<int, int>();

    // store contents: owned (value = still "new") and their situation
    public Dictionary<int, bool> hasItem = new Dictionary<int, bool>();
    public Dictionary<int, itemSituation> itemSituation = new Dictionary<int, itemSituation>();
    public Dictionary<int, bool> hasItemFor2 = new Dictionary<int, bool>();
    public Dictionary<int, itemSituation> itemSituationFor2 = new Dictionary<int, itemSituation>();
    public Dictionary<int, bool> hasFood = new Dictionary<int, bool>();
    public Dictionary<int, itemSituation> foodSituation = new Dictionary<int, itemSituation>();
    public Dictionary<int, bool> hasInterior = new Dictionary<int, bool>();
    public Dictionary<int, itemSituation> interiorSituation = new Dictionary<int, itemSituation>();
    public bool hasCompleteItems;
    public bool buyShowAllChara;
    public List<string> tsd = new List<string>();

    // the field: position -> item / interior placed there
    public Dictionary<int, int> hasItemPos = new Dictionary<int, int>();
    public Dictionary<int, int> hasInteriorPos = new Dictionary<int, int>();
    public int tableCount;
    public string roomSpriteName = string.Empty;
    public int beforeHasFoodCount;
    public int moveAndZoom;
    public bool isOjisanUnlock;

    // charas: owned (value = still "new"), on the field (chara ID -> count)
    public Dictionary<int, bool> hasChara = new Dictionary<int, bool>();
    public Dictionary<int, int> hasCharaField = new Dictionary<int, int>();
    public List<int> setPositionCanDoCharaID = new List<int>();
    public int totalCharaCount;
}

using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class LevelTests
{
    // A cafe past story 0 whose save stands at `level` (made input); the start rebuilds that level's goals from status_level.
    internal static void StartAtLevel(int level, bool tutorial = false, Action<saveData> more = null)
    {
        Play.NewGameWith(s =>
        {
            s.finishFirstStory = true;
            s.hasTutorial = tutorial;
            s.nowLevel = level;
            s.levelGoalCount.Clear();
            s.levelAryIndex.Clear();
            more?.Invoke(s);
        });
    }

    // made input: the count a goal has reached so far
    internal static void Goal(levelDataGoal goal, int count) => Play.Save.levelGoalCount[(int)goal] = count;

    internal static void UnlockFood1(saveData s)
    {
        s.money = 150;
        s.hasFood[1] = true;
        s.foodSituation[1] = itemSituation.SALE;
    }

    internal static void BuyFood1()
    {
        Play.Do("tap storeBtn");
        Play.Do("tap foodIcon1");
        Play.Do("tap createFoodPopUp/buyBtn");
    }

    [Fact]
    public void OneGoalReachedShowsInTheLevelPanelGivesItsRewardAndTheFlyerButton()
    {
        StartAtLevel(2, more: UnlockFood1);
        Assert.False(W.N("flyerBtn").activeSelf);
        BuyFood1(); // level 3: one thing bought of 1, plates eaten 0 of 8

        Assert.Equal(100, Play.Money); // 150 paid, the goal's 100 coins given
        Assert.Equal(2, Play.Save.nowLevel);
        Assert.True(W.N("levelPanel").activeInHierarchy);
        Assert.Equal("0", Text("goal2_0/count"));
        Assert.Equal("8", Text("goal2_1/count"));

        // the goal animation's end event lets the panel close 2 s later; no level-up popup
        Play.Wait(4f);
        Assert.False(W.N("levelPanel").activeInHierarchy);
        Assert.False(W.N("levelUpPopUp").activeSelf);

        // the first goal brings the flyer button and its comment
        Assert.True(W.N("flyerBtn").activeSelf);
        var line = Resources.Load<comment>("languageData/comment/English").sheets.First(s => s.name == "hanyou").list.First(l => l.id == 15).comment;
        RunUntil(() => Play.Ticker().Contains(line), 10f);
    }

    [Fact]
    public void ALevelUpUnlocksItsRewardsShowsThePopupWithItsStoryAndEndsTheTutorial()
    {
        // the fish was bought when level 1 put it on sale
        StartAtLevel(1, tutorial: true, more: s => { s.money = 400; s.foodSituation[1] = itemSituation.DISABLE; });
        Goal(levelDataGoal.chara, 19);
        Call(); // the 20th cat: level 2's only goal, status_level row 3

        Assert.Equal(2, Play.Save.nowLevel);
        Assert.Equal(500, Play.Money);
        Assert.False(Play.Save.hasTutorial);
        Assert.True(Play.Save.hasStory.ContainsKey(1));

        Play.Wait(4f);
        Assert.True(W.N("levelUpPopUp").activeSelf);
        Assert.Equal("Level 02 clear!", Text("clearGoalTxt"));
        Play.Do("tap levelUpPopUp/storyBtn");
        Play.Wait(1f);
        Assert.True(W.N("storyBord").activeSelf);
        Assert.Equal("Chapter 2: Friends come over", Text("titleTxt"));

        Play.Do("back");
        Play.Do("tap storeBtn");
        Assert.True(W.N("itemIcon1").activeInHierarchy); // the new toy is for sale
        // the new room is a purchase that level 3's goal counts
        Play.Do("tap item2Icon4");
        Play.Do("tap createItemPopUpFor2/buyBtn");
        Assert.Equal(100, Play.Money); // 500 paid, the goal's 100 coins given
        Assert.Equal("0", Text("goal2_0/count"));
    }

    [Fact]
    public void AToyBoughtCountsTowardTheThingsBoughtGoal()
    {
        StartAtLevel(2, more: s => { s.money = 460; s.hasItem[1] = true; s.itemSituation[1] = itemSituation.SALE; });
        Play.Do("tap storeBtn");
        Play.Do("tap itemIcon1");
        Play.Do("tap createItemPopUp/buyBtn"); // the ball: level 3's one thing bought
        Assert.Equal(1, Play.Save.levelGoalCount[(int)levelDataGoal.item]);
        Assert.Equal(460 - 200 + 100, Play.Money);
    }

    [Fact]
    public void ALevelCompletedFromTheStoreBringsTheStoreBackWithItsNewGoods()
    {
        StartAtLevel(2, more: UnlockFood1);
        Goal(levelDataGoal.food, 8);
        BuyFood1();
        Assert.Equal(3, Play.Save.nowLevel);

        Play.Wait(4f);
        Assert.True(W.N("levelUpPopUp").activeSelf);
        Assert.True(W.N("storeInner").activeInHierarchy);
        Assert.True(W.N("item2Icon1").activeInHierarchy); // the second table
        Assert.True(W.N("item2Icon4").activeInHierarchy); // the new room
    }

    [Fact]
    public void TheShareLockedStoryIsLeftOffTheLevelUpPopUp()
    {
        StartAtLevel(1, more: s => s.hasStory[1] = false);
        Goal(levelDataGoal.chara, 19);
        Call();
        Play.Wait(4f);
        Assert.True(W.N("levelUpPopUp").activeSelf);
        Assert.True(W.N("goalObj0").activeSelf); // the toy
        Assert.False(W.N("goalObj1").activeSelf);
        Assert.False(W.N("levelUpPopUp/storyBtn").activeSelf);
    }

    [Fact]
    public void TheLastLevelShowsTheCompletionMessageFiveSecondsOn()
    {
        StartAtLevel(5);
        Goal(levelDataGoal.food, 19);
        Play.Do("tap table0_food");
        RunUntil(() => Play.Save.nowLevel == 6, 60f);
        int price = dataManager.instance.foodState.param[fieldSean.instance.SetFoodManager.FoodID].money;
        Assert.Equal(2 * price + 200 + 1000, Play.Money);

        Play.Wait(4.5f);
        Assert.Equal(nekoLangs.LEVEL_LEVEL_ALL_CLEAR.load(), Text("clearGoalTxt"));
        Assert.False(yesNobox.instance.isUse);
        Play.Wait(1f);
        Assert.True(yesNobox.instance.isUse);
        Assert.Equal(nekoLangs.COMPLETE_MSG.load(), Text("yesNoTxt"));

        // started again at the top level, the level panel opens on the last page
        Play.Restart();
        Play.Do("tap levelPanelBtn");
        Assert.Equal("6", Text("nowLevelTxt"));
    }
}

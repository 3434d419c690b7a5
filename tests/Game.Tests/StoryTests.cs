using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins.Sharing;
using Xunit;
using static Play;

public class StoryTests
{
    static bool HasNewBadge(string icon) => W.N(icon).transform.Cast<Transform>().Any(c => c.CompareTag("new"));

    // of two siblings, the later one is drawn over the other
    static bool OnTop(string a, string b) => W.N(a).transform.GetSiblingIndex() > W.N(b).transform.GetSiblingIndex();

    [Fact]
    public void Story0ReadsPageByPageToTheEndAndCountsTheStoryGoal()
    {
        // a cafe at level 3 done (level 4 has a story goal), story 0 not yet read as in a new game
        Play.NewGameWith(s => { s.nowLevel = 3; s.levelGoalCount.Clear(); s.levelAryIndex.Clear(); s.hasStory[0] = true; });

        Assert.True(Shown("storyBord"));
        Assert.Equal("Chapter 1: The empty cafe", Text("titleTxt"));
        Assert.False(Play.Save.hasStory[0]);           // marked read as it opens
        Assert.True(gameManager.instance.isStopTime);
        Assert.False(Shown("storyCloseBtn"));          // a new story closes only at its end (or by the skip button)

        Play.Do("tap nextBtn");
        Assert.Equal("A little cafe stood at the edge of the forest.", Text("naration"));
        Play.Do("tap nextBtn");
        Play.Do("tap nextBtn");
        Assert.False(Shown("nextBtn"));
        Assert.True(Shown("storyCloseBtn"));
        Assert.True(Shown("storyShareBtn"));

        Play.Do("tap storyCloseBtn");
        Assert.False(Shown("storyBord"));
        Assert.False(gameManager.instance.isStopTime);
        Assert.True(Play.Save.finishFirstStory);

        // the new story counts when the gallery is closed
        Play.Do("tap storyPanelBtn");
        Assert.False(HasNewBadge("storyIcon0"));
        Assert.True(OnTop("mainStoryWrap", "subStoryWrap"));
        Play.Do("tap storyTabBtn");
        Assert.True(OnTop("subStoryWrap", "mainStoryWrap"));
        Play.Do("tap storyBackBtn");
        Assert.Equal(1, Play.Save.levelGoalCount[(int)levelDataGoal.story]);
    }

    [Fact]
    public void AStoryReadCountsTheStoryGoalAtOneGalleryCloseOnly()
    {
        // story 1 read at level 3, which has no story goal
        LevelTests.StartAtLevel(2, more: s => { LevelTests.UnlockFood1(s); s.hasStory[1] = true; });
        Play.ReadInGallery(1);
        LevelTests.Goal(levelDataGoal.food, 8);
        LevelTests.BuyFood1();
        Assert.Equal(3, Play.Save.nowLevel);
        Play.Wait(4f);
        Play.Do("back");
        Play.Do("back");

        // at level 4 a bare open and close of the gallery leaves the story goal as it is
        Play.Do("tap storyPanelBtn");
        Play.Wait(1);
        Play.Do("tap storyBackBtn");
        Assert.Equal(0, Play.Save.levelGoalCount[(int)levelDataGoal.story]);

        // the new story 2, read and closed in the gallery, counts
        Play.ReadInGallery(2);
        Assert.Equal(1, Play.Save.levelGoalCount[(int)levelDataGoal.story]);
    }

    [Fact]
    public void BuyingTheBoxUnlocksSubStory1AndThePopupOpensIt()
    {
        Play.NewGameWith(s => { s.finishFirstStory = true; s.money = 1000; s.hasItem[3] = true; s.itemSituation[3] = itemSituation.SALE; });

        Play.Do("tap storeBtn");
        Play.Do("tap itemIcon3");
        Play.Do("tap createItemPopUp/buyBtn");
        Assert.True(Shown("showSubStoryPopUp"));
        Assert.True(Play.Save.hasSubStory[1]);
        Assert.True(W.N("subStoryIcon1").GetComponent<Button>().interactable);

        Play.Do("tap showSubStoryPopUp/shareBtn");
        Play.Wait(1);
        Assert.False(Shown("showSubStoryPopUp"));
        Assert.True(Shown("storyBord"));
        Assert.Equal("Side story 2: The box", Text("titleTxt"));
        Assert.False(Play.Save.hasSubStory[1]);        // read: no "new" badge left
        Assert.False(HasNewBadge("subStoryIcon1"));
    }

    [Fact]
    public void SharingACharaPaysOnceAndHidesTheButton()
    {
        Play.NewGame();
        Play.Do("tap afterReadBtn");
        Play.Do("tap charaPanelBtn");
        Assert.Equal("1", Text("getCharaCount"));
        Play.Do("tap charaIcon0");
        Assert.Equal("Tama", Text("createCharaPopUp/nameTxt"));
        Assert.True(Shown("createCharaPopUp/shareBtn"));

        ShareLog.Records.Clear();
        Play.Do("tap createCharaPopUp/shareBtn");
        Play.Wait(0.5f);
        int price = gameManager.instance.CharaSharePrice;
        Assert.Equal(price, Play.Money);
        Assert.True(Play.Save.endShareChara[0]);
        Assert.False(Shown("createCharaPopUp/shareBtn"));
        var shared = Assert.Single(ShareLog.Records);
        int manga = Play.Save.mangaIndex[0];
        Assert.EndsWith($"/chara/share_{manga}.png", shared.ImagePath);
        Assert.StartsWith(dataManager.instance.shareCharaTxt[manga], shared.Text);

        // opened again, the chara offers no second share
        Play.Do("tap yesBtn");
        Play.Do("tap popUp/closeBtn");
        Play.Do("tap charaIcon0");
        Assert.Contains("hidden", Play.Do("tap createCharaPopUp/shareBtn"));
        Assert.Equal(price, Play.Money);
    }
}

/*
 * Checks the share and review offers that pay coins, and the plain and screenshot shares, by
 * tapping through the popups and reading what the test hooks record: ShareLog.Records for shares
 * and EngineLoop.OpenedUrls for opened store pages. Offered builds a save that shows the event
 * button and clears both logs after the restart, so each test counts only its own records. A
 * review pays only when the game comes back from the store, which the tests drive with the pause
 * and resume commands.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins.Sharing;
using Xunit;
using static Play;

public class ShareTests
{
    // A game past the tutorial whose save offers the share or review event button (as after a cancelled offer); restarted so it shows.
    static void Offered(Action<saveData> flag)
    {
        // The flag is set before the restart so the field is built with the event button; the logs
        // are cleared after it so nothing from start-up counts.
        Play.NewGameWith(s => { s.hasTutorial = false; flag(s); });
        ShareLog.Records.Clear();
        EngineLoop.OpenedUrls.Clear();
    }

    [Fact]
    public void SharingForCoinsPaysFiveHundredOnce()
    {
        // the last level's level-up unlocks story 4: closing its popup offers the share
        LevelTests.StartAtLevel(5);
        LevelTests.Goal(levelDataGoal.food, 19);
        Play.Do("tap table0_food");
        RunUntil(() => Shown("levelUpPopUp/closeBtn"), 70f);
        // Cleared only once the popup is up, so the single record checked below comes from the
        // share tap.
        ShareLog.Records.Clear();
        int before = Play.Money;
        Play.Do("tap levelUpPopUp/closeBtn");
        Assert.True(Shown("sherePopUp"));
        // The event button stays hidden while the offer popup itself is open.
        Assert.False(Shown("shereEventBtn"));

        Play.Do("tap sherePopUp/shareBtn");
        Play.Wait(0.5f);
        Assert.Single(ShareLog.Records);
        Assert.Equal(before + 500, Play.Money);
        // After a restart no event button returns and the money is unchanged, so the 500 coins are
        // paid once.
        Assert.True(Play.Save.endSocialShare && Play.Save.shareSpecial);
        Assert.False(Shown("sherePopUp"));
        Assert.True(W.N("yesNoWrap").activeInHierarchy);

        Play.Restart();
        Assert.False(Shown("shereEventBtn"));
        Assert.Equal(before + 500, Play.Money);
    }

    [Fact]
    public void CancellingTheOfferShowsTheEventButtonAgain()
    {
        Offered(s => s.hyoukaSpecialBtn = true);
        Play.Do("tap shereEventBtn");
        Play.Do("tap sherePopUp/closeBtn");
        Assert.False(Shown("sherePopUp"));
        Assert.True(Shown("shereEventBtn"));
        // Cancelling keeps hyoukaSpecialBtn set and opens no page, so the offer can still be taken
        // later.
        Assert.True(Play.Save.hyoukaSpecialBtn);
        Assert.Empty(EngineLoop.OpenedUrls);
    }

    [Fact]
    public void ThePlainShareAtTheStoryEndSetsEndSocialShare()
    {
        Play.NewGame();
        ShareLog.Records.Clear();
        Play.ReadToEnd();
        Play.Do("tap storyShareBtn");
        Play.Wait(0.5f);
        Assert.Single(ShareLog.Records);
        Assert.True(Play.Save.endSocialShare);
        Assert.Contains("Thank you for sharing!", Play.Ticker());
    }

    [Fact]
    public void ReviewForCoinsPaysAfterTheStoreIsLeft()
    {
        Offered(s => s.hyoukaSpecialBtn = true);
        int before = Play.Money;
        Play.Do("tap shereEventBtn");
        Play.Do("tap sherePopUp/shareBtn");
        // Opening the store page pays nothing yet; the coins come on the resume that follows a
        // pause, and a second pause and resume adds none.
        Assert.Equal(new[] { gameManager.instance.storeUrl }, EngineLoop.OpenedUrls);
        Assert.Equal(before, Play.Money);

        Play.Do("pause");
        Play.Do("resume");
        Assert.Equal(before + 500, Play.Money);
        Assert.True(Play.Save.endReview && Play.Save.hyoukaSpecial);
        Assert.False(Shown("sherePopUp"));

        Play.Do("pause");
        Play.Do("resume");
        Assert.Equal(before + 500, Play.Money);
    }

    [Fact]
    public void ReviewOnAnIPhoneOpensTheAppStore()
    {
        Offered(s => s.hyoukaSpecialBtn = true);
        // With the platform setting at IPhonePlayer, exactly one page opens: the iOS store
        // address.
        Play.WithSetting("UNITY_PLATFORM", "IPhonePlayer", () =>
        {
            Play.Do("tap shereEventBtn");
            Play.Do("tap sherePopUp/shareBtn");
        });
        Assert.Equal(new[] { "https://example.com/store/ios" }, EngineLoop.OpenedUrls);
    }

    [Fact]
    public void ReviewOfflineGivesTheAlertAndNothing()
    {
        Offered(s => s.hyoukaSpecialBtn = true);
        int before = Play.Money;
        // With the internet setting at none, the tap gives the can't-connect alert with its button
        // and opens no page, and the resume pays nothing and leaves endReview false.
        Play.WithSetting("UNITY_INTERNET", "none", () =>
        {
            Play.Do("tap shereEventBtn");
            Play.Do("tap sherePopUp/shareBtn");
            Play.Do("pause");
            Play.Do("resume");
        });
        var alert = UnityEngine.Object.FindObjectsOfType<AndroidNativeMessageAdapter>().Single();
        Assert.Equal(nekoLangs.ERRO_CANT_CONNECT.load(), alert.GetComponent<Text>().text);
        Assert.NotNull(alert.transform.Find("AlertButton"));
        Assert.Empty(EngineLoop.OpenedUrls);
        Assert.Equal(before, Play.Money);
        Assert.False(Play.Save.endReview);
    }

    [Fact]
    public void TheScreenshotShareAttachesTheScreenAndThanks()
    {
        Offered(s => { });
        Play.Do("tap screenShotBtn");
        Play.Wait(0.5f);
        // The single share record carries the screenshot flag.
        Assert.True(ShareLog.Records.Single().ScreenShot);
        Assert.Contains("Thank you for sharing!", Play.Ticker());
    }
}

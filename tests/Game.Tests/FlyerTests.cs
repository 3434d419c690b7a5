/*
 * Tests the flyer, the present and the bunny visitor through the Play harness. Each test starts a
 * new save with Field, then taps, waits and restarts while checking the save's timers, money,
 * tagged objects and button states. Play.WithSetting applies "UNITY_ADS_SKIP" or
 * "UNITY_ADS_NO_FILL" only for the action it wraps, making the reward video skip or fail to load
 * there. "away" and RestartAfter pass time outside the game so the timers that count time away can
 * be checked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlyerTests
{
    // A new game past the tutorial with the flyer button shown, started again on that save (`opening` = saved app openings).
    static void Field(int opening = 1)
    {
        Play.NewGameWith(s => { s.hasTutorial = false; s.showFlyerBtn = true; s.openCloseApp = opening; });
    }

    /// <summary>
    /// Holds the two flyer timers these tests read: freeAddCharaTime for a running flyer and
    /// freeFlayerTime for the free button's cooldown.
    /// </summary>
    static systemData Sys => dataManager.instance.systemSaveObj;

    static int Customers => fieldSean.instance.nowCharaCount;

    /// <summary>
    /// Looks the object up by name on each call, so it reflects the button state at that moment.
    /// </summary>
    static bool Interactable(string name) => W.N(name).GetComponent<Button>().interactable;

    // Flyer button, free button, then "yes" on the confirmation the full-ish cafe asks; the video plays for 1 s.
    static void StartFreeFlyer()
    {
        Play.Do("tap flyerBtn");
        Play.Do("tap flyerFreeBtn");
        Assert.True(W.N("yesNoWrap").activeInHierarchy);
        Play.Do("tap yesBtn");
        Play.Wait(1.5f);
    }

    /// <summary>
    /// Found by its tag, so it gives null once the present has been removed.
    /// </summary>
    static GameObject Present => GameObject.FindWithTag("present");

    [Fact]
    public void FreeFlyerCallsCustomersWithoutTapsForItsTime()
    {
        Field();
        int before = Customers;
        StartFreeFlyer();
        Assert.True(Sys.freeAddCharaTime > 0);
        // While the flyer runs, the call button is disabled and shows a flyer sprite instead.
        Assert.False(Interactable("addCharaBtn"));
        Assert.StartsWith("flyer_free_btn", W.N("addCharaBtn").GetComponent<Image>().sprite.name);

        Assert.DoesNotContain("The flyer time is over.", Play.Ticker());
        // Runs the game until the ticker announces the flyer's end, with 15 as the limit passed to
        // RunUntil.
        Play.RunUntil(() => Play.Ticker().Contains("The flyer time is over."), 15f);
        // No taps were made, so every customer beyond the starting count came from the flyer.
        Assert.True(Customers >= before + 2, $"customers {before} -> {Customers}");
        Assert.True(Sys.freeAddCharaTime <= 0);
        Assert.True(Interactable("addCharaBtn"));
    }

    [Fact]
    public void FreeFlyerCooldownSurvivesARestartAndShowsOnThePanel()
    {
        Field();
        StartFreeFlyer();
        Play.Wait(5f);
        int left = Sys.freeFlayerTime;
        // Five seconds after the flyer started, the cooldown still lies between 10 and 20.
        Assert.InRange(left, 10, 20);

        Play.Restart();
        // The restart lowers the cooldown but does not reset it: it ends up strictly below the
        // value read before.
        Assert.InRange(Sys.freeFlayerTime, 1, left - 1);
        Play.Wait(8f); // the flyer's own time runs out first
        Assert.True(Interactable("flyerBtn"));
        Play.Do("tap flyerBtn");
        // The panel shows the remaining cooldown as minutes and seconds, here a single-digit count
        // of seconds.
        Assert.Matches("^00:0[1-9]$", W.N("flyerTimeTxt").GetComponent<Text>().text);
        Assert.False(Interactable("flyerFreeBtn"));

        Play.Wait(10f);
        // Ten more seconds end the cooldown, and the free button becomes usable again.
        Assert.True(Sys.freeFlayerTime <= 0);
        Assert.True(Interactable("flyerFreeBtn"));
    }

    [Fact]
    public void SkippedFreeVideoGivesNoFlyerAndLeavesThePanelUsable()
    {
        Field();
        // With the skip setting the video does not finish, so no flyer starts and the panel can
        // still be used or left.
        Play.WithSetting("UNITY_ADS_SKIP", "1", StartFreeFlyer);
        Assert.True(Sys.freeAddCharaTime <= 0);
        Assert.True(Interactable("flyerBackBtn"));
        Assert.True(Interactable("flyerFreeBtn"));
    }

    [Fact]
    public void PresentPaysAfterItsVideo()
    {
        Field();
        // Enough time away makes a present appear.
        Play.Do("away 3800");
        Assert.NotNull(Present);
        int money = Play.Money;

        Play.Do("tap present");
        Play.Do("tap yesBtn");
        Play.Wait(0.5f);
        Assert.Equal(money, Play.Money); // the video is still playing
        Play.Wait(1.5f);
        // About two seconds after the confirmation, the video has finished and the present's
        // reward is paid once.
        Assert.Equal(money + gameManager.instance.PresentGetMoney, Play.Money);
        Play.Wait(1.5f);
        // The present is removed a little after paying.
        Assert.Null(Present);
    }

    [Fact]
    public void PresentTimeCountsTheTimeAwayOnceAtAStart()
    {
        Field();
        Play.RestartAfter(2000);
        Assert.Null(Present);
        // The 2000 away are counted once into presentTime; the upper end of 2100 leaves room for
        // the time the game runs after the restart, and at this total no present shows yet.
        Assert.InRange(Play.Save.presentTime, 2000, 2100);
    }

    [Fact]
    public void PresentWhoseVideoIsSkippedStaysUnpaidAndCanBeTappedAgain()
    {
        Field();
        Play.Do("away 3800");
        int money = Play.Money;
        Play.WithSetting("UNITY_ADS_SKIP", "1", () =>
        {
            Play.Do("tap present");
            Play.Do("tap yesBtn");
        });
        // The skip applied only to the first tap and confirmation, so after it a new tap asks
        // again.
        Play.Wait(2f);
        Assert.Equal(money, Play.Money);
        Play.Do("tap present");
        Assert.True(W.N("yesNoWrap").activeInHierarchy);
    }

    [Fact]
    public void PresentRefusedIsRemovedUnpaid()
    {
        Field();
        Play.Do("away 3800");
        int money = Play.Money;

        Play.Do("tap present");
        Play.Do("tap noBtn");
        Play.Wait(2f);
        Assert.Null(Present);
        Assert.Equal(money, Play.Money);
        // Refusing clears the counted time, so the next present needs a full wait again.
        Assert.Equal(0, Play.Save.presentTime);
    }

    [Fact]
    public void PresentAndFreeFlyerWaitWhileNoVideoIsLoaded()
    {
        Field();
        Play.WithSetting("UNITY_ADS_NO_FILL", "1", () =>
        {
            Play.Do("away 3800");
            Play.Do("tap present");
            // Without a loaded video the tap opens no confirmation and the present's box is
            // hidden.
            Assert.False(W.N("yesNoWrap").activeInHierarchy);
            Assert.False(Present.transform.Find("presentBox").gameObject.activeSelf);
            Play.Do("tap flyerBtn");
            // The free button shows its loading state and cannot be pressed.
            Assert.True(W.N("freeBtnLoading").activeInHierarchy);
            Assert.False(Interactable("flyerFreeBtn"));
            Play.Do("tap flyerBackBtn");
        });
        Play.Wait(1f);
        Play.Do("tap present");
        // Outside the wrapped action a video can load, and one second later the same present asks
        // for confirmation.
        Assert.True(W.N("yesNoWrap").activeInHierarchy);
    }

    [Fact]
    public void BunnyComesOnTheSeventhOpeningAndPaysAndOpensItsUrlWhenTapped()
    {
        // Seven saved app openings make this a start on which the bunny comes.
        Field(7);
        Play.Wait(15f);
        Assert.Null(GameObject.FindWithTag("bunney")); // 20 s after the start
        Play.Wait(5f);
        var bunny = GameObject.FindWithTag("bunney");
        Assert.NotNull(bunny);
        Assert.Equal("bunney_sample_app", bunny.transform.Find("bunneyChara/bunneyIcon").GetComponent<SpriteRenderer>().sprite.name);
        int money = Play.Money;
        // the entry has only its Android link filled in
        var entry = ((bunneyInfo)W.Get(bunny.GetComponent<cm_charaController>(), "info")).cotents[0];
        string iosUrl = entry.url_iOS;
        // Blanking the iOS link leaves only the Android link, which the check on the opened URL
        // expects; the original value is put back after the taps.
        entry.url_iOS = "";

        Play.Do("tap bunneyChara");
        Play.Do("tap bunneyChara"); // its collider is off after the first tap
        // The second tap adds nothing, so the bunny pays exactly one present reward.
        Assert.Equal(money + gameManager.instance.PresentGetMoney, Play.Money);
        Play.Wait(2.5f);
        entry.url_iOS = iosUrl;
        Assert.Equal(new[] { "http://localhost:8080/apps/sample_app/android" }, EngineLoop.OpenedUrls);
        Assert.Null(GameObject.FindWithTag("bunney"));
    }

    [Fact]
    public void BunnyLeftAloneWalksOffTheScreenUnpaid()
    {
        Field(7);
        Play.Wait(20f);
        Assert.NotNull(GameObject.FindWithTag("bunney"));
        int money = Play.Money;

        // Left alone for another minute, the bunny walks off without paying or opening any URL.
        Play.Wait(60f);
        Assert.Null(GameObject.FindWithTag("bunney"));
        Assert.Equal(money, Play.Money);
        Assert.Empty(EngineLoop.OpenedUrls);
    }
}

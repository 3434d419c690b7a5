using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MiscTests
{
    [Fact]
    public void TheBackKeyClosesTheTopPopupThenOffersToQuit()
    {
        Play.NewGame();
        Play.Do("back");
        Assert.False(W.N("storyBord").activeSelf);
        // the popup of the last level, which unlocks story 4: closing it asks to share (sherePopUp)
        W.N("levelUpPopUp").GetComponent<levelUpPopUp>().init(dataManager.instance.levelState.param.Count - 1);
        Play.Wait(1);
        Play.Do("back");
        Assert.False(W.N("levelUpPopUp").activeSelf);
        Assert.True(W.N("sherePopUp").activeSelf);
        Play.Do("back");
        Assert.False(W.N("sherePopUp").activeSelf);
        Assert.False(yesNobox.instance.isUse);

        Play.Do("back");
        Assert.True(yesNobox.instance.isUse);
        Play.Save.money = 77;
        Play.Do("tap yesBtn");
        Play.Wait(0.1f);
        Assert.True(EngineLoop.QuitRequested);
        Assert.Equal(77, saveMsgPack.load<saveData>().money);
    }

    [Fact]
    public void AnHourAwayPaysTheMealsOnThePlates()
    {
        // the level goals held at their mark (made input), so no level-up pays too
        Play.NewGameWith(s => { foreach (var k in s.levelGoalCount.Keys.ToList()) s.levelGoalCount[k] = 999; });
        Play.Do("back");
        field_food food = null;
        int Serve()
        {
            Play.Do("tap table0_food");
            food = W.N("table0_food").GetComponent<field_food>();
            Play.RunUntil(() => food.hasFood, 5f);
            return food.getEatCount();
        }
        // a plate served when the game quits, started again an hour later
        int meals = Serve(), before = Play.Money;
        Assert.Equal(2, meals);
        Play.RestartAfter(3600);
        Play.Wait(0.5f);
        Assert.Equal(before + meals * food.Money, Play.Money);

        Serve();
        before = Play.Money;
        Play.Do("away 3600");
        Play.Wait(0.5f);
        Assert.InRange(gameManager.instance.closeToOpenSeconds, 3600, 3610);
        Assert.Equal(before + meals * food.Money, Play.Money);
        Assert.False(food.hasFood);
    }

    [Fact]
    public void ADragMovesTheCameraWithinItsArea()
    {
        Play.NewGame();
        Play.Do("back");
        var cam = Camera.main;
        var start = cam.transform.position;
        // a touch on an open panel leaves the field alone
        Play.Do("tap storeBtn");
        Play.Do("drag 500 500 300 300");
        Play.Do("pinch 4");
        Assert.Equal(start, cam.transform.position);
        Assert.Equal(9f, cam.orthographicSize, 1);
        Play.Do("tap storeBackBtn");
        Play.Do("drag 500 500 300 300");
        Assert.True(cam.transform.position.x > start.x && cam.transform.position.y > start.y);

        Play.Do("drag 500 500 -5000 -5000");
        Play.Do("pinch 4");
        Play.Wait(3);
        var ctl = Object.FindObjectOfType<field_cameraDandP>();
        var area = (float[])W.Get(ctl, "moveArea"); // top, right, bottom, left
        Assert.InRange(cam.transform.position.x, area[3], area[1]);
        Assert.InRange(cam.transform.position.y, area[2], area[0]);
        Assert.InRange(cam.orthographicSize, (float)W.Get(ctl, "minZoom"), (float)W.Get(ctl, "maxZoom"));
        Assert.True(cam.orthographicSize < 9f);
    }

    // one frame, closing a level-up popup when its close button shows (served plates reach level goals, and the popup stops the time)
    static void Frame()
    {
        if (W.N("levelUpPopUp/closeBtn").activeInHierarchy) Play.Do("tap levelUpPopUp/closeBtn");
        EngineLoop.Frame();
    }

    [Fact]
    public void TheOjisanRefillsPlatesWhilePaidFor()
    {
        // he comes with the level-up that clears level 2, his message about 5 s later
        LevelTests.StartAtLevel(1, more: s => s.money = 1000);
        Assert.False(W.N("ojisanBody").activeSelf);
        LevelTests.Goal(levelDataGoal.chara, 19);
        Play.Call();
        Play.Wait(4.5f);
        Assert.False(W.N("ojisanBody").activeSelf);
        Play.Wait(1f);
        Assert.True(W.N("ojisanBody").activeSelf);
        Assert.Contains("おじさん", yesNobox.instance.mainTxt.text);
        Play.Do("tap yesBtn");
        Play.Do("back");

        // started again he is still there, with no second message
        Play.Restart();
        Assert.True(W.N("ojisanBody").activeSelf);
        Play.Wait(6f);
        Assert.False(yesNobox.instance.isUse);

        Play.Do("tap field_ojisan");
        Assert.True(W.N("ojisanPopUpWrap").activeSelf);

        var popup = W.N("ojisanPopUp").GetComponent<ojisanPopUp>();
        int price = ((ojisanPopUp.btnStatus[])W.Get(popup, "btns"))[0].price * Play.Save.tableCount, money = Play.Money;
        Play.Do("tap ojisanBtn0");
        Assert.Equal(money - price, Play.Money);
        Assert.True(W.N("ojisanStatusWrap").activeSelf);

        // while paid for, each empty plate is filled again without a tap
        var food = W.N("table0_food").GetComponent<field_food>();
        int refills = 0;
        for (bool had = false; Time.time < 40f; had = food.hasFood)
        {
            Frame();
            if (food.hasFood && !had) refills++;
        }
        Assert.True(refills >= 2, "refills " + refills);

        // time away uses up the paid time: he reports the plates served and pays them, then stops
        int before = Play.Money;
        Play.Do("away 600");
        Assert.Contains("皿", yesNobox.instance.mainTxt.text);
        Assert.True(Play.Money > before);
        Play.Wait(2);
        Assert.Equal(0, dataManager.instance.systemSaveObj.autoSetFoodTime);
        Assert.False(W.N("ojisanStatusWrap").activeSelf);
        Play.Do("tap yesBtn");
        for (float end = Time.time + 60f; food.hasFood && Time.time < end;) Frame();
        for (float end = Time.time + 5f; Time.time < end;) Frame();
        Assert.False(food.hasFood);
    }

    [Fact]
    public void SwitchedOnPurchasesAreAnsweredUnpaid()
    {
        gameManager.USE_IAP = true;
        try
        {
            Play.NewGameWith(s => { s.showFlyerBtn = true; s.buyFlyerCount = 0; });
            Play.Do("back");
            Play.Do("tap buyCoinBtn");
            // the store's init reached the coin shop: each pack's coins are known
            Assert.All((int[])W.Get(W.N("buyCoinPanel").GetComponent<buyCoinPanel>(), "MyCoin"), coins => Assert.True(coins > 0));
            Play.Do("tap coinPackBtn0");
            Play.Wait(1);
            Assert.Equal(0, Play.Money);
            Assert.True(W.N("coinPackBtn0").GetComponent<Button>().interactable);

            // a store that cannot take the payment: the failure alert shows
            UnityPurchasing.PurchaseHandler = p => PurchaseFailureReason.PurchasingUnavailable;
            Play.Do("tap coinPackBtn0");
            Play.Wait(1);
            Assert.Equal(0, Play.Money);
            Assert.Contains(Object.FindObjectsOfType<AndroidNativeMessageAdapter>(), a => a.GetComponent<Text>().text.Length > 0);

            // a store that takes it: the receipt check still refuses the unproven receipt, so no flyer tickets
            UnityPurchasing.PurchaseHandler = p => null;
            Play.Do("back");
            Play.Do("tap flyerBtn");
            Play.Do("tap flyerBuyBtn");
            Play.Wait(1);
            Assert.Equal(0, Play.Save.buyFlyerCount);
            Assert.Equal(0, Play.Money);
        }
        finally
        {
            gameManager.USE_IAP = false;
            UnityPurchasing.PurchaseHandler = UnityPurchasing.DeclinePayment;
        }
    }

    [Fact]
    public void OnTheWindowsPlayerAPanelOpensAndCloses()
    {
        Play.NewGameWith(s => s.hasTutorial = false);
        Play.WithSetting("UNITY_PLATFORM", "WindowsPlayer", () =>
        {
            Play.Do("tap storeBtn"); // each panel change asks for an interstitial, with no callback
            Assert.True(W.N("storeInner").activeInHierarchy);
            Play.Do("tap storeBackBtn");
            Assert.False(W.N("storeInner").activeInHierarchy);
        });
    }

    [Fact]
    public void TheTestFlightOpeningLeadsToTheLoadingScene()
    {
        TestEnv.FreshSave();
        Player.Start("testFlight");
        Assert.True(W.N("opening").activeSelf);
        Assert.False(W.N("caution").activeSelf);
        Play.Do("tap opening");
        Play.Do("tap caution");
        Play.Wait(0.5f);
        Assert.Equal("loading", SceneManager.GetActiveScene().name);
        Play.Wait(6);
        Assert.Equal("fieldSean", SceneManager.GetActiveScene().name);
        Assert.True(Play.Save.endReview && Play.Save.endSocialShare);
        Assert.True(W.N("reviewBtn").activeInHierarchy);
    }

    [Fact]
    public void BuildLoggerWritesItsLinesToTheDaysCsv()
    {
        var dir = Path.Combine(Application.dataPath, "__VALSARA_LOG");
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        using (BuildLogger.New())
        {
            BuildLogger.AddLog("start");
            BuildLogger.AddChainLog("money", 10, "coins");
            BuildLogger.AddChainLog("plain");
        }
        var file = Directory.GetFiles(dir).Single();
        Assert.Equal("log__" + System.DateTime.Now.ToString("yy-MM-dd") + ".csv", Path.GetFileName(file));
        Assert.Equal(new[] { "start", "money 10 coins", "plain", "" }, File.ReadAllLines(file));
    }
}

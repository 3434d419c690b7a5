using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class MiscTests
{
    readonly ITestOutputHelper o;
    public MiscTests(ITestOutputHelper o) { this.o = o; }

    void Run(params string[] cmds)
    {
        foreach (var c in cmds) o.WriteLine("> " + c + "\n" + Play.Do(c));
    }
    void Ex() { foreach (var l in EngineLoop.Logs.Where(l => l.Contains("Exception"))) o.WriteLine(l); }

    [Fact]
    public void ExploreIap()
    {
        gameManager.USE_IAP = true;
        try
        {
            Play.NewGame();
            Play.Save.showFlyerBtn = true;
            Play.Restart();
            Run("back", "wait 1", "tap buyCoinBtn", "look", "tap coinPackBtn0", "look", "wait 1", "look");
            UnityEngine.Purchasing.UnityPurchasing.PurchaseHandler = p => UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable;
            Run("tap coinPackBtn0", "wait 1", "look", "back", "tap flyerBtn", "look");
            UnityEngine.Purchasing.UnityPurchasing.PurchaseHandler = p => null;
            Run("tap flyerBuyBtn", "wait 1", "look");
            o.WriteLine("tickets " + Play.Save.buyFlyerCount + " use " + gameManager.USE_IAP);
            Ex();
        }
        finally
        {
            gameManager.USE_IAP = false;
            UnityEngine.Purchasing.UnityPurchasing.PurchaseHandler = UnityEngine.Purchasing.UnityPurchasing.DeclinePayment;
        }
    }

    [Fact]
    public void ExploreShare()
    {
        Play.NewGame();
        Run("back", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn");
        var lpu = W.N("levelUpPopUp").GetComponent<levelUpPopUp>();
        lpu.setContents(new status_level.Param { level = 3, release = new[] { levelDataGoal.story, levelDataGoal.empty, levelDataGoal.empty }, release_count = new[] { 4, 0, 0 } });
        Run("wait 1", "look", "back", "look", "back", "look", "back", "look", "tap yesBtn", "wait 1");
        o.WriteLine("quit " + EngineLoop.QuitRequested);
        Ex();
    }

    [Fact]
    public void ExploreBack()
    {
        Play.NewGame();
        Run("back", "look", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap storeBtn", "tap itemIcon0", "look", "back", "look", "back", "look", "back", "look", "back", "look", "back", "look", "tap yesBtn", "wait 1");
        o.WriteLine("quit " + EngineLoop.QuitRequested);
        Ex();
    }

    [Fact]
    public void ExploreAwayCamera()
    {
        Play.NewGame();
        Run("back", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap table0_food", "wait 3", "look");
        o.WriteLine($"food {Play.Save.beforeHasFoodCount} field {string.Join(",", Play.Save.hasCharaField)}");
        Run("away 3600", "look", "wait 5", "look");
        Run("drag 500 500 300 300", "look", "drag 500 500 -3000 -3000", "look", "pinch 2", "look", "pinch 0.2", "look", "wait 3", "look");
        Ex();
    }

    [Fact]
    public void ExploreOjisan()
    {
        Play.NewGame();
        Play.Save.isOjisanUnlock = true; Play.Save.money = 1000;
        Play.Restart();
        Run("back", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap tutorialNextBtn", "tap field_ojisan", "look", "tap ojisanBtn0", "look", "wait 30", "look", "away 600", "look", "wait 5", "look");
        Ex();
    }

    [Fact]
    public void ExploreTestFlight()
    {
        TestEnv.FreshSave();
        Player.Start("testFlight");
        Run("look", "tap opening", "look", "tap caution", "wait 6", "look");
        Ex();
    }
}

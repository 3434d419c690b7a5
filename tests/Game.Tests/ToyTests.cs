using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToyTests
{
    // A game past the first story and the tutorial, with coins; the level goals are held at their mark so no
    // level-up popup stops the field while a test waits. `setUp` writes more save fields before the restart.
    static void Start(Action<saveData> setUp)
    {
        Play.NewGameWith(s =>
        {
            s.finishFirstStory = true;
            s.hasTutorial = false;
            s.money = 5000;
            foreach (var k in s.levelGoalCount.Keys.ToList()) s.levelGoalCount[k] = 999;
            setUp(s);
        });
    }

    static void PlaceToy(saveData s, int slot, int item)
    {
        s.hasItem[item] = false;
        s.itemSituation[item] = itemSituation.SET;
        s.hasItemPos[slot] = item;
    }

    // refills the plate whenever it is empty, until `done` or the time is up
    static bool Serve(Func<bool> done, float seconds = 120)
    {
        var food = W.N("table0_food").GetComponent<field_food>();
        for (float t = 0; t < seconds && !done(); t += 0.5f)
        {
            if (!food.hasFood) Play.Do("tap table0_food");
            Play.Wait(0.5f);
        }
        return done();
    }

    static int Toys(int slot) => W.N("itemPosition" + slot).GetComponentsInChildren<field_item>(true).Length;

    [Fact]
    public void ToyPlacedOnASlotIsSavedShownOnceAfterRestartAndRemovedAgain()
    {
        Start(s => { s.hasItem[0] = true; s.itemSituation[0] = itemSituation.SALE; });
        Play.Do("tap storeBtn");
        Play.Do("tap itemIcon0");
        Play.Do("tap createItemPopUp/buyBtn");
        Assert.Equal(5000 - dataManager.instance.itemState.param[0].price, Play.Money);
        Play.Do("tap createItemPopUp/buyBtn");
        Assert.True(W.N("itemPosition0_arrow").activeInHierarchy);
        Play.Do("tap itemPosition0");
        Assert.Equal(0, Play.Save.hasItemPos[0]);
        Assert.False(W.N("itemPosition0_arrow").activeInHierarchy);

        Play.Restart();
        Assert.Equal(1, Toys(0));
        Play.Do("pause");
        Play.Do("resume");
        Play.Wait(1);
        Assert.Equal(1, Toys(0));

        Play.Do("tap storeBtn");
        Play.Do("tap itemIcon0");
        Play.Do("tap createItemPopUp/buyBtn");
        Play.Wait(0.5f);
        Assert.Empty(Play.Save.hasItemPos);
        Assert.Equal(0, Toys(0));
        Assert.Equal(itemSituation.DISABLE, Play.Save.itemSituation[0]);
    }

    [Fact]
    public void CustomerPlaysWithTheToyPaysIntoItsBalloonAndATapCollectsIt()
    {
        Start(s => PlaceToy(s, 0, 0));
        var balloon = W.N("itemPosition0_balloon");
        Assert.True(Serve(() => balloon.activeSelf));
        int tip = dataManager.instance.itemState.param[0].money;
        Assert.Equal(tip, (int)W.Get(balloon.GetComponent<field_itemPosCoinBox>(), "totalPrice"));

        int counted = gameManager.instance.money;
        Play.Do("tap itemPosition0_balloon");
        Play.Wait(2);
        Assert.False(balloon.activeSelf);
        Assert.Equal(counted + tip, gameManager.instance.money);
    }

    [Fact]
    public void BoughtFurnitureGetsEveryThirdCustomerThroughTheGhostAndPays()
    {
        Start(s =>
        {
            PlaceToy(s, 0, 0);
            PlaceToy(s, 1, 1);
            s.hasInterior[0] = true;
            s.interiorSituation[0] = itemSituation.SALE;
        });
        Play.Do("tap storeBtn");
        Play.Do("tap interiorIcon0");
        Play.Do("tap createInteriorPopUp/buyBtn");
        Assert.Equal(0, Play.Save.hasInteriorPos[0]);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<field_interior>());

        // the third customer from the table is fetched while a toy still has room (its spot or its waiting spot)
        Assert.True(Serve(() => field_interior_ghost.cacheObj.Count > 0));
        var toys = new[] { 0, 1 }.Select(i => W.N("itemPosition" + i).GetComponent<field_itemPosition>());
        Assert.Contains(null, toys.SelectMany(p => new[] { p.chara, ((fieldPos)W.Get(p, "waitingScript")).chara }));

        var balloon = W.N("interiorBalloon");
        Assert.True(Serve(() => balloon.activeSelf, 30));
        int price = dataManager.instance.interiorState.param[0].money;
        Assert.Equal(price, (int)W.Get(balloon.GetComponent<field_itemPosCoinBox>(), "totalPrice"));
    }

    [Fact]
    public void AToyRemovedWhileACustomerPlaysLeavesNothingRunningAfterAStory()
    {
        Start(s => PlaceToy(s, 0, 0));
        var slot = W.N("itemPosition0").GetComponent<field_itemPosition>();
        Assert.True(Serve(() => slot.chara != null && !slot.chara.activeSelf));
        Play.Do("tap storeBtn");
        Play.Do("tap itemIcon0");
        Play.Do("tap createItemPopUp/buyBtn");
        Assert.Empty(Play.Save.hasItemPos);
        int logged = EngineLoop.Logs.Count;
        Play.ReadInGallery(0); // the field stops while it is open
        Play.Wait(6);
        Assert.DoesNotContain(EngineLoop.Logs.Skip(logged), l => l.StartsWith("[Exception]"));
    }

    // a story opened as the ghost takes the customer (before it sets off) leaves the ghost one move at its speed
    [Fact]
    public void TheGhostFliesAtItsSpeedAfterAStoryOpenedAsItCatchesTheCustomer()
    {
        Start(s => { s.hasInteriorPos[0] = 0; s.interiorSituation[0] = itemSituation.SET; });
        Assert.True(Serve(() => field_interior_ghost.cacheObj.Count > 0));
        var ghost = field_interior_ghost.cacheObj[0];
        Play.ReadInGallery(0); // the field stops while it is open
        Vector2 from = ghost.transform.position, end = (Vector2)W.Get(ghost, "endPos");
        Play.Wait(0.2f);
        float dx = from.x - ghost.transform.position.x, alone = fieldSean.instance.GostMoveSpeed * 0.2f * (from.x - end.x) / Vector2.Distance(from, end);
        Assert.InRange(dx, alone * 0.8f, alone * 1.2f);
    }

    // a customer hidden while it plays stays one customer: the pool never hands it out again as a new one
    [Fact]
    public void WithAToyPlacedALongSessionKeepsCallingAndServing()
    {
        Start(s => PlaceToy(s, 0, 0));
        var slot = W.N("itemPosition0").GetComponent<field_itemPosition>();
        int played = 0;
        Func<bool> session = () =>
        {
            if (slot.chara != null && !slot.chara.activeSelf) played++;
            if (!fieldSean.instance.isCharaMax()) Play.Call();
            return false;
        };
        Serve(session, 900);
        int money = Play.Money;
        Serve(session, 120);
        Assert.True(played > 0 && Play.Money > money);
        // every counted customer is still on the field (those who ate may still walk to the toy)
        Assert.True(fieldSean.instance.GetComponentsInChildren<chara>().Count(c => !c.startDestroy) >= fieldSean.instance.nowCharaCount);
    }
}

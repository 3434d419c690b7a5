/*
 * Store purchase tests that run the game through the Play helpers. Each test writes a save with
 * coins and goods on sale, opens the store, and taps an icon and then its popup's buy button. It
 * then checks the coins, the save's situation fields and the scene objects that W.N finds by name.
 * Most tests restart afterwards to show the purchase was saved.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
    // A new game whose save holds `money` and the unlocked goods; after a restart the store lists them, and it is opened.
    static void OpenStore(int money, Action<saveData> unlock)
    {
        // The unlock callback runs after money is set, so it can change any save field, including
        // money.
        Play.NewGameWith(s => { s.money = money; unlock(s); });
        // The story board closes first because the store button is tapped only after it.
        Play.Do("tap storyCloseBtn");
        Play.Do("tap storeBtn");
    }

    /// <summary>
    /// The `?.` yields null when the table's plate has no sprite, so a StartsWith check on an empty
    /// plate fails rather than throws.
    /// </summary>
    static string Plate(int table) => W.N("table" + table + "_food").GetComponent<SpriteRenderer>().sprite?.name;

    static bool StoreShown => W.N("storeInner").activeInHierarchy;

    [Fact]
    public void BuyingAnItemTakesItsPriceAndKeepsItBought()
    {
        // Item 0 is flagged as new and on sale, which is the state the tap on its icon then
        // clears.
        OpenStore(100, s => { s.hasItem[0] = true; s.itemSituation[0] = itemSituation.SALE; });
        Play.Do("tap itemIcon0");
        Assert.False(Play.Save.hasItem[0]); // the "new" flag is cleared

        Play.Do("tap createItemPopUp/buyBtn");
        // 100 coins minus 70 left means item 0 costs 30.
        Assert.Equal(70, Play.Money);
        Assert.Equal(itemSituation.BUY, Play.Save.itemSituation[0]);
        Assert.True(W.N("itemIcon0/item").transform.Find("complete").gameObject.activeSelf);

        Play.Restart();
        Assert.Equal(70, Play.Money);
        Assert.Equal(itemSituation.BUY, Play.Save.itemSituation[0]);
    }

    [Fact]
    public void BuyingAFoodServesItOnTheTablesAndClosesTheStore()
    {
        OpenStore(200, s => { s.hasFood[1] = true; s.foodSituation[1] = itemSituation.SALE; });
        Play.Do("tap foodIcon1");
        Assert.Equal("food_02_1", W.N("createFoodPopUp/sprite").GetComponent<UnityEngine.UI.Image>().sprite.name);

        Play.Do("tap createFoodPopUp/buyBtn");
        // 200 minus 50 left puts food 1 at 150 coins, and its situation becomes DISABLE rather
        // than BUY.
        Assert.Equal(50, Play.Money);
        Assert.Equal(itemSituation.DISABLE, Play.Save.foodSituation[1]);
        Assert.StartsWith("food_02", Plate(0));
        Assert.False(StoreShown); // the interstitial asked for on close does not stop it

        Play.Restart();
        Assert.Equal(50, Play.Money);
        Assert.StartsWith("food_02", Plate(0));
    }

    [Fact]
    public void OnlyTheNextTableCanBeBoughtAndItStandsOnTheField()
    {
        // level 3 ended from the store by buying the fish: its level-up puts the second and third tables on sale
        LevelTests.StartAtLevel(2, more: s => { LevelTests.UnlockFood1(s); s.money = 1050; });
        LevelTests.Goal(levelDataGoal.food, 8);
        LevelTests.BuyFood1();
        Play.Wait(4f);
        Play.Do("tap levelUpPopUp/closeBtn");
        Assert.True(StoreShown);
        Play.Do("tap item2Icon2"); // three tables while one stands
        Play.Do("tap createItemPopUpFor2/buyBtn");
        Assert.True(yesNobox.instance.isUse);
        Assert.Equal(nekoLangs.ITEM_POP2_CANT_BUY_THIS_TABLE.load(), W.N("yesNoTxt").GetComponent<UnityEngine.UI.Text>().text);
        // The refused purchase keeps the coins and the count of standing tables at 1.
        Assert.Equal(1000, Play.Money);
        Assert.Equal(1, Play.Save.tableCount);

        Play.Do("tap yesBtn");
        Play.Do("tap item2Icon1");
        Play.Do("tap createItemPopUpFor2/buyBtn");
        // Buying the table after the one that stands costs 300 (1000 to 700) and raises tableCount
        // to 2, so table1 appears and table2 stays hidden.
        Assert.Equal(700, Play.Money);
        Assert.Equal(2, Play.Save.tableCount);
        Assert.True(W.N("table1").activeInHierarchy);

        Play.Restart();
        Assert.Equal(700, Play.Money);
        Assert.True(W.N("table1").activeInHierarchy);
        Assert.False(W.N("table2").activeInHierarchy);
    }

    [Fact]
    public void ATableItemForFewerTablesThanStandKeepsThemAll()
    {
        // With three tables already standing, the item for two spends all 300 coins but leaves
        // tableCount at 3.
        OpenStore(300, s => { s.tableCount = 3; s.hasItemFor2[1] = true; s.itemSituationFor2[1] = itemSituation.SALE; });
        Play.Do("tap item2Icon1");
        Play.Do("tap createItemPopUpFor2/buyBtn");
        Assert.Equal(0, Play.Money);
        Assert.Equal(3, Play.Save.tableCount);
        Play.Restart();
        Assert.True(W.N("table2").activeInHierarchy);
    }

    [Fact]
    public void BuyingARoomChangesTheRoomAndBackground()
    {
        OpenStore(600, s => { s.hasItemFor2[4] = true; s.itemSituationFor2[4] = itemSituation.SALE; });
        // The colour is read before the purchase so the change, and its survival across the
        // restart, can be compared.
        var before = Camera.main.backgroundColor;
        Play.Do("tap item2Icon4");
        Play.Do("tap createItemPopUpFor2/buyBtn");
        Assert.Equal(100, Play.Money);
        Assert.Equal("room_02", W.N("room").GetComponent<SpriteRenderer>().sprite.name);
        var after = Camera.main.backgroundColor;
        Assert.NotEqual(before, after);

        Play.Restart();
        Assert.Equal(100, Play.Money);
        Assert.Equal("room_02", W.N("room").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(after, Camera.main.backgroundColor);
    }

    [Fact]
    public void BuyingAnInteriorPlacesItOnTheField()
    {
        // 700 minus 100 left means interior 0 costs 600, and the store closes once it is placed.
        OpenStore(700, s => { s.hasInterior[0] = true; s.interiorSituation[0] = itemSituation.SALE; });
        Play.Do("tap interiorIcon0");
        Play.Do("tap createInteriorPopUp/buyBtn");
        Assert.Equal(100, Play.Money);
        Assert.Equal(itemSituation.BUY, Play.Save.interiorSituation[0]);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<field_interior>());
        Assert.False(StoreShown);

        Play.Restart();
        Assert.Equal(100, Play.Money);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<field_interior>());
    }

    [Fact]
    public void TooFewCoinsShowTheDialogAndBuyNothing()
    {
        // 100 coins against the 150 that food 1 costs in the food test, so the purchase is
        // refused.
        OpenStore(100, s => { s.hasFood[1] = true; s.foodSituation[1] = itemSituation.SALE; });
        Play.Do("tap foodIcon1");
        Play.Do("tap createFoodPopUp/buyBtn");
        Assert.True(yesNobox.instance.isUse);
        Assert.Contains("100", W.N("yesNoTxt").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(100, Play.Money);
        Assert.Equal(itemSituation.SALE, Play.Save.foodSituation[1]);
        // The plate still holds the starting food, which shows nothing was served.
        Assert.StartsWith("food_01", Plate(0));
    }
}

/*
 * Tests of the cafe's customer flow, driven through the Play harness. Each test starts a fresh
 * save with OpenCafe, acts through text commands such as "tap <object name>" and through simulated
 * waits, then checks the customer count, money, save data and UI objects. Customers and FoodPrice
 * read the live singletons on every access, so each check sees the state after the last step.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class CustomerTests
{
    // A cafe past its first story and tutorial (made input), started again on that save.
    static void OpenCafe()
    {
        Play.NewGameWith(s => { s.hasTutorial = false; s.finishFirstStory = true; });
    }

    /// <summary>
    /// Read anew on each use, so taking it before and after an action gives the change that action
    /// made.
    /// </summary>
    static int Customers => fieldSean.instance.nowCharaCount;

    /// <summary>
    /// Looks up the price of the food currently set on the field's food manager in the food data
    /// table; the payment checks expect each customer who eats to pay exactly this.
    /// </summary>
    static int FoodPrice => dataManager.instance.foodState.param[fieldSean.instance.SetFoodManager.FoodID].money;

    [Fact]
    public void EnoughTapsOnCallBringACustomerAndANewCatIsOwned()
    {
        OpenCafe();
        int before = Customers;
        // These first taps only build up the count without bringing anyone; the tap after them
        // brings one customer. With a maximum of 5, for example, taps one to five leave the count
        // unchanged and the sixth adds one.
        for (int i = 0; i < fieldSean.instance.CharaSpownMaxClickCount; i++) Play.Do("tap addCharaBtn");
        Assert.Equal(before, Customers);
        Play.Do("tap addCharaBtn");
        Assert.Equal(before + 1, Customers);

        // a toy lets cat 1 come, and the catnip flyer is in its last seconds after a first call gave the usual cat
        Play.Save.setPositionCanDoCharaID.Add(1);
        var sys = dataManager.instance.systemSaveObj;
        sys.freeAddCharaTime = gameManager.instance.StartFreeAddCharaTime;
        Call();
        Assert.False(Play.Save.hasChara.ContainsKey(1));
        sys.freeAddCharaTime = 3;
        Call();
        Assert.True(Play.Save.hasChara.ContainsKey(1));
        // One customer from the taps and one from each of the two calls gives three more than
        // before.
        Assert.Equal(before + 3, Customers);
        var cat = fieldSean.instance.GetComponentsInChildren<chara>().Single(c => c.CharaID == 1);
        // The newly owned cat is marked by a child object tagged "new", and the call indicator's
        // newObj is shown as well.
        Assert.Contains(cat.GetComponentsInChildren<Transform>(), t => t.tag == "new");
        var shown = W.N("miniObj_clickAddChara").GetComponent<miniObj_clickAddChara>();
        Assert.True(((GameObject)W.Get(shown, "newObj")).activeSelf);
    }

    [Fact]
    public void CustomersEatAndPayThePriceAndTheCoinBoxShowsIt()
    {
        OpenCafe();
        int before = Customers;
        // Serving table 0 and waiting 20 seconds lets its two customers eat and leave, each paying
        // FoodPrice.
        Play.Do("tap table0_food");
        Play.Wait(20f);
        Assert.Equal(before - 2, Customers);
        Assert.Equal(2 * FoodPrice, Play.Money);

        Play.Do("tap field_coinBox");
        Play.Wait(2f);
        // With a price of 10, for example, the coin box text reads "+20"; money stays the same
        // afterwards, so tapping the box only shows the sum already counted.
        Assert.Contains($"howGetMoneyTxt=\"+{2 * FoodPrice}\"", Play.Do("look"));
        Assert.Equal(2 * FoodPrice, Play.Money);
    }

    // the seats that emptied call wandering customers, so a refilled plate is eaten again
    [Fact]
    public void ARefilledPlateIsEatenByCustomersCalledToTheEmptySeats()
    {
        OpenCafe();
        Play.Do("tap table0_food");
        Play.Wait(20f);
        var food = W.N("table0_food").GetComponent<field_food>();
        Assert.False(food.hasFood);
        // Taken after the first meal, so the next checks measure only the second round.
        int before = Customers, money = Play.Money;

        Play.Do("tap table0_food");
        Assert.True(food.hasFood);
        Play.Wait(60f);
        Assert.Equal(before - 2, Customers);
        // At least, not exactly, because more wandering customers may also pay within the 60
        // seconds.
        Assert.True(Play.Money >= money + 2 * FoodPrice);
    }

    /// <summary>
    /// Searches every Text in the scene for the localized message that no more customers can come.
    /// </summary>
    static bool Toast() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == nekoLangs.CHARA_ADD_CANT_MORE.load());

    [Fact]
    public void AFullCafeGivesTheToastAndNoCustomer()
    {
        OpenCafe();
        // Stops as soon as the cafe is full; the limit of 20 keeps the loop finite should it never
        // fill.
        for (int i = 0; i < 20 && !fieldSean.instance.isCharaMax(); i++) Call();
        int full = Customers;
        Play.Do("tap addCharaBtn");
        Assert.True(Toast());
        // The call button is disabled while the cafe is full; after 2.5 seconds the toast is gone
        // and still nobody came.
        Assert.False(W.N("addCharaBtn").GetComponent<UnityEngine.UI.Button>().interactable);
        Play.Wait(2.5f);
        Assert.Equal(full, Customers);
        Assert.False(Toast());
    }
}

using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

public class StoreTests
{
    readonly ITestOutputHelper o;
    public StoreTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        Play.NewGame();
        var s = Play.Save;
        s.money = 5000;
        s.hasItem[0] = true; s.itemSituation[0] = itemSituation.SALE;
        s.hasFood[1] = true; s.foodSituation[1] = itemSituation.SALE;
        s.hasItemFor2[1] = true; s.itemSituationFor2[1] = itemSituation.SALE;
        s.hasItemFor2[4] = true; s.itemSituationFor2[4] = itemSituation.SALE;
        s.hasItemFor2[5] = true; s.itemSituationFor2[5] = itemSituation.SALE;
        s.hasInterior[0] = true; s.interiorSituation[0] = itemSituation.SALE;
        Play.Restart();
        foreach (var c in System.IO.File.ReadAllLines("/tmp/j7/cmds.txt"))
        {
            o.WriteLine("> " + c);
            o.WriteLine(Play.Do(c));
        }
        foreach (var l in UnityEngine.EngineLoop.Logs.Where(l => l.Contains("Exception"))) o.WriteLine(l);
    }
}

using System;
using Xunit;
using Xunit.Abstractions;

public class ShareTests
{
    readonly ITestOutputHelper o;
    public ShareTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        Play.NewGame();
        Play.Save.hasTutorial = false;
        Play.Save.money = 5000;
        Play.Restart();
        foreach (var c in new[] { "look", "tap storeBtn", "wait 1", "look", "tap item2Icon0", "wait 1", "look" })
            o.WriteLine(Play.Do(c));
    }
}

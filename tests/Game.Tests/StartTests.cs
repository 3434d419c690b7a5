/*
 * Checks a fresh start and a restart on the same save. The new game shows the field scene with one
 * table, a room sprite, the first cat owned, 13 cats out and comments running. After
 * RestartAfter(600), money and owned cats are kept and the measured time away is between 600 and
 * 700 seconds.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameShowsTheFieldAndARestartLoadsTheSaveWithTheTimeAway()
    {
        Play.NewGame();
        Assert.Equal("fieldSean", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1, Play.Save.tableCount);
        Assert.False(string.IsNullOrEmpty(Play.Save.roomSpriteName));
        Assert.True(Play.Save.hasChara.ContainsKey(dataManager.instance.charaState.param[0].sprite));
        Assert.Equal(13, fieldSean.instance.nowCharaCount);
        Assert.True(commentManager.instance.isActiveAndEnabled && commentManager.instance.onComment);

        Play.Save.money = 123;
        var owned = Play.Save.hasChara.Keys.ToList();
        Play.RestartAfter(600);
        Assert.Equal(123, Play.Money);
        Assert.Equal(owned, Play.Save.hasChara.Keys.ToList());
        Assert.InRange(gameManager.instance.closeToOpenSeconds, 600, 700);
    }
}

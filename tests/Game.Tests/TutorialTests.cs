using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class TutorialTests
{
    // every line the comment ticker starts, in order (a line is noted when a ticker text starts moving or changes)
    readonly List<string> ticker = new List<string>();
    Dictionary<nikonikoTextPrefab, string> moving = new Dictionary<nikonikoTextPrefab, string>();

    void Note()
    {
        var now = UnityEngine.Object.FindObjectsOfType<nikonikoTextPrefab>()
            .Where(p => p.animState() != nikonikoTextPrefab.AnimState.idle)
            .ToDictionary(p => p, p => p.GetComponentInChildren<UnityEngine.UI.Text>().text);
        ticker.AddRange(now.Where(p => !moving.TryGetValue(p.Key, out var t) || t != p.Value).Select(p => p.Value));
        moving = now;
    }

    string Do(string command)
    {
        var said = Play.Do(command);
        Note();
        return said;
    }

    static string[] Lines(int step) => Resources.Load<comment_tutorial>("languageData/commentTutorial/English").param[step].comment;

    static GameObject Tutorial => GameObject.FindWithTag("tutorial");

    // buys the given cushion in the store, then sets it on the first toy slot
    void BuyAndPlaceCushion()
    {
        Do("tap storeBtn");
        Do("tap itemIcon0");
        Do("tap createItemPopUp/buyBtn");
        Assert.Equal(itemSituation.BUY, Play.Save.itemSituation[0]);
        Assert.True(Play.Save.hasTutorial);
        Do("tap createItemPopUp/buyBtn");
        Do("tap itemPosition0");
        Assert.Contains(0, Play.Save.hasItemPos.Values);
    }

    [Fact]
    public void ANewGameRunsTheTutorialOnceFromStoryZeroToTheTickerLoops()
    {
        Play.NewGame();
        Note();
        // story 0 opened once: still unread, so it offers only the skip button, not the close button
        Assert.True(W.N("storyBord").activeSelf);
        Assert.False(W.N("storyCloseBtn").activeSelf);
        Do("tap afterReadBtn");
        Assert.True(Play.Save.finishFirstStory);
        Assert.True(Tutorial.transform.Find("tutorialBg").gameObject.activeSelf);
        for (int i = 0; i < 4; i++) Do("tap tutorialNextBtn");
        Assert.False(Tutorial.transform.Find("tutorialBg").gameObject.activeSelf);

        // the empty-plate steps: the first one hints, the second gives the cushion
        Do("tap table0_food");
        RunUntil(() => ticker.Contains(Lines(1)[0]), 60, Note);
        Assert.False(Play.Save.hasItem.ContainsKey(0));
        Do("tap table0_food");
        RunUntil(() => ticker.Contains(Lines(2)[0]), 60, Note);
        Assert.Equal(itemSituation.SALE, Play.Save.itemSituation[0]);
        RunUntil(() => W.N("levelUpPopUp/closeBtn").activeInHierarchy, 5, Note); // the level-up the two plates brought
        Do("tap levelUpPopUp/closeBtn");

        BuyAndPlaceCushion();
        Assert.False(Play.Save.hasTutorial);
        // ten seconds on the tutorial is gone and the ticker's own loops run (the greeting of the hour, or chatter within a minute)
        var chatter = Resources.Load<comment>("languageData/comment/English").sheets.Where(s => s.name == "aisatsu" || s.name == "defaultTolk")
            .SelectMany(s => s.list).Select(l => l.comment).ToList();
        RunUntil(() => Tutorial == null && ticker.Any(chatter.Contains), 70, Note);

        // every tutorial line was said once, in order
        var steps = Enumerable.Range(0, 6).SelectMany(Lines).ToList();
        Assert.Equal(steps, ticker.Where(steps.Contains).ToList());
    }

    [Fact]
    public void ARestartAfterTheCushionIsGivenResumesTheTutorial()
    {
        Play.NewGame();
        Do("tap afterReadBtn");
        for (int i = 0; i < 4; i++) Do("tap tutorialNextBtn");
        // two empty plates give the cushion
        Do("tap table0_food");
        RunUntil(() => ticker.Contains(Lines(1)[0]), 60, Note);
        Do("tap table0_food");
        RunUntil(() => ticker.Contains(Lines(2)[0]), 60, Note);
        RunUntil(() => W.N("levelUpPopUp/closeBtn").activeInHierarchy, 5, Note);
        Do("tap levelUpPopUp/closeBtn");
        Play.Restart();
        Assert.True(Play.Save.hasTutorial);
        Assert.NotNull(Tutorial);

        // the empty-plate steps are not said again
        ticker.Clear();
        var food = W.N("table0_food").GetComponent<field_food>();
        for (int i = 0; i < 2; i++)
        {
            Call(); // customers for the seats the plate emptied
            Call();
            RunUntil(() => food.hasFood || Do("tap table0_food") == null, 30, Note); // served once the table is free
            RunUntil(() => !food.hasFood, 60, Note);
        }
        for (float end = Time.time + 40f; Time.time < end;)
        {
            EngineLoop.Frame();
            Note();
        }
        Assert.DoesNotContain(Lines(1)[0], ticker);
        Assert.DoesNotContain(Lines(2)[0], ticker);

        BuyAndPlaceCushion();
        Assert.False(Play.Save.hasTutorial);
    }
}

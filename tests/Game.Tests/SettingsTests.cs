/*
 * Drives the settings screen through Play commands and checks what each setting changes: sound
 * switches that survive a restart, a waiting sound effect after the effects are switched off and
 * on, and a language switch that reaches both store item names and UI labels. It also covers a
 * second language manager, the ticker line after a purchase, and the hundredth opening. Each test
 * builds its own save, mostly through PastTutorial. The helpers close the panels they open, so the
 * next tap starts from the field.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valsara.lang;
using Xunit;

public class SettingsTests
{
    // A game past the tutorial with one item for sale and coins to buy it.
    static void PastTutorial()
    {
        // NewGameWith applies these values and then restarts, so the field is built from a save
        // where item 0 is on sale; StoreItemName and the purchase test depend on itemIcon0 being
        // there.
        Play.NewGameWith(s =>
        {
            s.hasTutorial = false;
            s.money = 100;
            s.hasItem[0] = true;
            s.itemSituation[0] = itemSituation.SALE;
        });
    }

    static string Label(string button) => W.N(button).GetComponentInChildren<Text>().text;

    /// <summary>
    /// The tests expect this to go from English to Japanese and, called again, back to English.
    /// </summary>
    static void PickNextLanguage()
    {
        Play.Do("tap infoPanelBtn");
        Play.Do("tap langageDropDown");
        Play.Do("tap changeLangBtn");
        Play.Do("tap infoBackBtn");
    }

    /// <summary>
    /// Reads the name from the buy popup, then closes the popup and the store so the field is in
    /// front again.
    /// </summary>
    static string StoreItemName()
    {
        Play.Do("tap storeBtn");
        Play.Do("tap itemIcon0");
        string name = W.N("createItemPopUp/nameTxt").GetComponent<Text>().text;
        Play.Do("tap popUp/closeBtn");
        Play.Do("tap storeBackBtn");
        return name;
    }

    [Fact]
    public void SoundTurnedOffStaysOffAfterARestart()
    {
        Play.NewGame();
        Play.Do("tap infoPanelBtn");
        Play.Do("tap bgmBtn");
        Play.Do("tap seBtn");
        Play.Restart();
        // After the restart both switches are still off and no music is chosen, so the choice was
        // saved.
        Assert.Contains("sound bgm off, se off, music none", Play.Do("look"));

        Play.Do("tap infoPanelBtn");
        // The sprite shows the off state after the restart; one tap turns background music on and
        // the forest track starts, while effects stay off.
        Assert.Equal("off_sound", W.N("bgmBtn").GetComponent<Image>().sprite.name);
        Play.Do("tap bgmBtn");
        Assert.Contains("sound bgm on, se off, music default_forest", Play.Do("look"));
    }

    [Fact]
    public void SoundEffectsTurnedOffWhileOneWaitsPlayAgainWhenTurnedOn()
    {
        Play.NewGameWith(s => s.hasTutorial = false);
        for (int i = 0; i < 5; i++) Play.Call(); // five calls within a second: the fifth sound waits for one of the four players
        Play.Do("tap infoPanelBtn");
        // Off and on again while the fifth sound waits; two seconds later a new Call must still be
        // heard on at least one effect source.
        Play.Do("tap seBtn");
        Play.Do("tap seBtn");
        Play.Do("tap infoBackBtn");
        Play.Wait(2);
        Play.Call();
        Assert.Contains(soundManager.instance.seSources, s => s.isPlaying);
    }

    [Fact]
    public void SwitchingToJapaneseChangesStoreNamesAndUiTextsAndBack()
    {
        PastTutorial();
        Assert.Equal("Cushion", StoreItemName());
        Assert.Equal("Store", Label("storeBtn"));

        PickNextLanguage();
        Assert.Equal(SystemLanguage.Japanese, ValsaraLangManager.language);
        Assert.Equal("クッション", StoreItemName());
        Assert.Equal("おみせ", Label("storeBtn"));

        PickNextLanguage();
        Assert.Equal("Cushion", StoreItemName());
        Assert.Equal("Store", Label("storeBtn"));
    }

    [Fact]
    public void ASecondLanguageManagerWakingLeavesLanguageChangesWorking()
    {
        PastTutorial();
        new GameObject("ValsaraLangManager", typeof(ValsaraLangManager)); // a copy placed in a scene: it destroys itself
        // A tenth of a second lets the copy's start-up run before the language is changed.
        Play.Wait(0.1f);
        PickNextLanguage();
        Assert.Equal("おみせ", Label("storeBtn"));
        PickNextLanguage();
        Assert.Equal("Store", Label("storeBtn"));
    }

    [Fact]
    public void BuyingAnItemPutsItsLineOnTheTicker()
    {
        PastTutorial();
        Play.Do("tap storeBtn");
        Play.Do("tap itemIcon0");
        Play.Do("tap createItemPopUp/buyBtn");
        Assert.Contains("Cushion bought! Thank you!", Play.Ticker());
    }

    [Fact]
    public void TheHundredthOpeningShowsTheCountAndTheChatterStillStarts()
    {
        PastTutorial();
        // With 99 openings saved, the restart counts as the hundredth; RestartAfter moves the
        // saved close time back a minute.
        Play.Save.openCloseApp = 99;
        Play.RestartAfter(60);
        Assert.Contains("Wow, visit number 100 ! Thank you so much!", Play.Ticker());
        Assert.True(commentManager.instance.onComment);

        // About a minute later, a line from the defaultTolk sheet of the English comment data must
        // be on the ticker.
        Play.Wait(56);
        var chatter = Resources.Load<comment>("languageData/comment/English").sheets.Single(s => s.name == "defaultTolk").list.Select(r => r.comment);
        Assert.Contains(Play.Ticker(), t => chatter.Contains(t));
    }
}

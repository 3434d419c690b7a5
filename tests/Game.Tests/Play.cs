using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Drives the game through the player, as a person at the console would. Shared by every test file: only append.
public static class Play
{
    // A new game: no save, the player boots the loading scene and runs on into the field.
    public static void NewGame()
    {
        TestEnv.FreshSave();
        Player.Start();
    }

    // Quits (the game saves) and starts the player again on the same save.
    public static void Restart()
    {
        Player.Command("quit");
        Player.Start();
    }

    // A new game whose save is then set up as made input (e.g. the tutorial done), started again on it.
    public static void NewGameWith(System.Action<saveData> setUp)
    {
        NewGame();
        setUp(Save);
        Restart();
    }

    public static string Do(string command) => Player.Command(command);

    public static saveData Save => dataManager.instance.saveObj;

    public static int Money => dataManager.instance.saveObj.money;

    public static void Wait(float seconds) => EngineLoop.Run(seconds);

    // Quits, lets `seconds` of clock time pass (the saved close time moves back) and starts the player again.
    public static void RestartAfter(float seconds)
    {
        Player.Command("quit");
        Player.CloseTimeBack(seconds);
        Player.Start();
    }

    // The lines now scrolling on the comment ticker.
    public static string[] Ticker() => UnityEngine.Object.FindObjectsOfType<nikonikoTextPrefab>().Select(p => p.GetComponentInChildren<UnityEngine.UI.Text>().text).ToArray();

    // enough taps on Call for one customer, who counts as a cat visiting
    public static void Call()
    {
        for (int i = 0; i <= fieldSean.instance.CharaSpownMaxClickCount; i++) Do("tap addCharaBtn");
    }

    // runs frames until `done` holds, at most `seconds`; `eachFrame` runs after every frame
    public static void RunUntil(Func<bool> done, float seconds, Action eachFrame = null)
    {
        for (float end = Time.time + seconds; !done() && Time.time < end;)
        {
            EngineLoop.Frame();
            eachFrame?.Invoke();
        }
        Assert.True(done());
    }

    public static bool Shown(string name) => W.N(name).activeInHierarchy;

    public static string Text(string name) => W.N(name).GetComponent<UnityEngine.UI.Text>().text;

    // taps Next on the open story until its last page
    public static void ReadToEnd()
    {
        for (int i = 0; i < 40 && Shown("nextBtn"); i++) Do("tap nextBtn");
    }

    // opens story `id` from the gallery, reads it to its end and closes the gallery
    public static void ReadInGallery(int id)
    {
        Do("tap storyPanelBtn");
        Do("tap storyIcon" + id);
        Wait(1);
        ReadToEnd();
        Do("tap storyCloseBtn");
        Do("tap storyBackBtn");
    }

    // runs `steps` with the setting (environment variable) `name` at `value`, then clears it
    public static void WithSetting(string name, string value, Action steps)
    {
        Environment.SetEnvironmentVariable(name, value);
        try { steps(); }
        finally { Environment.SetEnvironmentVariable(name, null); }
    }
}

// Stands in for the Unity player: registers the scenes and prefabs, runs frames, and turns typed commands into taps, keys, touches, time and app pauses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each command performs its input and then runs at least one frame through EngineLoop, so the game
/// has reacted before the reply text is returned. The only exceptions are pause, quit and any
/// command that fails.
/// </summary>
public static class Player
{
    /// <summary>
    /// The flag keeps scenes and prefabs from being registered twice when Start is called again in
    /// the same process. Everything after the guarded block runs on every Start.
    /// </summary>
    static bool registered;
    public static bool Quit { get; private set; }

    public static void Start(string firstScene = "loading")
    {
        if (!registered)
        {
            registered = true;
            SceneManager.Register("loading", LoadingScene.Build);
            SceneManager.Register("testFlight", LoadingScene.BuildTestFlight);
            SceneManager.Register("fieldSean", FieldScene.Build);
            FieldPrefabs.Register();
            UiPrefabs.Register();
        }
        // The engine, the statics, the name table and the flags are all reset before Boot, so a
        // second Start begins from the same empty state as the first.
        EngineLoop.Reset();
        ResetStatics();
        W.Named.Clear();
        W.Building = false;
        Quit = false;
        EngineLoop.Boot(firstScene);
        // From the loading scene, Start runs at most 200 more frames waiting for
        // fieldSean.instance and then one more second. It goes on even if the field never started.
        EngineLoop.Run(3f);
        // from the loading scene, run on until the field has started
        if (firstScene == "loading")
        {
            for (int i = 0; i < 200 && fieldSean.instance == null; i++) EngineLoop.Frame();
            EngineLoop.Run(1f);
        }
    }

    // a new process starts with these statics empty; runs in one process (the tests) start them again here
    static void ResetStatics()
    {
        field_interior_ghost.cacheObj.Clear();
        var t = typeof(androidBackBtnClient);
        // The fields are looked up by name among static public and non-public members; the ?.
        // operators skip any field that is not found.
        var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
        (t.GetField("handlers", flags)?.GetValue(null) as System.Collections.IList)?.Clear();
        // The back handler is reset to an empty delegate, not to null.
        t.GetField("OnClickBackEmptyContents", flags)?.SetValue(null, (Action)delegate { });
        typeof(IAPManager).GetProperty("instance").SetValue(null, null);
    }

    public static string Command(string line)
    {
        var sb = new StringBuilder();
        // A null separator array splits on any whitespace, and empty pieces are dropped. rest
        // keeps everything after the first word, so "tap Canvas/popUp" gives args[0] "tap" and
        // rest "Canvas/popUp".
        var args = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0) return "";
        string rest = line.Trim().Substring(args[0].Length).Trim();
        // A missing or non-numeric argument throws in Num, and the exception becomes an "error:"
        // line, so the input loop goes on.
        try
        {
            switch (args[0])
            {
                case "tap":
                    {
                        var go = FindObject(rest);
                        if (go == null) { sb.AppendLine("no object " + rest); break; }
                        if (!go.activeInHierarchy) { sb.AppendLine(rest + " is hidden"); break; }
                        EventSystem.Tap(go);
                        EngineLoop.Frame();
                        // The reply gives the path of the object that was found, which may differ
                        // from what was typed when FindObject fell back to a clone.
                        sb.AppendLine("tapped " + W.PathOf(go.transform));
                        break;
                    }
                case "back":
                    // Escape is the key sent for back.
                    Input.SendKey(KeyCode.Escape);
                    EngineLoop.Frame();
                    sb.AppendLine("back");
                    break;
                case "wait":
                    EngineLoop.Run(Num(args, 1));
                    // The reply repeats the argument as typed, not the parsed number.
                    sb.AppendLine("waited " + args[1] + " s");
                    break;
                case "pause":
                    // Pausing runs no frame; resume runs one frame so the game handles coming
                    // back.
                    EngineLoop.Pause(true);
                    sb.AppendLine("paused");
                    break;
                case "resume":
                    EngineLoop.Pause(false);
                    EngineLoop.Frame();
                    sb.AppendLine("resumed");
                    break;
                case "look":
                    sb.Append(Look());
                    break;
                case "drag":
                    Drag(new Vector2(Num(args, 1), Num(args, 2)), new Vector2(Num(args, 3), Num(args, 4)));
                    sb.AppendLine("dragged");
                    break;
                case "pinch":
                    Pinch(Num(args, 1));
                    sb.AppendLine("pinched");
                    break;
                case "away":
                    Away(Num(args, 1));
                    sb.AppendLine("away " + args[1] + " s");
                    break;
                case "quit":
                    // The game is paused before Quit is set. The pause writes closeAppTime (see
                    // Away), and that is why the reply says "saved".
                    EngineLoop.Pause(true);
                    Quit = true;
                    sb.AppendLine("saved and quit");
                    break;
                default:
                    sb.AppendLine("commands: tap <name|path>, back, wait <s>, pause, resume, look, drag <x1> <y1> <x2> <y2>, pinch <scale>, away <s>, quit");
                    break;
            }
        }
        catch (Exception ex)
        {
            sb.AppendLine("error: " + ex.Message);
        }
        return sb.ToString();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on any machine locale.
    /// </summary>
    static float Num(string[] args, int i) => float.Parse(args[i], CultureInfo.InvariantCulture);

    static GameObject FindObject(string name)
    {
        // A name registered in W.Named is used first, but only while that object is active.
        if (W.Named.TryGetValue(name, out var go) && go != null && go.activeInHierarchy) return go;
        var found = GameObject.Find(name);
        if (found != null) return found;
        // objects made at run time (panels' items, popups): any active object of that name
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name == name || t.name == name + "(Clone)") return t.gameObject;
        // This is the inactive named object, or null, so tap replies "is hidden" or "no object".
        return go;
    }

    // time away: the pause writes closeAppTime; moving it back N seconds makes the resume count N seconds away
    static void Away(float seconds)
    {
        // The close time can only be moved back between the pause that writes it and the resume
        // that reads it.
        EngineLoop.Pause(true);
        CloseTimeBack(seconds);
        EngineLoop.Pause(false);
        EngineLoop.Frame();
    }

    // the clock went on while the app was closed: the saved close time moves back by `seconds`
    public static void CloseTimeBack(float seconds)
    {
        var dm = dataManager.instance;
        if (dm != null && !string.IsNullOrEmpty(dm.systemSaveObj.closeAppTime))
        {
            // closeAppTime holds DateTime.ToBinary as decimal text. "away 3600" moves it one hour
            // earlier, and the value is saved at once.
            var closed = DateTime.FromBinary(Convert.ToInt64(dm.systemSaveObj.closeAppTime)).AddSeconds(-seconds);
            dm.systemSaveObj.closeAppTime = closed.ToBinary().ToString();
            dm.saveSystemData();
        }
    }

    // what covers the field while shown (a panel's dark background, a popup, a story): a touch that starts there lands on the UI
    static readonly string[] covers = { "Canvas/animateMenuPanels/blackBg", "Canvas/popUp", "Canvas/sherePopUp", "Canvas/showSubStoryPopUp", "Canvas/levelUpPopUpBg",
        "Canvas/storyBord", "Canvas/storyBlackView", "Canvas/yesNobox/yesNoWrap", "Canvas/ojisanPopUp/ojisanPopUpWrap" };

    /// <summary>
    /// Covers are checked in the order of the list. When several are shown, the first active one is
    /// the one pressed.
    /// </summary>
    static GameObject Cover() => covers.Select(p => W.Named.TryGetValue(p, out var go) ? go : null).FirstOrDefault(go => go != null && go.activeInHierarchy);

    // the pointer going down or up on the covering UI, as the EventSystem sends it
    static void Press(GameObject cover, bool down)
    {
        if (cover == null) return;
        var data = new PointerEventData(EventSystem.current) { position = cover.transform.position };
        // ExecuteHierarchy starts at the cover and climbs to the nearest parent that handles the
        // event.
        if (down) ExecuteEvents.ExecuteHierarchy(cover, data, ExecuteEvents.pointerDownHandler);
        else ExecuteEvents.ExecuteHierarchy(cover, data, ExecuteEvents.pointerUpHandler);
    }

    // one finger from `from` to `to` (screen pixels), over a few frames
    static void Drag(Vector2 from, Vector2 to)
    {
        // One drag takes 9 frames: Began, six Moved, Ended, and a last frame with no touches.
        const int steps = 6;
        var cover = Cover();
        Press(cover, true);
        Input.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
        EngineLoop.Frame();
        for (int i = 1; i <= steps; i++)
        {
            // From (0, 0) to (600, 0), the steps land at 100, 200, up to 600, each with a delta of
            // (100, 0).
            Input.SetTouches(new Touch { fingerId = 0, position = from + (to - from) * (i / (float)steps), deltaPosition = (to - from) / steps, phase = TouchPhase.Moved });
            EngineLoop.Frame();
        }
        Input.SetTouches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
        EngineLoop.Frame();
        // The UI pointer is released only after the touch has ended.
        Press(cover, false);
        Input.SetTouches();
        EngineLoop.Frame();
    }

    // two fingers around the screen centre, their distance multiplied by `scale` (above 1 zooms in)
    static void Pinch(float scale)
    {
        const int steps = 6;
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // d is each finger's distance from the centre. With a screen height of 800, d0 is 100
        // (fingers 200 apart), and a scale of 2 ends at 400 apart.
        float d0 = Screen.height / 8f, d1 = d0 * scale;
        Touch[] At(float d, TouchPhase phase) => new[]
        {
            new Touch { fingerId = 0, position = centre - new Vector2(d, 0f), phase = phase },
            new Touch { fingerId = 1, position = centre + new Vector2(d, 0f), phase = phase },
        };
        var cover = Cover();
        Press(cover, true);
        Input.SetTouches(At(d0, TouchPhase.Began));
        EngineLoop.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Input.SetTouches(At(Mathf.Lerp(d0, d1, i / (float)steps), TouchPhase.Moved));
            EngineLoop.Frame();
        }
        Input.SetTouches(At(d1, TouchPhase.Ended));
        EngineLoop.Frame();
        Press(cover, false);
        Input.SetTouches();
        EngineLoop.Frame();
    }

    // what the screen shows, in short
    static string Look()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"scene {SceneManager.GetActiveScene().name}, time {Time.time:0.0} s");
        var dm = dataManager.instance;
        if (dm != null && dm.saveObj != null)
        {
            var s = dm.saveObj;
            sb.AppendLine($"coins {s.money}, level {s.nowLevel}, tables {s.tableCount}, room {s.roomSpriteName}, tutorial {(s.hasTutorial ? "on" : "off")}");
            sb.AppendLine("owned charas " + string.Join(",", s.hasChara.Keys.OrderBy(k => k)));
        }
        if (fieldSean.instance != null)
        {
            // GetComponentsInChildren skips inactive objects, so "on screen" can be lower than
            // nowCharaCount.
            int walking = fieldSean.instance.GetComponentsInChildren<chara>().Length;
            sb.AppendLine($"customers {fieldSean.instance.nowCharaCount} (on screen {walking})");
        // This line sits inside the fieldSean block, so time away is shown only on the field.
        if (gameManager.instance != null && gameManager.instance.closeToOpenSeconds > 0)
            sb.AppendLine($"time away {gameManager.instance.closeToOpenSeconds} s");
        }
        var snd = soundManager.instance;
        if (snd != null)
            sb.AppendLine($"sound bgm {(snd.onBgm ? "on" : "off")}, se {(snd.onSe ? "on" : "off")}, music {(snd.bgmSource.isPlaying ? snd.bgmSource.clip.name : "none")}, mixer {(snd.Mixer.LastSnapshots.Length > 0 ? snd.Mixer.LastSnapshots[0].name : "all")}");
        var cam = Camera.main;
        if (cam != null && fieldSean.instance != null)
            sb.AppendLine($"camera {cam.transform.position.x:0.0},{cam.transform.position.y:0.0} size {cam.orthographicSize:0.0}");
        var panels = new List<string>();
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
        {
            // Only root canvases are read, and only their active direct children are listed.
            if (canvas.transform.parent != null) continue;
            foreach (Transform child in canvas.transform)
                if (child.gameObject.activeSelf) panels.Add(child.name);
        }
        if (panels.Count > 0) sb.AppendLine("shown: " + string.Join(", ", panels));
        var menu = UnityEngine.Object.FindObjectOfType<animateMenuPanels>();
        if (menu != null && menu.nowOpenPage != panelName.empty) sb.AppendLine("open panel: " + menu.nowOpenPage);
        var texts = new List<string>();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Texts inside buttons are left out here because the button list shows them as labels.
            if (string.IsNullOrEmpty(t.text) || t.GetComponentInParent<Button>() != null) continue;
            string v = t.text.Replace("\n", " ");
            // A text longer than 40 characters is cut to its first 40 with "…" added, and line
            // breaks become spaces.
            texts.Add(t.name + "=\"" + (v.Length > 40 ? v.Substring(0, 40) + "…" : v) + "\"");
        }
        if (texts.Count > 0) sb.AppendLine("texts: " + string.Join("; ", texts));
        var buttons = new List<string>();
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // Buttons that are not interactable are left out. The label is the first Text found
            // under the button.
            if (!b.interactable) continue;
            var label = b.GetComponentInChildren<Text>();
            buttons.Add(label != null && !string.IsNullOrEmpty(label.text) ? $"{b.name}[{label.text.Replace("\n", " ")}]" : b.name);
        }
        if (buttons.Count > 0) sb.AppendLine("buttons: " + string.Join(", ", buttons));
        return sb.ToString();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument picks the first scene, for example "testFlight"; without one the game
        // starts with "loading".
        Player.Start(args.Length > 0 ? args[0] : "loading");
        string line;
        // ends on "quit", at the end of input, or when the game itself quits (Application.Quit, after saving)
        while (!Player.Quit && !EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped without running a command or a frame.
            if (line.Trim().Length == 0) continue;
            Console.Write(Player.Command(line));
        }
        if (EngineLoop.QuitRequested) Console.WriteLine("the game quit");
        else if (!Player.Quit) Console.Write(Player.Command("quit"));
    }
}

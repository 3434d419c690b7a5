// Stands in for the project's UI prefabs: registers with Resources those the code loads by path (tutorial/*) or the scene holds in fields (player/*).
using System;
using UnityEngine;
using UnityEngine.UI;

public static class UiPrefabs
{
    public static void Register()
    {
        // dataManager.loadPrefab(contentsType.empty, "tutorial/...") reads the folder of contentsType.other
        Resources.Register("other/tutorial/tutorialManager", Tutorial);
        Resources.Register("other/tutorial/afterReadBtn", AfterReadBtn);
        Resources.Register("player/nikonikoTextPrefab", NikonikoText);
        Resources.Register("player/completeChara", () => Go("completeChara", null, typeof(Image)));
    }

    // tutorialControler with its slide page (hidden until the first story is read); the older tutorialManager script
    // follows the same tutorialEvent, so the prefab holds only one of them, or story 0 and every step would run twice
    static UnityEngine.Object Tutorial()
    {
        var root = Tagged(Go("tutorialManager", null, typeof(tutorialControler)), "tutorial");
        var bg = Go("tutorialBg", root.transform, typeof(Image));
        var next = Go("tutorialNextBtn", bg.transform, typeof(Image), typeof(Button));
        Label("Text", next.transform, "Next");
        var tc = root.GetComponent<tutorialControler>();
        W.Set(tc, "sprites", UiScene.Sprites("comment_icon", 8));
        W.Set(tc, "bgObj", bg);
        W.Set(tc, "nextBtn", next.GetComponent<Button>());
        W.Set(tc, "txtRdr_big", Label("tutorialTxtBig", bg.transform, ""));
        W.Set(tc, "txtRdr", Label("tutorialTxt", bg.transform, ""));
        W.Set(tc, "imgRdr", Go("tutorialImg", bg.transform, typeof(Image)).GetComponent<Image>());
        return root;
    }

    // the first story's skip button; storyBord adds its listener
    static UnityEngine.Object AfterReadBtn()
    {
        var go = Tagged(Go("afterReadBtn", null, typeof(Image), typeof(Button)), "afterReadBtn");
        Label("Text", go.transform, "Skip");
        return go;
    }

    // one ticker line: icon, text with outline
    static UnityEngine.Object NikonikoText()
    {
        var go = Go("nikonikoTextPrefab", null, typeof(nikonikoTextPrefab));
        var txt = Label("text", go.transform, "");
        var p = go.GetComponent<nikonikoTextPrefab>();
        W.Set(p, "rect", go.GetComponent<RectTransform>());
        W.Set(p, "imgRender", Go("icon", go.transform, typeof(Image)).GetComponent<Image>());
        W.Set(p, "txtRender", txt);
        W.Set(p, "outLine", txt.gameObject.AddComponent<Outline>());
        return go;
    }

    // prefab objects are made with new GameObject (not W.Obj) so they stay out of W.Named: taps reach the scene's copies
    static GameObject Go(string name, Transform parent, params Type[] comps)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in comps) UiScene.Defaults(go.AddComponent(t));
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = Go(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Tagged(GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }
}

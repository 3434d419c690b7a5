// Stands in for the scene file "fieldSean": the managers, the camera and the field (tables, seats, toy slots, coin box, ojisan...).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The whole field scene is built in one call. The order is: the managers, the world objects,
/// UiScene.Build, the manager references that point into the UI, then UiScene.Wire and
/// W.ActivateRoots. Pieces are passed into one another (coinBox into the balloons, slots and seats;
/// setFood into the tables, gameManager and for2), so each one is made before the builder that
/// takes it.
/// </summary>
public static class FieldScene
{
    /// <summary>
    /// Each table has two seats, so 4 tables give 8 seats and 8 waiting seats. Slots must not
    /// exceed the four entries of slotPos, which the slot loop indexes.
    /// </summary>
    const int Tables = 4, Slots = 4;

    public static void Build()
    {
        // This is set first, as in each builder in LoadingScene; every such builder ends with
        // W.ActivateRoots.
        W.Building = true;

        // ---- managers, in the order their Awakes need each other ----
        var data = W.Obj("dataManager", null, typeof(dataManager)).GetComponent<dataManager>();
        // The data assets are assigned to public fields straight after dataManager exists and
        // before gameManager is made.
        data.levelState = Resources.Load<status_level>("data/status_level");
        data.charaSprite = Resources.Load<chara_spriteData>("data/chara_spriteData");
        data.defaultCharaPlaySprite = Resources.Load<defaultCharaPlaySprite>("data/defaultCharaPlaySprite");
        data.interiorCharaPlaySprite = Resources.Load<charaPlayInterirorScript>("data/charaPlayInterirorScript");

        var gm = W.Obj("gameManager", null, typeof(gameManager)).GetComponent<gameManager>();
        W.Set(gm, "freeFlyerNextWaitTime", 20);
        W.Set(gm, "freeFlyerAutoClickTime", 10); // shorter than the 20 s cooldown Start sets, so the panel shows what is left of it
        W.Set(gm, "buyFlyerAutoClickTime", 20);
        W.Set(gm, "autoClickCharaAddSpeed", 1f);
        W.Set(gm, "bannerShowLevel", 2);
        W.Set(gm, "roomAddFlyerTime", 2);
        W.Set(gm, "buyFliyerMaxCount", 3);
        W.Set(gm, "presentGetMoney", 100);
        W.Set(gm, "omochiGetMoney", 50);
        W.Set(gm, "omochiNextShowTime", 600);
        // buyCoinPanel reads a pack's coins from the digits of its store title, which the billing stand-in makes from the id
        W.Set(gm, "buyItemsIAP", new[] { "flyer_ticket", "coin_1200", "coin_3600", "coin_8000" });
        W.Set(gm, "charaSharePrice", 50);
        W.Set(gm, "secondStoryOpenCharaCount", 5);
        W.Set(gm, "appStoreUrl", "https://example.com/store/ios");
        W.Set(gm, "androidStoreUrl", "https://example.com/store/android");
        W.Set(gm, "presentPrefabName", "present");
        W.Set(gm, "presentPos", new[] { new Vector3(18f, 3f, 0f) });
        W.Set(gm, "socialShareImgName", "share.png");
        // This is the same prefab path that FieldPrefabs registers for "player/assetLoader".
        W.Set(gm, "loaderPrefab", FieldPrefabs.Load("player/assetLoader"));
        W.Set(gm, "bunneyPrefabName", "bunney");
        gm.socialInfoMation = Resources.Load<socialInfo>("data/socialInfo");

        // fieldSean and its Pool share one object, and that Pool is given as charaPool. Look
        // counts the chara components under this object as customers on screen.
        var field = W.Obj("fieldSean", null, typeof(fieldSean), typeof(Pool));
        var fs = field.GetComponent<fieldSean>();
        W.Set(fs, "eatTime", 5f);
        W.Set(fs, "playTime", 5f);
        W.Set(fs, "playInteriorTime", 5f);
        W.Set(fs, "ghostMoveSpeed", 4f);
        W.Set(fs, "maxCharaCount", 20);
        W.Set(fs, "maxAutoCharaCount_field", 5);
        W.Set(fs, "autoCharaStartSpownTime", 5);
        W.Set(fs, "autoCharaSpownTime", 5);
        W.Set(fs, "maxAutoCharaCount_default", 10);
        W.Set(fs, "loadAutoCharaStartSpownTime", 60);
        W.Set(fs, "loadAutoCharaSpownTime", 60);
        W.Set(fs, "charaSpownMaxClickCount", 3);
        W.Set(fs, "chara", FieldPrefabs.Load("player/chara"));
        W.Set(fs, "charaPool", field.GetComponent<Pool>());
        W.Set(fs, "newCharaIcon", FieldPrefabs.Load("player/newCharaIcon"));
        // Each sprite path is the prefix plus a name, for example "chara/01_01_01". The arrays
        // keep the order of the names.
        fs.defaultCharaIdle = Sprites("chara/", "01_01_01", "01_01_02", "01_01_03", "01_01_04");
        fs.defaultCharaWalk = Sprites("chara/", "01_02_01", "01_02_02");
        fs.defaultCharaWalkBack = Sprites("chara/", "01_03_01", "01_03_02");
        fs.defaultCharaEat = Sprites("chara/", "01_04_01");
        fs.levelPanelSprite = Sprites("level/", "food_01_1", "reaChara", "allItem_01", "table", "story", "allChara", "room", "flyer");
        // Entry i is loaded from "level/num_i", so digit d is found at numSprite[d].
        fs.numSprite = Sprites("level/num_", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
        fs.newIconPanel = FieldPrefabs.Load("player/newIconPanel");

        // This uses the same camera builder as the loading scene, at (12, 8, −10) with size 10.
        // The colour equals the first entry of cameraBgColor below.
        var cam = LoadingScene.Camera("Main Camera");
        cam.backgroundColor = new Color(0.9f, 0.85f, 0.75f, 1f);

        W.Obj("admobManager", null, typeof(admobManager), typeof(adsManager));
        var sound = W.Obj("soundManager", null, typeof(soundManager)).GetComponent<soundManager>();
        // The snapshot names passed here are looked up again in the same order for snapShot, so
        // index 0 is "all" and index 3 is "bgm2_on".
        sound.Mixer = new AudioMixer("soundMixer", "all", "all_off", "bgm_off", "bgm2_on");
        sound.snapShot = new[] { sound.Mixer.FindSnapshot("all"), sound.Mixer.FindSnapshot("all_off"), sound.Mixer.FindSnapshot("bgm_off"), sound.Mixer.FindSnapshot("bgm2_on") };
        sound.bgmSource = Source("bgmSource", sound.transform);
        sound.bgmEffect = Source("bgmEffect", sound.transform);
        sound.bgmSource2 = Source("bgmSource2", sound.transform);
        // Only the two music sources loop; bgmEffect and the four SE sources do not.
        sound.bgmSource.loop = sound.bgmSource2.loop = true;
        sound.seSources = new[] { Source("se0", sound.transform), Source("se1", sound.transform), Source("se2", sound.transform), Source("se3", sound.transform) };
        sound.bgmEffectSouceName = new[] { "forest_birds" };
        W.Obj("timeManager", null, typeof(timeManager));
        W.Obj("IAPManager", null, typeof(IAPManager));

        // ---- the field ----
        var room = W.Obj("room", null, typeof(SpriteRenderer));
        // At z 5 the room is further from the camera at z −10 than the field objects at z 0.
        room.transform.position = new Vector3(12f, 8f, 5f);

        var fieldGetMoneyWrap = W.Obj("fieldGetMoneyWrap", null, typeof(RectTransform));
        var fieldGetMoney = W.Obj("fieldGetMoney", fieldGetMoneyWrap.transform, typeof(RectTransform), typeof(Animator), typeof(field_howGetMoney)).GetComponent<field_howGetMoney>();
        W.Set(fieldGetMoney, "anim", fieldGetMoney.GetComponent<Animator>());
        W.Set(fieldGetMoney, "getMoneyUI", W.Label("fieldGetMoneyText", fieldGetMoney.transform));
        W.Set(gm, "fieldGetMoneyWrap", fieldGetMoneyWrap);
        W.Set(gm, "fieldGetMoney", fieldGetMoney);

        var bunneyRoot = W.Obj("bunneyMoveRoot", null);
        var route = new List<GameObject>();
        foreach (var p in new[] { new Vector2(26f, 15f), new Vector2(14f, 16f), new Vector2(2f, 15f), new Vector2(-24f, 15f) })
            route.Add(Point("bunneyPos" + route.Count, bunneyRoot.transform, p));
        W.Set(gm, "bunneyMoveRoot", route.ToArray());

        // coin box: meals pay into it, a tap brings the coins to the counter
        var coinBox = W.Obj("field_coinBox", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Pool), typeof(field_coinBox)).GetComponent<field_coinBox>();
        coinBox.gameObject.tag = "coin_box";
        coinBox.transform.position = new Vector3(7f, -5.6f, 0f);
        // The box's 4 × 1 collider is not a trigger, unlike the balloons and slots.
        coinBox.GetComponent<BoxCollider2D>().size = new Vector2(4f, 1f);
        coinBox.coin = FieldPrefabs.Load("player/coin");
        // The order of coin values is 500, 100, 50 and 10.
        coinBox.coinSprite = Sprites("other/coin_", "500", "100", "50", "10");
        coinBox.scorePos = new Vector2(0.12f, 0.95f);
        W.Set(coinBox, "coinPool", coinBox.GetComponent<Pool>());
        var coinEffect = W.Obj("coinEffect", coinBox.transform, typeof(SpriteRenderer), typeof(field_coinEffect));
        // The effect child starts inactive; it reaches the box as EffectObj.
        coinEffect.SetActive(false);
        W.Set(coinBox, "EffectObj", coinEffect.GetComponent<field_coinEffect>());

        // furniture pays into its own balloon
        var interior = W.Obj("interiorManager", null, typeof(interiorManager)).GetComponent<interiorManager>();
        // Balloon sets a world position, so (12, 13) holds even though the balloon is parented to
        // interiorManager.
        W.Set(interior, "coinBox", Balloon("interiorBalloon", interior.transform, new Vector3(12f, 13f, 0f), coinBox));

        // toy slots
        var itemManager = W.Obj("field_itemManager", null, typeof(field_itemManager)).GetComponent<field_itemManager>();
        itemManager.item = FieldPrefabs.Load("player/field_item");
        W.Set(itemManager, "interiorManager", interior);
        // These are two points at (−4, 3) and (−24, 3). The second has the same x as the last
        // bunny point and the slots' far exit.
        W.Set(itemManager, "noPosition", new[] { Point("noPosition0", itemManager.transform, new Vector2(-4f, 3f)), Point("noPosition1", itemManager.transform, new Vector2(-24f, 3f)) });
        var slots = new field_itemPosition[Slots];
        // The slots sit at x 3, 9, 15 and 21, with the outer two one unit lower; slot i takes
        // slotPos[i].
        var slotPos = new[] { new Vector2(3f, 14f), new Vector2(9f, 15f), new Vector2(15f, 15f), new Vector2(21f, 14f) };
        for (int i = 0; i < Slots; i++) slots[i] = Slot(i, itemManager, slotPos[i], coinBox);
        W.Set(itemManager, "positions", slots);

        // waiting seats (one per table seat), kept apart from fieldSean whose children are the customers
        var waitingPerent = W.Obj("waitingPosPerent", null);
        W.Set(fs, "waitingPosPerent", waitingPerent);

        // tables with their plate and two seats
        var setFood = W.Obj("field_setFood", null, typeof(field_setFood)).GetComponent<field_setFood>();
        var tables = new field_table[Tables];
        // Table t stands at x = 4 + 5t, so the tables are at 4, 9, 14 and 19, all at y 8. Every
        // seat shares the same coin box and item manager.
        for (int t = 0; t < Tables; t++) tables[t] = Table(t, setFood, waitingPerent.transform, itemManager, coinBox);
        W.Set(setFood, "table", tables);
        // The same setFood object is used by fieldSean, gameManager and for2 below.
        W.Set(fs, "setFoodManager", setFood);
        W.Set(fs, "fieldItemPosManager", itemManager);
        W.Set(gm, "foodManager", setFood);

        var for2 = W.Obj("field_itemManagerFor2", null, typeof(field_itemManagerFor2)).GetComponent<field_itemManagerFor2>();
        W.Set(for2, "foodManager", setFood);
        W.Set(for2, "room", room.GetComponent<SpriteRenderer>());
        // Four background colours, the first matching the colour the camera starts with.
        W.Set(for2, "cameraBgColor", new[] { new Color(0.9f, 0.85f, 0.75f, 1f), new Color(0.75f, 0.9f, 0.75f, 1f), new Color(0.75f, 0.8f, 0.95f, 1f), new Color(0.95f, 0.8f, 0.85f, 1f) });

        // The camera controller lives on the camera's own object and gets the same Camera back as
        // cam.
        var camCtl = W.C<field_cameraDandP>(cam.gameObject);
        // maxZoom 10 equals the orthographic size the camera starts with, and minZoom is half of
        // it.
        W.Set(camCtl, "maxZoom", 10f);
        W.Set(camCtl, "minZoom", 5f);
        W.Set(camCtl, "zoomBoundsRange", 1f);
        W.Set(camCtl, "moveBoundsRange", 1f);
        // defaultZ −10 is the z that LoadingScene.Camera gives the camera.
        W.Set(camCtl, "defaultZ", -10f);
        W.Set(camCtl, "moveArea", new[] { 12f, 16f, 2f, 8f });
        W.Set(camCtl, "cam", cam);
        W.Set(for2, "zoomAndMoveManager", camCtl);

        var ojisan = W.Obj("field_ojisan", null, typeof(BoxCollider2D), typeof(Animator), typeof(field_ojisan)).GetComponent<field_ojisan>();
        ojisan.transform.position = new Vector3(22f, 4f, 0f);
        // The ojisan's collider is a trigger, and its body sprite is a separate child given as
        // obj.
        ojisan.GetComponent<BoxCollider2D>().isTrigger = true;
        W.Set(ojisan, "col", ojisan.GetComponent<BoxCollider2D>());
        W.Set(ojisan, "anim", ojisan.GetComponent<Animator>());
        W.Set(ojisan, "obj", W.Obj("ojisanBody", ojisan.transform, typeof(SpriteRenderer)));
        // he comes with the level-up that clears level 2 (status_level row 3, the one that ends the tutorial)
        gm.levelUpEvent.AddListener((state, index) => { if (index == 3 && !data.saveObj.isOjisanUnlock) ojisan.show(); });

        var subStory = W.Obj("field_subStoryManager", null, typeof(field_subStoryManager)).GetComponent<field_subStoryManager>();

        var posManager = W.Obj("fieldPosManager", null, typeof(fieldPosManager)).GetComponent<fieldPosManager>();
        // Each name is both the child object's name and the posManager member it fills.
        foreach (var wrap in new[] { "firstPosWrap", "secondPosWrap", "thirdPosWrap", "forthPosWrap" })
            W.Set(posManager, wrap, W.Obj(wrap, posManager.transform).transform);

        // ---- the UI and the managers' fields that point into it ----
        UiScene.Build();
        W.Set(gm, "eventSystem", W.N("EventSystem").GetComponent<EventSystem>());
        W.Set(gm, "buyCoinPanel", W.N("buyCoinPanel").GetComponent<buyCoinPanel>());
        W.Set(gm, "storyPanel", W.N("storyPanel").GetComponent<storyPanel>());
        W.Set(gm, "sherePopUp", W.N("sherePopUp").GetComponent<sherePopUp>());
        // hyoukaApp is added to gameManager's own object instead of being taken from the UI.
        W.Set(gm, "hyoukaApp", W.C<hyoukaApp>(gm.gameObject));
        W.Set(gm, "moneyUI", W.N("hasMoney").GetComponent<hasMoney>());
        W.Set(gm, "howGetMoney", W.N("howGetMoney").GetComponent<field_howGetMoney>());
        W.Set(gm, "animateMenuPanels", W.N("animateMenuPanels").GetComponent<animateMenuPanels>());
        W.Set(gm, "shereEventBtn", W.N("shereEventBtn").GetComponent<Button>());
        W.Set(gm, "shereEventTxt", W.N("shereEventTxt").GetComponent<Text>());
        W.Set(gm, "flyerBtn", W.N("flyerBtn"));
        W.Set(gm, "shareWrap", W.N("shareWrap"));
        data.completeObjWrap = W.N("completeObjWrap");
        W.Set(itemManager, "mainBtn", W.N("mainBtns").GetComponent<mainBtns>());
        W.Set(subStory, "showSubStoryPopUp", W.N("showSubStoryPopUp").GetComponent<showSubStoryPopUp>());
        UiScene.Wire();
        // This runs last, after every reference is set.
        W.ActivateRoots();
    }

    /// <summary>
    /// The result has one entry per name, in the same order. For example, Sprites("other/coin_",
    /// "500") loads "other/coin_500".
    /// </summary>
    static Sprite[] Sprites(string prefix, params string[] names)
    {
        var list = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++) list[i] = Resources.Load<Sprite>(prefix + names[i]);
        return list;
    }

    static AudioSource Source(string name, Transform parent)
    {
        return W.Obj(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
    }

    static GameObject Point(string name, Transform parent, Vector2 pos)
    {
        var go = W.Obj(name, parent);
        // The position is a world position built from a Vector2, so z is 0 whatever the parent.
        go.transform.position = pos;
        return go;
    }

    /// <summary>
    /// The default trigger is a 0.5 × 0.5 square. Slots, waiting spots, seats and waiting seats use
    /// it.
    /// </summary>
    static BoxCollider2D Trigger(GameObject go, float size = 0.5f)
    {
        var col = W.C<BoxCollider2D>(go);
        col.isTrigger = true;
        col.size = new Vector2(size, size);
        return col;
    }

    // a balloon that collects play money above a slot or a furniture piece; hidden until it has coins
    static field_itemPosCoinBox Balloon(string name, Transform parent, Vector3 pos, field_coinBox coinBox)
    {
        var go = W.Obj(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(field_itemPosCoinBox));
        go.transform.position = pos;
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        // The balloon's coins are pooled on their own child object, not on the balloon.
        var coins = W.Obj(name + "Coins", go.transform, typeof(Pool));
        var b = go.GetComponent<field_itemPosCoinBox>();
        W.Set(b, "balloonSprite", Resources.Load<Sprite>("other/balloon"));
        W.Set(b, "render", go.GetComponent<SpriteRenderer>());
        W.Set(b, "coinBox", coinBox);
        W.Set(b, "pool", coins.GetComponent<Pool>());
        W.Set(b, "prefab", FieldPrefabs.Load("player/itemPosCoin"));
        // The balloon is deactivated only after its position, collider and references are set.
        go.SetActive(false);
        return b;
    }

    // a toy slot: the spot (trigger), its waiting spot, the tap area shown while placing, the balloon and the way out
    static field_itemPosition Slot(int i, field_itemManager manager, Vector2 pos, field_coinBox coinBox)
    {
        string n = "itemPosition" + i;
        var go = W.Obj(n, manager.transform, typeof(field_itemPosition));
        go.transform.position = pos;
        Trigger(go);
        var waiting = W.Obj(n + "_waiting", go.transform, typeof(fieldPos));
        // For slot 0 at (3, 14), this puts the waiting spot at (4.5, 13.5). The arrow goes to (3,
        // 15), startMove to (3, 13) and the balloon to (3, 15.5).
        waiting.transform.position = pos + new Vector2(1.5f, -0.5f);
        Trigger(waiting);
        var enable = W.Obj(n + "_enablePos", go.transform, typeof(SpriteRenderer));
        var arrow = W.Obj(n + "_arrow", go.transform, typeof(SpriteRenderer));
        arrow.transform.position = pos + new Vector2(0f, 1f);
        var p = go.GetComponent<field_itemPosition>();
        W.Set(p, "playWaitResume", 1f);
        W.Set(p, "waiting", waiting);
        W.Set(p, "startMove", Point(n + "_startMove", go.transform, pos + new Vector2(0f, -1f)).transform);
        W.Set(p, "itemPosManager", manager);
        W.Set(p, "enablePos", enable);
        W.Set(p, "enablePosArrow", arrow);
        W.Set(p, "coinBoxBalloon", Balloon(n + "_balloon", go.transform, pos + new Vector2(0f, 1.5f), coinBox));
        // The customer leaves first to the slot's own x at y 2, then to (−24, 2). For slot 0 that
        // is (3, 2).
        p.finishTransitPos = new[] { Point(n + "_exit0", go.transform, new Vector2(pos.x, 2f)), Point(n + "_exit1", go.transform, new Vector2(-24f, 2f)) };
        return p;
    }

    // table t: plate, two seats, each with its waiting seat and the way in and out
    static field_table Table(int t, field_setFood setFood, Transform waitingPerent, field_itemManager itemManager, field_coinBox coinBox)
    {
        string n = "table" + t;
        // For t = 2, x is 14 and y is 8.
        float x = 4f + 5f * t, y = 8f;
        var go = W.Obj(n, setFood.transform, typeof(SpriteRenderer), typeof(field_table));
        go.transform.position = new Vector3(x, y, 0f);

        var foodGo = W.Obj(n + "_food", go.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator), typeof(field_food));
        foodGo.GetComponent<BoxCollider2D>().isTrigger = true;
        var caution = W.Obj(n + "_caution", foodGo.transform, typeof(SpriteRenderer));
        // The caution mark sits one unit above the plate, as a child of the plate.
        caution.transform.localPosition = new Vector3(0f, 1f, 0f);
        var food = foodGo.GetComponent<field_food>();
        W.Set(food, "countion", caution);
        W.Set(food, "render", foodGo.GetComponent<SpriteRenderer>());
        W.Set(food, "anim", foodGo.GetComponent<Animator>());

        var seats = new field_eat[2];
        for (int s = 0; s < 2; s++)
        {
            // Seat 0 is one unit left of the table and seat 1 one unit right, so table 2 has seats
            // at x 13 and 15.
            float sx = x + (s == 0 ? -1f : 1f);
            // The waiting seat is parented to waitingPerent, not to the table, and sits at y 4
            // below its seat.
            var wait = W.Obj(n + "_waitingPos" + s, waitingPerent, typeof(waitingPos));
            wait.transform.position = new Vector3(sx, 4f, 0f);
            Trigger(wait);

            var seat = W.Obj(n + "_seat" + s, go.transform, typeof(field_eat));
            seat.transform.position = new Vector3(sx, y, 0f);
            Trigger(seat);
            var eat = seat.GetComponent<field_eat>();
            // Each seat keeps a link to its own waiting seat, and its orderLayer is its index 0 or
            // 1.
            eat.beforeObj = wait.GetComponent<waitingPos>();
            eat.orderLayer = s;
            W.Set(eat, "changeLayer", "front");
            W.Set(eat, "nextPos", itemManager);
            W.Set(eat, "coinBox", coinBox);
            // The way in is 1.5 below the seat, so (13, 6.5) for table 2's seat 0.
            W.Set(eat, "beforeTransitPos", new[] { Point(n + "_in" + s, go.transform, new Vector2(sx, y - 1.5f)) });
            // The way out moves outward by 1.5 and up by 2, so table 2's seats leave to (11.5, 10)
            // and (16.5, 10).
            W.Set(eat, "finishTransitPos", new[] { Point(n + "_out" + s, go.transform, new Vector2(sx + (s == 0 ? -1.5f : 1.5f), y + 2f)) });
            seats[s] = eat;
        }

        var table = go.GetComponent<field_table>();
        W.Set(table, "eatPos", seats);
        W.Set(table, "setFoodManager", setFood);
        W.Set(table, "foodscript", food);
        return table;
    }
}

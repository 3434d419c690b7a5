// Stands in for the UI half of the Unity scene "fieldSean": builds the Canvas, its panels and popups in code and sets their serialized fields.
//
// FieldScene wires the managers' UI fields to these objects by W.N(name):
//   gameManager: moneyUI = "hasMoney", howGetMoney = "howGetMoney", buyCoinPanel = "buyCoinPanel", storyPanel = "storyPanel",
//     sherePopUp = "sherePopUp", shereEventBtn = "shereEventBtn", shereEventTxt = "shereEventTxt", flyerBtn = "flyerBtn",
//     animateMenuPanels = "animateMenuPanels", shareWrap = "shareWrap", eventSystem = "EventSystem" (a root made here).
//     (fieldGetMoneyWrap/fieldGetMoney are the field's own, made by FieldScene.)
//   dataManager.completeObjWrap = "completeObjWrap"; field_itemManager.mainBtn = "mainBtns"; field_subStoryManager.showSubStoryPopUp = "showSubStoryPopUp".
//   The "new" badge is FieldPrefabs' "player/newIconPanel" (mainBtns.newIcon uses it too).
//   UiScene.Defaults(component) fills null serialized UnityEvents/arrays/Lists/strings as Unity's serializer would (usable for gameManager etc.).
// Not built here (managers): hyoukaApp, timeManager, soundManager, admobManager, IAPManager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valsara.lang;

/// <summary>
/// Build must run before Wire. Wire finds storePanel, setGoodsPanel, ojisanPopUp, levelContent,
/// levelUpPanel and levelUpPopUp through W.N, and LevelPages adds its pages under objects that
/// Build created.
/// </summary>
public static class UiScene
{
    /// <summary>
    /// Set is given the objects themselves, so anything a field points at must exist before that
    /// Set call. The few cross-links that can't follow this order are filled later: mainBtns gets
    /// animateMenuPanels after the panels exist.
    /// </summary>
    public static void Build()
    {
        // The EventSystem is its own root, outside the Canvas. The parent/child naming pass at the
        // end of Build walks only the Canvas, so it gets no "parent/child" entry.
        W.Obj("EventSystem", null, typeof(EventSystem));
        // Every other object in Build hangs under this Canvas, directly (through c) or deeper.
        var root = W.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(uiTauchDelegate));
        var c = root.transform;

        // dialogs first: their Awake sets the singletons the rest calls
        var yn = Add<yesNobox>(Go("yesNobox", c));
        // The yes/no text and both buttons sit under this wrap, and the wrap itself is handed to
        // yesNobox as "wrap".
        var ynWrap = Go("yesNoWrap", yn.transform);
        var yes = Btn("yesBtn", ynWrap.transform, "Yes");
        var no = Btn("noBtn", ynWrap.transform, "No");
        // Label(yes) and Label(no) fetch the "Text" child that Btn made, so the dialog can rewrite
        // the button captions.
        Set(yn, "wrap", ynWrap, "mainTxt", Txt("yesNoTxt", ynWrap.transform), "Ybtn", yes, "NBtn", no, "YbtnTxt", Label(yes), "NbtnTxt", Label(no));

        // The nikonikoText line spawner is a child of commentManager, and commentManager gets it
        // back as its "nikonikoText" field.
        var cm = Add<commentManager>(Go("commentManager", c));
        var nk = Add<nikonikoText>(Go("nikonikoText", cm.transform));
        // The prefab comes from the "player/nikonikoTextPrefab" path, so whatever registers that
        // path has to run before Build.
        Set(nk, "prefab", Resources.Load<GameObject>("player/nikonikoTextPrefab"), "myTransForm", nk.transform, "canvas", root);
        // Sprites("comment_icon", 8) yields comment_icon0 through comment_icon7. txtColor also
        // holds eight colours.
        Set(cm, "nikonikoText", nk, "sprites", Sprites("comment_icon", 8),
            "txtColor", new[] { Color.white, Color.black, new Color(1, 0, 0, 1), new Color(0, 0, 1, 1), new Color(0, 1, 0, 1), new Color(1, 0.92f, 0.016f, 1), new Color(0, 1, 1, 1), new Color(1, 0, 1, 1) });

        // money counter and the "+N" effect
        var hm = Add<hasMoney>(Go("hasMoney", c));
        // The money text starts at "0".
        Set(hm, "moneyUI", Txt("moneyTxt", hm.transform, "0"), "anim", W.C<Animator>(hm.gameObject));
        var hg = Add<field_howGetMoney>(Go("howGetMoney", c));
        Set(hg, "getMoneyUI", Txt("howGetMoneyTxt", hg.transform), "anim", W.C<Animator>(hg.gameObject));

        // main buttons (the drawer stays open: isOpenMenu true)
        var mb = Add<mainBtns>(Go("mainBtns", c));
        // Buttons given a nonzero id and an empty label get a langTxtLoader on their Text child
        // (see Btn). Buttons with a literal label such as "Menu" keep that text. The mainBtns
        // object gets its Animator here, but its animateMenuPanels field is only set near the end
        // of Build, once that panel exists.
        Set(mb, "anim", W.C<Animator>(mb.gameObject), "isOpenMenu", true, "newIcon", Resources.Load<GameObject>("player/newIconPanel"),
            "menuBtn", Btn("menuBtn", mb.transform, "Menu"),
            "levelPanelBtn", Btn("levelPanelBtn", mb.transform, "", 140), "storeBtn", Btn("storeBtn", mb.transform, "", 142),
            "charaPanelBtn", Btn("charaPanelBtn", mb.transform, "", 139), "storyPanelBtn", Btn("storyPanelBtn", mb.transform, "", 141),
            "flyerPanelBtn", Btn("flyerBtn", mb.transform, "", 138), "buyCoinBtn", Btn("buyCoinBtn", mb.transform, "Coins"),
            "infoPanelBtn", Btn("infoPanelBtn", mb.transform, "Info"));

        // calling customers: the add button fills the bar
        var ac = Add<clickAddChara>(Go("clickAddChara", c));
        var addBtn = Btn("addCharaBtn", ac.transform, "Call");
        addBtn.image.sprite = Sprite("add_chara_btn");
        // The call button is wired straight to clickAddChara.add. No other script adds this
        // listener.
        addBtn.onClick.AddListener(ac.add);
        var bar = Go("progressBar", ac.transform);
        var fill = Img("progressBarFill", bar.transform).rectTransform;
        // The fill starts at 200 by 20. Its RectTransform goes to clickAddChara as
        // progressBarRectTransform, and the bar's root goes as progressBarParent.
        fill.sizeDelta = new Vector2(200, 20);
        var mini = Add<miniObj_clickAddChara>(Go("miniObj_clickAddChara", c));
        var miniImg = Img("miniChara", mini.transform, "mini_chara");
        var miniNew = Txt("miniNew", mini.transform, "NEW").gameObject;
        // The NEW marker is built visible and hidden at once. It is still handed to
        // miniObj_clickAddChara as newObj, which can show it later.
        miniNew.SetActive(false);
        // Anim registers "showAnime" with a 2-second delay and the message "finishAnime" on this
        // object's Animator.
        Set(mini, "render", miniImg, "newObj", miniNew, "txt", Txt("miniTxt", mini.transform).gameObject,
            "anim", Anim(mini.gameObject, "showAnime", 2f, "finishAnime"));
        var acTime = Txt("addCharaTimeTxt", ac.transform);
        var acUp = Txt("reaCharaUpTxt", ac.transform, "UP");
        // The timer and "UP" texts start hidden. clickAddChara receives them as timeTxt and
        // reaCharaUpTxt.
        acTime.gameObject.SetActive(false);
        acUp.gameObject.SetActive(false);
        // The auto-click sprite lists hold names, not Sprite objects. The "flyerBtn" passed to W.N
        // is the button made in the mainBtns block above, so that block must stay before this one.
        Set(ac, "progressBarParent", bar, "progressBarRectTransform", fill, "miniObj", mini, "addCharaBtn", addBtn, "addCharaBtnRender", addBtn.image,
            "freeAutoClcikSprite", new[] { "flyer_free_btn_0", "flyer_free_btn_1" }, "buyAutoClcikSprite", new[] { "flyer_buy_btn_0", "flyer_buy_btn_1" },
            "flyerBtn", W.N("flyerBtn"), "reaCharaUpTxt", acUp, "timeTxt", acTime, "btnAnimateTime", 0.3f);

        // flyer animation
        var fa = Add<flyerAnime>(Go("flyerAnime", c));
        var faBg = Img("flyerBlackBg", fa.transform).gameObject;
        Set(fa, "freeSprites", new[] { "flyer_free_0", "flyer_free_1" }, "buySprites", new[] { "flyer_buy_0", "flyer_buy_1" }, "animeSpeed", 0.2f,
            "loopCount", 10, "freeRender", Img("flyerFree", fa.transform), "buyRender", Img("flyerBuy", fa.transform), "blackBg", faBg);
        // The black background and both flyer images are built first, so they can go into
        // flyerAnime's fields. Only then are they hidden, the images by their names.
        faBg.SetActive(false);
        W.N("flyerFree").SetActive(false);
        W.N("flyerBuy").SetActive(false);

        var ojs = Add<ojisanStatusUI>(Go("ojisanStatusUI", c));
        var ojsWrap = Go("ojisanStatusWrap", ojs.transform);
        // ojisanStatusUI gets only its wrap and the time text. ojisanPopUp receives this component
        // later as statusUI.
        Set(ojs, "wrap", ojsWrap, "txt", Txt("ojisanTimeTxt", ojsWrap.transform));

        var ss = Add<screenShotBtn>(Go("screenShotBtn", c, true, typeof(Image), typeof(Button)));
        // imgWrap is a sibling under the Canvas, not a child of the button.
        Set(ss, "btn", ss.GetComponent<Button>(), "imgWrap", Go("screenShotImgWrap", c));

        var shareEvent = Btn("shereEventBtn", c);
        Txt("shereEventTxt", shareEvent.transform);
        Go("shareWrap", c);

        // popups that the panels point at
        var pool = Go("popUpPool", c, false);
        // The shared popUp starts inactive. Each content built by Contents below gets this same
        // popUp as its "popUp" field.
        var pu = Add<popUp>(Go("popUp", c, false));
        var hmw = Go("hasMoneyWrap", pu.transform);
        // popUp is also handed the pool, and its close button gets language id 90, like every
        // Close button in Build.
        Set(pu, "inner", Go("inner", pu.transform), "btn", Btn("closeBtn", pu.transform, "Close", 90), "pool", pool,
            "hasMoneyWrap", hmw, "hasMoneyTxt", Txt("hasMoneyTxt", hmw.transform));

        // These contents are created inside the inactive pool, not under popUp. Their "popUp"
        // field points back at pu.
        var ip = Contents<createItemPopUp>("createItemPopUp", pool.transform, pu);
        var ipScroll = W.C<ScrollRect>(Go("charaRect", ip.transform));
        var ipContent = Go("content", ipScroll.transform);
        // The ScrollRect scrolls the "content" child, and the six chara wraps are placed inside
        // it.
        ipScroll.content = ipContent.GetComponent<RectTransform>();
        // Each CharaIcon pairs a background image "charaWrapN" with a "chara" image inside it. The
        // array has six entries.
        var charaIcons = new createItemPopUp.CharaIcon[6];
        for (int i = 0; i < charaIcons.Length; i++)
        {
            var wrap = Img("charaWrap" + i, ipContent.transform);
            charaIcons[i] = new createItemPopUp.CharaIcon { wrap = wrap, chara = Img("chara", wrap.transform) };
        }
        // These sprites come from "player/ui/" through Sprite: chara_icon_bg and chara_unknown.
        Set(ip, "chara", charaIcons, "charaRect", ipScroll, "iconSprite", Sprite("chara_icon_bg"), "charaDefaultSprite", Sprite("chara_unknown"));
        var fp = Contents<createFoodPopUp>("createFoodPopUp", pool.transform, pu);
        // Contents skips the buyBtn field for createFoodPopUp. This popup gets the same child
        // instead, as a GameObject in its "btn" field, found by the name "buyBtn".
        W.Set(fp, "btn", fp.transform.Find("buyBtn").gameObject);
        var ip2 = Contents<createItemPopUpFor2>("createItemPopUpFor2", pool.transform, pu);
        var inp = Contents<createInteriorPopUp>("createInteriorPopUp", pool.transform, pu);
        // The chara popup is built directly, not through Contents, so it has no price, buy button
        // or situation sprites. Its extra button is a share button.
        var cp = Add<createCharaPopUp>(Go("createCharaPopUp", pool.transform));
        var cpShare = Btn("shareBtn", cp.transform, "Share");
        Set(cp, "popUp", pu, "nameTxt", Txt("nameTxt", cp.transform), "discTxt", Txt("discTxt", cp.transform), "sprite", Img("sprite", cp.transform),
            "shareBtn", cpShare, "shareBtnTxt", Label(cpShare));

        // The share popup and the sub-story popup both start inactive under the Canvas, outside
        // popUpPool.
        var sp = Add<sherePopUp>(Go("sherePopUp", c, false));
        var spShare = Btn("shareBtn", sp.transform, "OK");
        Set(sp, "closeBtn", Btn("closeBtn", sp.transform, "Close", 90), "shareBtn", spShare,
            "shareTxtRender", Label(spShare), "balloonTxtRender", Txt("balloonTxt", sp.transform));

        var ssp = Add<showSubStoryPopUp>(Go("showSubStoryPopUp", c, false));
        var sspShow = Btn("shareBtn", ssp.transform, "Read");
        // The sub-story popup reuses the field names of the share popup. Its "shareBtn" is the
        // "Read" button.
        Set(ssp, "closeBtn", Btn("closeBtn", ssp.transform, "Close", 90), "shareBtn", sspShow,
            "showStoryBtnTxt", Label(sspShow), "balloonTxtRender", Txt("balloonTxt", ssp.transform));

        // panels, each opened by animateMenuPanels through its inner object
        var amp = Add<animateMenuPanels>(Go("animateMenuPanels", c));
        // The dim background behind the menu panels starts hidden. It is given to
        // animateMenuPanels at the end of Build.
        var blackBg = Img("blackBg", amp.transform);
        blackBg.gameObject.SetActive(false);
        // Every menu panel root below is a child of animateMenuPanels.
        var pt = amp.transform;

        // The level-up popup sits under the Canvas, not under the panels. It starts inactive.
        var lpu = Add<levelUpPopUp>(Go("levelUpPopUp", c, false));
        // Its background is a separate sibling under the Canvas, not inside the popup, so it is
        // hidden on its own.
        var lpuBg = Img("levelUpPopUpBg", c);
        lpuBg.gameObject.SetActive(false);
        var lpuStory = Btn("storyBtn", lpu.transform, "Story");
        // The popup gets the menu panels as "panels", so its story button can reach them.
        Set(lpu, "clearGoalTxt", Txt("clearGoalTxt", lpu.transform), "anim", Anim(lpu.gameObject, "showPopUp", 0.5f, "endStartAnime"),
            "close", Btn("closeBtn", lpu.transform, "Close", 90), "bg", lpuBg.gameObject, "storyBtn", lpuStory,
            "storyBtnTxt", Label(lpuStory), "panels", amp);

        // store (with the set-goods list inside its inner)
        var store = Add<storePanel>(Go("storePanel", pt));
        var storeInner = Go("storeInner", store.transform, false);
        var si = storeInner.transform;
        // Ad icons go in a hidden wrap. There is exactly one ad icon, passed as a one-element
        // array.
        var ads = Go("adPrefabWrap", si, false);
        var ad = Add<menuPanelAdIcon>(Go("adIcon0", ads.transform, false, typeof(Image), typeof(Button)));
        Set(ad, "btn", ad.GetComponent<Button>(), "render", ad.GetComponent<Image>());
        // Each icon list is sized from its per-language data asset. If status_item has 12 rows,
        // for example, twelve itemIcon0..itemIcon11 are built. storeAndSetGoodsInner is added to
        // the existing storeInner rather than to a new object.
        Set(store, "wrap", storeInner, "backBtn", Btn("storeBackBtn", si, "Close", 90), "animateMenuPanels", amp, "type", panelName.store,
            "popUp", ip, "itemPrefab", Icons<menuPanelIcons>("itemIcon", si, Rows<status_item>("item")),
            "interiorPopUp", inp, "interiorPrefab", Icons<menuPanelIcons>("interiorIcon", si, Rows<status_interior>("interior")),
            "popUpFood", fp, "foodPrefab", Icons<menuPanelIcons>("foodIcon", si, Rows<status_food>("food")),
            "popUp2", ip2, "itemPrefab2", Icons<menuPanelIcons>("item2Icon", si, Rows<status_itemFor2>("item2")),
            "adSepareter", Go("adSepareter", si, false), "adPrefabWrap", ads, "storeAndSetGoodsInner", Add<storeAndSetGoodsInner>(storeInner),
            "adPrefab", new[] { ad });
        var sg = Add<setGoodsPanel>(Go("setGoodsPanel", si));
        // The set-goods list gets as many icons as the store's item list, since both read the
        // "item" asset.
        var setIcons = new menuPanelIconsSetItem[Rows<status_item>("item")];
        for (int i = 0; i < setIcons.Length; i++)
        {
            // Unlike the icons made by Icons, these start inactive as a whole, and their "item"
            // field is the icon's own GameObject.
            var ic = Add<menuPanelIconsSetItem>(Go("setItemIcon" + i, sg.transform, false, typeof(Image), typeof(Button)));
            Set(ic, "iconWrap", ic.gameObject, "script", ic, "item", ic.gameObject, "btn", ic.GetComponent<Button>(), "ItemSprite", Img("icon", ic.transform),
                "setNowItem", Txt("setNow", ic.transform, "SET").gameObject);
            // ic is declared inside the loop body, so each lambda captures its own icon rather
            // than the last one.
            ic.btn.onClick.AddListener(() => ic.clickIcon(0));
            setIcons[i] = ic;
        }
        // The completeChara prefab is loaded by path, so it must already be registered when Build
        // runs.
        Set(sg, "animateMenuPanels", amp, "popUp", ip, "popUp2", ip2, "completeCharaPrefab", Resources.Load<GameObject>("player/completeChara"),
            "itemPrefab", setIcons);

        // chara collection
        var chp = Add<charaPanel>(Go("charaPanel", pt));
        var charaInner = Go("charaInner", chp.transform, false);
        // The chara panel gets one icon per row of the "chara" asset, and the two count texts are
        // filled by charaPanel.
        Set(chp, "wrap", charaInner, "backBtn", Btn("charaBackBtn", charaInner.transform, "Close", 90), "animateMenuPanels", amp, "type", panelName.chara,
            "popUp", cp, "charaPrefab", Icons<menuPanelIcons>("charaIcon", charaInner.transform, Rows<status_chara>("chara")),
            "getCharaCount", Txt("getCharaCount", charaInner.transform), "totalCharaCount", Txt("totalCharaCount", charaInner.transform),
            "inner", Add<charaPanel_inner>(charaInner));

        // story gallery and reader
        var stp = Add<storyPanel>(Go("storyPanel", pt));
        var storyInner = Go("storyInner", stp.transform, false);
        // the later sibling is drawn on top: main first shown, each tab tap moves the shown one to the back (subStoryPanel.clickPanel)
        var subWrap = Go("subStoryWrap", storyInner.transform);
        var mainWrap = Go("mainStoryWrap", storyInner.transform);
        // The story reader is built under the Canvas, not inside the panel, so it can stay open
        // while the panel is hidden.
        var bord = StoryBord(c);
        var blackView = Img("storyBlackView", c);
        blackView.gameObject.SetActive(false);
        // Main story icons are counted by Stories, which takes the highest id plus one, not the
        // row count.
        Set(stp, "wrap", storyInner, "backBtn", Btn("storyBackBtn", storyInner.transform, "Close", 90), "animateMenuPanels", amp, "type", panelName.story,
            "storyBord", bord, "storyPrefab", Icons<storyPanelIcons>("storyIcon", mainWrap.transform, Stories("story/main")),
            "getStoryCount", Txt("getStoryCount", storyInner.transform), "blackView", blackView, "inner", Add<storyPanel_inner>(storyInner));
        // outside the inner (which starts hidden): its Awake must follow sub-story unlocks and reads from the start
        var ssub = Add<subStoryPanel>(Go("subStoryPanel", stp.transform));
        // One tab button switches between the two wraps, listed main then sub.
        Set(ssub, "storyPanel", stp, "changePanelBtns", new[] { Btn("storyTabBtn", storyInner.transform, "Main/Sub") },
            "changePanelWraps", new[] { mainWrap, subWrap }, "totalStoryCount", Txt("totalStoryCount", storyInner.transform),
            "storyPrefab", Icons<storyPanelIcons>("subStoryIcon", subWrap.transform, Stories("story/sub")));

        // level goals (pages are added in Wire, from dataManager.levelState)
        var lvp = Add<levelUpPanel>(Go("levelUpPanel", pt));
        // The level panel's inner is named "levelPanel", and that is the name animateMenuPanels
        // receives as levelPanel.
        var levelInner = Go("levelPanel", lvp.transform, false);
        var scroll = W.C<ScrollRect>(Go("levelScroll", levelInner.transform));
        // The pages built in LevelPages go under "levelContent", which is this ScrollRect's
        // content.
        scroll.content = Go("levelContent", scroll.transform).GetComponent<RectTransform>();
        // levelPanel_Inner lives on the inner, and its wrap points back at the levelUpPanel.
        W.Set(Add<levelPanel_Inner>(levelInner), "wrap", lvp);
        Set(lvp, "wrap", levelInner, "backBtn", Btn("levelBackBtn", levelInner.transform, "Close", 90), "animateMenuPanels", amp, "type", panelName.level,
            "parent", levelInner, "nowCountTxt", Txt("nowLevelTxt", levelInner.transform), "totalCountTxt", Txt("totalLevelTxt", levelInner.transform),
            "scrollRect", scroll, "levelUpPopUp", lpu);

        // free flyer
        var fyp = Add<flyerPanel>(Go("flyerPanel", pt));
        var flyerInner = Go("flyerInner", fyp.transform, false);
        var fi = flyerInner.transform;
        // The countdown wrap starts hidden, and its time text is flyerPanel's timeTxt.
        var cd = Go("flyerCountDown", fi, false);
        var buyBtn = Btn("flyerBuyBtn", fi, "Buy");
        // flyerPanel is linked to clickAddChara and flyerAnime, which were made earlier under the
        // Canvas.
        Set(fyp, "wrap", flyerInner, "backBtn", Btn("flyerBackBtn", fi, "Close", 90), "animateMenuPanels", amp, "type", panelName.flyer,
            "clickAddCharaBtn", ac, "freeBtn", Btn("flyerFreeBtn", fi, "Free"), "freeBtnNowLoading", Txt("freeBtnLoading", fi, "Loading").gameObject,
            "buyBtn", buyBtn, "buyBtnTxt", Label(buyBtn), "buyBtnNowLoading", Txt("buyBtnLoading", fi, "Loading").gameObject,
            "timeTxt", Txt("flyerTimeTxt", cd.transform), "countDownGameObj", cd, "inner", Add<flyerPanelInner>(flyerInner), "flyerAnime", fa);
        // The loading texts are built inside the Set call and then hidden by name. This works
        // because "freeBtnLoading" and "buyBtnLoading" are unique names.
        W.N("freeBtnLoading").SetActive(false);
        W.N("buyBtnLoading").SetActive(false);

        // settings: sound, version, language
        var inf = Add<infoPanel>(Go("infoPanel", pt, false));
        var it = inf.transform;
        // The three control buttons and their images keep the same order: BGM, SE, Comment. The
        // four sprites are on and off for sound, then on and off for comment.
        var ctl = new[] { Btn("bgmBtn", it, "BGM"), Btn("seBtn", it, "SE"), Btn("commentBtn", it, "Comment") };
        Set(inf, "wrap", inf.gameObject, "backBtn", Btn("infoBackBtn", it, "Close", 90), "animateMenuPanels", amp, "type", panelName.info,
            "appStoreUrlBtn", Btn("appStoreUrlBtn", it, "Review"), "shareBtn", Btn("shareBtn", it, "Share"), "InfoBtn", Btn("inquiryBtn", it, "Contact"),
            "banner1Btn", Btn("banner1Btn", it), "banner2Btn", Btn("banner2Btn", it), "banner1Render", Img("banner1", it), "banner2Render", Img("banner2", it),
            "gameVersion", Txt("gameVersion", it), "controlBtn", ctl, "controlBtnRender", ctl.Select(b => b.image).ToArray(),
            "controlBtnSprite", new[] { Sprite("on_sound"), Sprite("off_sound"), Sprite("on_comment"), Sprite("off_comment") });
        // DropdownTap stands in for the option list, and the caption text is a plain Text child
        // named "Label".
        var dd = Go("langageDropDown", it, true, typeof(Image), typeof(Dropdown), typeof(DropdownTap));
        W.C<Dropdown>(dd).captionText = Txt("Label", dd.transform);
        Add<langageDropDown>(dd);
        // changeLangBtn goes on the button's own GameObject, and its dropDown field points at the
        // langageDropDown added just above.
        W.Set(Add<changeLangBtn>(Btn("changeLangBtn", it, "Change language").gameObject), "dropDown", dd.GetComponent<langageDropDown>());

        // coin shop (only with gameManager.USE_IAP)
        var bcp = Add<buyCoinPanel>(Go("buyCoinPanel", pt));
        var bcInner = Go("buyCoinInner", bcp.transform, false);
        // There are three coin packs. Each has a name, a price, a buy button and a loading text;
        // the loading text is not hidden here.
        var packs = new buyCoinContent[3];
        for (int i = 0; i < packs.Length; i++)
        {
            packs[i] = Add<buyCoinContent>(Go("coinPack" + i, bcInner.transform));
            Set(packs[i], "itemNameTxt", Txt("coinPackName", packs[i].transform), "itemPriceTxt", Txt("coinPackPrice", packs[i].transform),
                "btn", Btn("coinPackBtn" + i, packs[i].transform, "Buy"), "loading", Txt("coinPackLoading", packs[i].transform, "Loading").gameObject);
        }
        Set(bcp, "wrap", bcInner, "backBtn", Btn("buyCoinBackBtn", bcInner.transform, "Close", 90), "animateMenuPanels", amp, "type", panelName.buyCoin,
            "Innner", Add<buyCoinPanel_Inner>(bcInner), "BuyMoneyBtn", Btn("buyMoneyBtn", bcInner.transform, "Buy"), "buyCoinContents", packs);

        // mainBtns was built before animateMenuPanels existed, so its link is set only now.
        W.Set(mb, "animateMenuPanels", amp);
        // animateMenuPanels receives the inner objects, which start hidden, rather than the panel
        // roots. The info panel is the exception: it has no inner.
        Set(amp, "blackBg", blackBg, "store", storeInner, "charaPanel", charaInner, "storyPanel", storyInner, "flyerPanel", flyerInner,
            "levelPanel", levelInner, "infoPanel", inf.gameObject, "buyCoinPanel", bcInner);

        // ojisan's feeding popup (fieldOjisan is set in Wire)
        var ojp = Add<ojisanPopUp>(Go("ojisanPopUp", c));
        var ojWrap = Go("ojisanPopUpWrap", ojp.transform, false);
        var ojBtns = new ojisanPopUp.btnStatus[3];
        // Both arrays line up with the three buttons. Button 1, for example, gets price 60 and
        // time 3, and its own "Text" child as txtRender.
        int[] prices = { 30, 60, 100 }, minutes = { 1, 3, 5 };
        for (int i = 0; i < ojBtns.Length; i++)
        {
            var b = Btn("ojisanBtn" + i, ojWrap.transform, "");
            ojBtns[i] = new ojisanPopUp.btnStatus { price = prices[i], time = minutes[i], btn = b, txtRender = Label(b) };
        }
        // The popup gets the menu as "menu" and the status UI made earlier. Its fieldOjisan is
        // still missing until Wire runs.
        Set(ojp, "btns", ojBtns, "closeBtn", Btn("ojisanCloseBtn", ojWrap.transform, "Close", 90), "objWrap", ojWrap, "menu", amp, "statusUI", ojs);

        // completeObjWrap is only created and hidden here, with no script of its own.
        Go("completeObjWrap", c, false);

        // "parent/child" names too, so "tap createItemPopUp/buyBtn" finds the button wherever its popup sits
        foreach (var t in root.GetComponentsInChildren<Transform>(true))
            if (t.parent != null) W.Named[t.parent.name + "/" + t.name] = t.gameObject;
    }

    // UI fields that point at field/manager objects; the level pages, which follow dataManager.levelState.
    public static void Wire()
    {
        // Wire needs the field and manager objects to be reachable through W.Named, because Find
        // searches only there.
        var store = W.N("storePanel").GetComponent<storePanel>();
        Set(store, "itemManager", Find<field_itemManager>(), "interiorManager", Find<interiorManager>(), "foodManager", Find<field_setFood>(),
            "itemManager2", Find<field_itemManagerFor2>());
        W.Set(W.N("setGoodsPanel").GetComponent<setGoodsPanel>(), "itemManager", Find<field_itemManager>());
        W.Set(W.N("ojisanPopUp").GetComponent<ojisanPopUp>(), "fieldOjisan", Find<field_ojisan>());
        // The level pages depend on dataManager's levelState, so they can only be built once that
        // manager exists.
        LevelPages(Find<dataManager>().levelState);
    }

    // one page per level: a goal icon per goal row, a reward text per release slot
    static void LevelPages(status_level levels)
    {
        // Rows are grouped: each group ends with a row whose goal is complete. run counts the rows
        // before it. For rows [a, b, complete, a, b, c, complete]: pagesInData = 2, goals = 3, and
        // rewards = the smallest release length over both complete rows. Rows after the last
        // complete row never reach goals.
        int pagesInData = 0, goals = 1, run = 0, rewards = int.MaxValue;
        foreach (var p in levels.param)
        {
            if (p.goal != levelDataGoal.complete) { run++; continue; }
            pagesInData++;
            goals = Math.Max(goals, run);
            rewards = Math.Min(rewards, Math.Min(p.release.Length, p.release_count.Length));
            run = 0;
        }
        // With no complete row, rewards stays int.MaxValue, so it is reset to 0 and no reward
        // texts or popup goal objects are built.
        if (rewards == int.MaxValue) rewards = 0;
        // At least three pages are always built, even when the data has fewer.
        int count = Math.Max(3, pagesInData);

        var content = W.N("levelContent").GetComponent<RectTransform>();
        // Each page is given 600 units of width. Three pages make the content 1800 by 400.
        content.sizeDelta = new Vector2(600 * count, 400);
        var pages = new levelUpMenuContents[count];
        for (int k = 0; k < count; k++)
        {
            // Every page gets the same number of goal icons, the largest group found above, even
            // if its own group is shorter.
            var page = Add<levelUpMenuContents>(Go("levelPage" + k, content));
            var inner = Go("inner", page.transform).transform;
            var icons = new levelUpMenuPanelIcon[goals];
            for (int j = 0; j < goals; j++)
            {
                // Icons are named goal<page>_<index>. goal0_2, for example, is the third icon of
                // the first page.
                var ic = Add<levelUpMenuPanelIcon>(Go($"goal{k}_{j}", inner));
                var complete = Go("complete", ic.transform, false);
                // The "complete" object starts hidden, and its meter image follows the language
                // through LangImg.
                Set(ic, "inner", Go("inner", ic.transform), "ItemSprite", Img("icon", ic.transform), "whoTxt", Txt("who", ic.transform),
                    "howCountTxt", Txt("count", ic.transform), "howTxt", Txt("how", ic.transform), "clearTxt", new[] { Txt("clear", ic.transform) },
                    "anim", Anim(ic.gameObject, "showSmallClear", 1f, "finishAnime"), "footer", Go("footer", ic.transform),
                    "completeObj", complete, "completeObjRender", LangImg("meter", complete.transform, "level_meter"));
                icons[j] = ic;
            }
            // The field name "contetns" is the component's own, so it is spelled that way here.
            // The reward texts are named reward0 upward, one per reward slot.
            Set(page, "inner", inner.gameObject, "contetns", icons, "innerBg", LangImg("bg", inner, "level_inner_bg"),
                "completeTxt", Enumerable.Range(0, rewards).Select(j => Txt("reward" + j, inner)).ToArray(),
                "numSprite", new[] { Img("num0", inner), Img("num1", inner) });
            pages[k] = page;
        }
        // The pages array is built in full before being handed over, so levelUpPanel sees all
        // pages at once.
        W.Set(W.N("levelUpPanel").GetComponent<levelUpPanel>(), "LevelIcons", pages);

        var lpu = W.N("levelUpPopUp").GetComponent<levelUpPopUp>();
        var objs = new GameObject[rewards];
        var txts = new Text[rewards];
        // The popup gets one goalObj with one "goalTxt" child per reward slot, matching the page
        // reward texts.
        for (int i = 0; i < rewards; i++)
        {
            objs[i] = Go("goalObj" + i, lpu.transform);
            txts[i] = Txt("goalTxt", objs[i].transform);
        }
        Set(lpu, "showGoalObj", objs, "showGoalTxt", txts);
        // These objects are created after Build's naming pass, so their "parent/child" names are
        // added here. Without this, a name like "goal0_1/count" would have no entry.
        foreach (var t in lpu.GetComponentsInChildren<Transform>(true).Concat(content.GetComponentsInChildren<Transform>(true)))
            if (t.parent != null) W.Named[t.parent.name + "/" + t.name] = t.gameObject;
    }

    /// <summary>
    /// The title and story page are templates parked in the hidden storyPool. The view is given the
    /// pool and both templates.
    /// </summary>
    static storyBord StoryBord(Transform c)
    {
        var sb = Add<storyBord>(Go("storyBord", c, false));
        var pool = Go("storyPool", sb.transform, false).transform;
        var view = Add<storyBord_view>(Go("storyView", sb.transform));

        var title = Add<storyBord_contents>(Go("storyTitle", pool));
        // The title has a single text, used both as its only balloon and as its narration.
        var titleTxt = StoryText("titleTxt", title.transform);
        Set(title, "img", Img("titleImg", title.transform), "imgTransform", title.GetComponent<RectTransform>(),
            "balloons", new[] { new storyBord_contents.balloonStatus { txt = titleTxt } }, "narationTxt", titleTxt);

        var page = Add<storyBord_contents>(Go("storyPage", pool));
        var img = Img("storyImg", page.transform, "story_default");
        // There are eight speech balloons. Each wrap starts inactive, and each has its own
        // storyBord_text child.
        var balloons = new storyBord_contents.balloonStatus[8];
        for (int i = 0; i < balloons.Length; i++)
        {
            var wrap = Go("balloon" + i, page.transform, false);
            balloons[i] = new storyBord_contents.balloonStatus { wrap = wrap.GetComponent<RectTransform>(), txt = StoryText("balloonTxt", wrap.transform) };
        }
        // The page's image RectTransform is passed as imgTransform. The title instead passes its
        // own root's RectTransform.
        Set(page, "img", img, "imgTransform", img.rectTransform, "balloons", balloons, "speed", 0.05f, "narationTxt", StoryText("naration", page.transform));

        var share = Btn("storyShareBtn", sb.transform, "Share");
        var back = Btn("storyCloseBtn", sb.transform, "Close", 90);
        // The storyBord object's Animator is shared: storyBord gets it as shareAnim, and
        // AnimatorBoolView reads its "showShareBtn" bool.
        var anim = W.C<Animator>(sb.gameObject);
        Set(Add<AnimatorBoolView>(sb.gameObject), "anim", anim, "param", "showShareBtn", "target", share.gameObject);
        Set(view, "txtSpeed", 0.05f, "storyContentsTitle", title, "storyContents", new[] { page }, "pool", pool.gameObject,
            "nextBtn", Btn("nextBtn", sb.transform, "Next"), "previousBtn", Btn("previousBtn", sb.transform, "Back"), "storyBord", sb);
        Set(sb, "backBtnObj", back.gameObject, "shareBtn", share, "shareBtnTxt", Label(share),
            "shareAnim", anim, "backBtn", back, "storyView", view);
        // The share button starts hidden. From then on AnimatorBoolView sets its visibility from
        // the bool each frame.
        share.gameObject.SetActive(false);
        return sb;
    }

    /// <summary>
    /// StoryText puts a storyBord_text on the same object as the Text it wraps.
    /// </summary>
    static storyBord_text StoryText(string name, Transform parent)
    {
        var t = Txt(name, parent);
        var st = Add<storyBord_text>(t.gameObject);
        W.Set(st, "storyTxt", t);
        return st;
    }

    // popup contents with a name, text, picture, price and a buy button; they wait in the pool until popUp.init takes them
    static T Contents<T>(string name, Transform pool, popUp pu) where T : popUpContents
    {
        // Every content gets the same set of fields, including four situation sprites, situation0
        // to situation3, loaded through Sprite.
        var ct = Add<T>(Go(name, pool));
        var buy = Btn("buyBtn", ct.transform, "");
        Set(ct, "popUp", pu, "nameTxt", Txt("nameTxt", ct.transform), "discTxt", Txt("discTxt", ct.transform), "priceTxt", Txt("priceTxt", ct.transform),
            "sprite", Img("sprite", ct.transform), "buyBtnTxt", Label(buy), "buyBtnSprite", buy.image,
            "mySituationSprite", Sprites("situation", 4));
        // createFoodPopUp does not get its buyBtn field set; Build gives it the same button
        // through "btn" instead.
        if (typeof(T) != typeof(createFoodPopUp)) W.Set(ct, "buyBtn", buy);
        return ct;
    }

    // icons of a panel's list: the root is the button (off until unlocked), "item" is shown once owned
    static T[] Icons<T>(string prefix, Transform parent, int count) where T : menuPanelIcons
    {
        // Each icon's root is both the button and iconWrap. Its "item" child and the "complete"
        // object inside it start hidden.
        var list = new T[count];
        for (int i = 0; i < count; i++)
        {
            var ic = Add<T>(Go(prefix + i, parent, true, typeof(Image), typeof(Button)));
            var item = Go("item", ic.transform, false);
            Set(ic, "iconWrap", ic.gameObject, "script", ic, "item", item, "btn", ic.GetComponent<Button>(), "ItemSprite", Img("icon", ic.transform),
                "completeObj", Go("complete", item.transform, false), "price", Txt("price", item.transform));
            // Buttons start non-interactable.
            ic.btn.interactable = false;
            // ic is declared inside the loop body, so each listener calls clickIcon(0) on its own
            // icon.
            ic.btn.onClick.AddListener(() => ic.clickIcon(0));
            list[i] = ic;
        }
        return list;
    }

    // rows of a per-language data asset (the store and chara lists have one icon per row)
    static int Rows<T>(string path) where T : UnityEngine.Object
    {
        // The count is 0 if the loaded asset is not a T, or if its "param" value is not an
        // ICollection. The loader is disposed in finally, even when load throws.
        var loader = new langResoucesLoader<T>(path);
        try { return loader.load() is T a && W.Get(a, "param") is System.Collections.ICollection rows ? rows.Count : 0; }
        finally { loader.Dispose(); }
    }

    // story ids run from 0: one icon per id up to the highest
    static int Stories(string path)
    {
        // The count is 0 when the asset is null or has no rows. For ids 0, 1 and 4 it is 5: the
        // highest id plus one, so gaps still get icons.
        var loader = new langResoucesLoader<osumousan_main>(path);
        try { var a = loader.load(); return a == null || a.param.Count == 0 ? 0 : a.param.Max(p => p.id) + 1; }
        finally { loader.Dispose(); }
    }

    /// <summary>
    /// Find returns the first matching component found while enumerating W.Named.Values, or null if
    /// none. Null or destroyed entries are skipped.
    /// </summary>
    static T Find<T>() where T : Component
    {
        foreach (var go in W.Named.Values)
            if (go != null && go.GetComponent<T>() is T c && c != null) return c;
        return null;
    }

    /// <summary>
    /// Add gives the component the same null-filling as components created through Go.
    /// </summary>
    public static T Add<T>(GameObject go) where T : Component
    {
        var c = W.C<T>(go);
        Defaults(c);
        return c;
    }

    // Unity's serializer never leaves a serialized UnityEvent, array, List or string null; do the same for the project's components
    public static void Defaults(object c)
    {
        // Defaults walks from the component's type up through its base types. It stops at the
        // first type outside gameManager's assembly, so Unity's own components get nothing.
        // DeclaredOnly visits each field exactly once, at the level that declares it.
        for (var t = c.GetType(); t != null && t.Assembly == typeof(gameManager).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Readonly fields, [NonSerialized] fields and non-public fields without
                // [SerializeField] are left alone. So are fields that already hold a value; value
                // types are never null, so they are always skipped.
                if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                // Strings become "", arrays become empty arrays of their element type, and List<>
                // fields and concrete UnityEvent types get a new instance. Every other reference
                // type, object references included, stays null.
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if ((ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) || (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract))
                    f.SetValue(c, Activator.CreateInstance(ft));
            }
    }

    /// <summary>
    /// The arguments are name/value pairs. A trailing name with no value makes nameValue[i + 1]
    /// throw.
    /// </summary>
    static void Set(object target, params object[] nameValue)
    {
        for (int i = 0; i < nameValue.Length; i += 2) W.Set(target, (string)nameValue[i], nameValue[i + 1]);
    }

    /// <summary>
    /// The RectTransform comes first, then the requested components. Defaults then runs on every
    /// component on the object, and is a no-op for types outside the project's assembly. The object
    /// is deactivated only after all of this.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true, params Type[] comps)
    {
        var go = W.Obj(name, parent, new[] { typeof(RectTransform) }.Concat(comps).ToArray());
        foreach (var comp in go.GetComponents<Component>()) Defaults(comp);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A langId above 0 attaches a langTxtLoader with that id. With 0, the given text stays as it
    /// is.
    /// </summary>
    static Text Txt(string name, Transform parent, string text = "", int langId = 0)
    {
        var t = W.Label(name, parent, text);
        if (langId > 0) W.Set(W.C<langTxtLoader>(t.gameObject), "meta", new langMeta(langId));
        return t;
    }

    /// <summary>
    /// The language id is applied to the button's child named "Text", so W.Btn's button has to
    /// carry that child, as Label(Button) assumes too.
    /// </summary>
    static Button Btn(string name, Transform parent, string label = null, int langId = 0)
    {
        var b = W.Btn(name, parent, label);
        if (langId > 0) W.Set(W.C<langTxtLoader>(b.transform.Find("Text").gameObject), "meta", new langMeta(langId));
        return b;
    }

    /// <summary>
    /// Label assumes the same "Text" child as Btn.
    /// </summary>
    static Text Label(Button b) => b.transform.Find("Text").GetComponent<Text>();

    /// <summary>
    /// A null sprite name leaves the image's sprite as W.Img made it.
    /// </summary>
    static Image Img(string name, Transform parent, string sprite = null)
    {
        var i = W.Img(name, parent);
        if (sprite != null) i.sprite = Sprite(sprite);
        return i;
    }

    // an image whose sprite follows the language (languageData/sprite/<Lang> holds one of the same name)
    static Image LangImg(string name, Transform parent, string sprite)
    {
        // langSpriteLoader is added to an image that already holds the default sprite.
        var i = Img(name, parent, sprite);
        W.C<langSpriteLoader>(i.gameObject);
        return i;
    }

    /// <summary>
    /// Anim returns the Animator so it can go straight into a Set call.
    /// </summary>
    static Animator Anim(GameObject go, string trigger, float delay, string message)
    {
        // AddEvent is called with the trigger, delay and message unchanged.
        var a = W.C<Animator>(go);
        a.AddEvent(trigger, delay, message);
        return a;
    }

    /// <summary>
    /// Every sprite is loaded under "player/ui/". Sprite("on_sound"), for example, loads
    /// "player/ui/on_sound".
    /// </summary>
    public static Sprite Sprite(string name) => Resources.Load<Sprite>("player/ui/" + name);
    /// <summary>
    /// Sprites("situation", 4) loads situation0, situation1, situation2 and situation3, in that
    /// order.
    /// </summary>
    public static Sprite[] Sprites(string prefix, int n) => Enumerable.Range(0, n).Select(i => Sprite(prefix + i)).ToArray();
}

// Stands in for an animation that shows an object while an Animator bool is on (the story's share button, "showShareBtn").
public class AnimatorBoolView : MonoBehaviour
{
    /// <summary>
    /// Nothing checks that target is assigned; Update uses it every frame.
    /// </summary>
    public Animator anim;
    public string param;
    public GameObject target;

    /// <summary>
    /// Update polls every frame. A missing Animator counts as off, so the target is hidden.
    /// </summary>
    void Update()
    {
        bool on = anim != null && anim.GetBool(param);
        // SetActive is called only when the state differs, so an unchanged bool costs no call.
        if (target.activeSelf != on) target.SetActive(on);
    }
}

// Stands in for a dropdown's option list: each tap picks the next option.
public class DropdownTap : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Each tap moves to the next option, wrapping around: with three options, value 2 becomes 0.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        var d = GetComponent<Dropdown>();
        // A dropdown with no options is left unchanged.
        if (d.options.Count > 0) d.value = (d.value + 1) % d.options.Count;
    }
}

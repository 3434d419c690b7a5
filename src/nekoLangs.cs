/*
 * Central table of the project's localized strings: each static field wraps one numeric langMeta
 * id in a langStringLoader, and getXmlSavePath builds editor asset paths under the XML language
 * root. The class's static initializer creates every field before any of them is first read, so
 * all callers share the same instances. Ids follow no declaration order and some repeat, as 60 and
 * 117 each appear both in a loader and in IAP_LANG_SETTING. The code treats ids only as lookup
 * keys.
 */
using System.IO;
using Valsara.lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プロジェクト側クラス
/// 言語用ファイルです
/// </summary>
public static class nekoLangs
{
    /// <summary>
    /// Ends with a separator, so the first Path.Combine appends the next segment directly; the path
    /// is relative and resolves against the working directory.
    /// </summary>
    public static readonly string XML_ROOT_LANG_PATH = @"Assets/6_xml/Resources/languageData/";

    /// <summary>
    /// Builds the path in two Path.Combine steps: the root joined with the sub-folder that
    /// dataManager.resoucePath holds for the given contentsType, then afterAddStg. For example,
    /// with a hypothetical resoucePath entry "x" and afterAddStg "y.xml", the result is
    /// Assets/6_xml/Resources/languageData/x/y.xml, and on Windows the second join uses a
    /// backslash.
    /// </summary>
    public static string getXmlSavePath(contentsType type, string afterAddStg)
    {
        // The enum is cast to int and used as an index, so every contentsType value passed in must
        // fall within resoucePath; a null element makes Path.Combine throw ArgumentNullException.
        var stg = Path.Combine(XML_ROOT_LANG_PATH, dataManager.resoucePath[((int) type)]);
        // If afterAddStg is an absolute path, Path.Combine discards stg and returns afterAddStg
        // alone; an empty afterAddStg returns stg unchanged.
        return Path.Combine(stg, afterAddStg);
    }

    /// <summary>
    /// Each loader gets its own langMeta, so two fields with the same id still hold separate
    /// objects; langMeta.isSameObj treats them as equal because it compares ids only.
    /// </summary>
    public static readonly langStringLoader SHARE_BTN_TITLE = new langStringLoader(new langMeta(91));
    public static readonly langStringLoader SHARE_GET_COIN_TITLE = new langStringLoader(new langMeta(87));
    public static readonly langStringLoader SHARE_GET_COIN_CONTENT = new langStringLoader(new langMeta(88));
    public static readonly langStringLoader LANG_SHARE_GET_COIN_END = new langStringLoader(new langMeta(89)); 
    public static readonly langStringLoader HYOUKA_BTN_TITLE = new langStringLoader(new langMeta(95));
    public static readonly langStringLoader HYOUKA_GET_COIN_TITLE = new langStringLoader(new langMeta(92));
    public static readonly langStringLoader HYOUKA_GET_COIN_CONTENT = new langStringLoader(new langMeta(93));
    public static readonly langStringLoader HYOUKA_GET_COIN_END = new langStringLoader(new langMeta(94));
    
    /// <summary>
    /// The FLAYER fields are not in id order (20 comes before 18 and 19); declaration order has no
    /// effect because each field stands alone.
    /// </summary>
    public static readonly langStringLoader FLAYER_BUY_BTN_AFTER = new langStringLoader(new langMeta(20));
    public static readonly langStringLoader FLAYER_BUY_BTN_BUY_BEFORE = new langStringLoader(new langMeta(18));
    public static readonly langStringLoader FLAYER_BUY_BTN_BUY_AFTER = new langStringLoader(new langMeta(19));
    public static readonly langStringLoader FLAYER_EMPTY_ITEM = new langStringLoader(new langMeta(61));
    public static readonly langStringLoader FLAYER_SOON_MAX_CHARA = new langStringLoader(new langMeta(64));
    public static readonly langStringLoader FLAYER_SOON_MAX_CHARA_YES = new langStringLoader(new langMeta(65));
    public static readonly langStringLoader FLAYER_SOON_MAX_CHARA_NO = new langStringLoader(new langMeta(66));
    public static readonly langStringLoader FLAYER_3_TIME_FREE = new langStringLoader(new langMeta(67));
    public static readonly langStringLoader FLAYER_3_TIME_FREE_YES = new langStringLoader(new langMeta(68));
    public static readonly langStringLoader FLAYER_3_TIME_FREE_NO = new langStringLoader(new langMeta(69));
    
    public static readonly langStringLoader INFO_GAME_VERSION = new langStringLoader( new langMeta(27));
    
    /// <summary>
    /// Ids in this block are not contiguous: 41, 44, 45, 49, 51, 52 and 55 fall inside its range,
    /// but no field in this class uses them.
    /// </summary>
    public static readonly langStringLoader FOOD = new langStringLoader( new langMeta(3));
    public static readonly langStringLoader ITEM = new langStringLoader( new langMeta(1));
    public static readonly langStringLoader STORY = new langStringLoader( new langMeta(9));
    public static readonly langStringLoader SUB_STORY = new langStringLoader( new langMeta(10));
    public static readonly langStringLoader NEW_ITEM = new langStringLoader( new langMeta(31));
    public static readonly langStringLoader NEW_TABLE = new langStringLoader( new langMeta(32));
    public static readonly langStringLoader NEW_FOOD = new langStringLoader( new langMeta(33));
    public static readonly langStringLoader NEW_INTERIOR = new langStringLoader( new langMeta(34));
    public static readonly langStringLoader LAST_ITEM = new langStringLoader( new langMeta(35));
    public static readonly langStringLoader NEW_ROOM = new langStringLoader( new langMeta(36));
    public static readonly langStringLoader NEW_STORY = new langStringLoader( new langMeta(37));
    public static readonly langStringLoader NEW_SUB_STORY = new langStringLoader( new langMeta(38));
    public static readonly langStringLoader CAT = new langStringLoader( new langMeta(39));
    public static readonly langStringLoader GET_CAT = new langStringLoader( new langMeta(40));
    public static readonly langStringLoader GET_FOOD = new langStringLoader( new langMeta(42));
    public static readonly langStringLoader REA_CAT = new langStringLoader( new langMeta(43));
    public static readonly langStringLoader GET_ITEM = new langStringLoader( new langMeta(46));
    public static readonly langStringLoader TABLE = new langStringLoader( new langMeta(47));
    public static readonly langStringLoader GET_TABLE = new langStringLoader( new langMeta(48));
    public static readonly langStringLoader GET_STORY = new langStringLoader( new langMeta(50));
    public static readonly langStringLoader ALL_CAT = new langStringLoader( new langMeta(53));
    public static readonly langStringLoader GET_ALL_CAT = new langStringLoader( new langMeta(54));
    public static readonly langStringLoader GET_NEW_ROOM = new langStringLoader( new langMeta(56));
    public static readonly langStringLoader FLAYER = new langStringLoader( new langMeta(57));
    public static readonly langStringLoader GET_FLAYER = new langStringLoader( new langMeta(58));
    public static readonly langStringLoader COIN = new langStringLoader( new langMeta(59));

    /// <summary>
    /// The LEVEL_* fields take ids 74 to 86 in a row, with SHOW_STORY placed among them.
    /// </summary>
    public static readonly langStringLoader LEVEL_LEVEL_BEFORE = new langStringLoader( new langMeta(74)); 
    public static readonly langStringLoader LEVEL_LEVEL_AFTER = new langStringLoader( new langMeta(75)); 
    public static readonly langStringLoader LEVEL_LEVEL_ALL_CLEAR = new langStringLoader( new langMeta(76)); 
    public static readonly langStringLoader LEVEL_UNLOCK_ITEM = new langStringLoader( new langMeta(77)); 
    public static readonly langStringLoader LEVEL_UNLOCK_TABLE = new langStringLoader( new langMeta(78)); 
    public static readonly langStringLoader LEVEL_UNLOCK_FOOD = new langStringLoader( new langMeta(79)); 
    public static readonly langStringLoader LEVEL_UNLOCK_LAST_ITEM = new langStringLoader( new langMeta(80)); 
    public static readonly langStringLoader LEVEL_UNLOCK_INTERIOR = new langStringLoader( new langMeta(81)); 
    public static readonly langStringLoader LEVEL_UNLOCK_ROOM = new langStringLoader( new langMeta(82));
    public static readonly langStringLoader LEVEL_UNLOCK_SUB_STORY = new langStringLoader( new langMeta(83));
    public static readonly langStringLoader LEVEL_UNLOCK_STORY = new langStringLoader( new langMeta(84));
    /// <summary>
    /// Sits among the LEVEL_* fields but uses id 132, far outside their 74–86 range; its position
    /// changes no lookup.
    /// </summary>
    public static readonly langStringLoader SHOW_STORY = new langStringLoader( new langMeta(132));
    public static readonly langStringLoader LEVEL_UNLOCK_LAST_STORY = new langStringLoader( new langMeta(85));
    public static readonly langStringLoader LEVEL_GET_COIN = new langStringLoader( new langMeta(86));
    
    /// <summary>
    /// ERR_SCREENSHOT_UNKONW_MSG uses 130 while its neighbours run from 119 to 122, so an id cannot
    /// be inferred from a field's position.
    /// </summary>
    public static readonly langStringLoader SCREENSHOT_MSG = new langStringLoader( new langMeta(119));
    public static readonly langStringLoader SCREENSHOT_BTN_YES = new langStringLoader( new langMeta(120));
    public static readonly langStringLoader SCREENSHOT_BTN_NO = new langStringLoader( new langMeta(121));
    public static readonly langStringLoader ERR_SCREENSHOT_MSG = new langStringLoader( new langMeta(122));
    public static readonly langStringLoader ERR_SCREENSHOT_UNKONW_MSG = new langStringLoader( new langMeta(130));
    
    /// <summary>
    /// The PRESENT fields use consecutive ids 123 to 127.
    /// </summary>
    public static readonly langStringLoader PRESENT_MSG_BEFORE = new langStringLoader(new langMeta(123));
    public static readonly langStringLoader PRESENT_MSG_AFTER = new langStringLoader(new langMeta(124));
    public static readonly langStringLoader PRESENT_BTN_YES = new langStringLoader(new langMeta(125));
    public static readonly langStringLoader PRESENT_BTN_NO = new langStringLoader(new langMeta(126));
    public static readonly langStringLoader PRESENT_GET_COIN = new langStringLoader(new langMeta(127));
    
    /// <summary>
    /// The COMENT ids are not in declaration order: COMENT_UNLOCK_STORY_END (106) follows
    /// COMENT_UNLOCK_SUB_STORY (107).
    /// </summary>
    public static readonly langStringLoader CHARA_POP_UP_SHARE = new langStringLoader(new langMeta(98));
    public static readonly langStringLoader CHARA_ADD_CANT_MORE = new langStringLoader(new langMeta(102));  
    public static readonly langStringLoader ITEM_POP2_CANT_BUY_THIS_TABLE = new langStringLoader(new langMeta(99));
    public static readonly langStringLoader COMENT_HINT_GOHAN1 = new langStringLoader(new langMeta(103));
    public static readonly langStringLoader COMENT_HINT_GOHAN2 = new langStringLoader(new langMeta(104));
    public static readonly langStringLoader COMENT_UNLOCK_STORY = new langStringLoader(new langMeta(105));
    public static readonly langStringLoader COMENT_UNLOCK_SUB_STORY = new langStringLoader(new langMeta(107));
    public static readonly langStringLoader COMENT_UNLOCK_STORY_END = new langStringLoader(new langMeta(106)); 
    
    /// <summary>
    /// Shared labels; ids 90, 62 and 63 appear nowhere else in this class.
    /// </summary>
    public static readonly langStringLoader COMMON_CLOSE = new langStringLoader(new langMeta(90));
    public static readonly langStringLoader COMMON_YES = new langStringLoader(new langMeta(62));
    public static readonly langStringLoader COMMON_NO = new langStringLoader(new langMeta(63));
    
    /// <summary>
    /// Consecutive ids 138 to 142, continued by the POP_UP_BTN block at 143 to 146.
    /// </summary>
    public static readonly langStringLoader BTN_MATATABI = new langStringLoader(new langMeta(138));
    public static readonly langStringLoader BTN_ZUKAN = new langStringLoader(new langMeta(139));
    public static readonly langStringLoader BTN_GOAL = new langStringLoader(new langMeta(140));
    public static readonly langStringLoader BTN_STORY = new langStringLoader(new langMeta(141));
    public static readonly langStringLoader BTN_STORE = new langStringLoader(new langMeta(142));
    
    public static readonly langStringLoader POP_UP_BTN_SET = new langStringLoader( new langMeta(143));
    public static readonly langStringLoader POP_UP_BTN_BUY = new langStringLoader( new langMeta(144));
    public static readonly langStringLoader POP_UP_BTN_DELETE = new langStringLoader( new langMeta(145));
    public static readonly langStringLoader POP_UP_BTN_HAS = new langStringLoader( new langMeta(146));
    
    /// <summary>
    /// Id 60 also opens IAP_LANG_SETTING, so this loader and that array entry point at the same id
    /// through different langMeta objects.
    /// </summary>
    public static readonly langStringLoader ERRO_CANT_CONNECT = new langStringLoader( new langMeta(60));

    /// <summary>
    /// A plain array of langMeta values rather than loaders, ordered 60 and then 111 to 117, so any
    /// code that reads it by position depends on this order. readonly fixes the array reference
    /// only, and its elements can still be reassigned.
    /// </summary>
    public static readonly langMeta[] IAP_LANG_SETTING = new[]
    {
        new langMeta(60),
        new langMeta(111),
        new langMeta(112),
        new langMeta(113),
        new langMeta(114),
        new langMeta(115),
        new langMeta(116),
        new langMeta( 117)
    };
    /// <summary>
    /// Repeats id 117, the last IAP_LANG_SETTING entry, as a separate loader.
    /// </summary>
    public static readonly langStringLoader IAP_THANK_YOU = new langStringLoader( new langMeta( 117));
    
    /// <summary>
    /// The final block uses ids 131 and 133 to 137; id 132 is taken by SHOW_STORY above.
    /// </summary>
    public static readonly langStringLoader COMPLETE_MSG = new langStringLoader(new langMeta(131));
    public static readonly langStringLoader YOU_HAVE_COINS_1 = new langStringLoader(new langMeta(133));
    public static readonly langStringLoader YOU_HAVE_COINS_2 = new langStringLoader(new langMeta(134));
    public static readonly langStringLoader YOU_HAVE_COINS_YES = new langStringLoader(new langMeta(135));
    public static readonly langStringLoader YOU_HAVE_COINS_NO = new langStringLoader(new langMeta(136));
    public static readonly langStringLoader QUIT_GAME = new langStringLoader(new langMeta(137));
}

/*
 * Serializable Unity assets that only hold settings, with no logic: arrays of entries pairing a
 * name, separate iOS and Android URLs and a sprite, social sharing and notification settings, and
 * per-platform build numbers with an update message.
 */
using UnityEngine;

/*ランダムでランダムバナー表示するやつ*/
public class bannerInfo : ScriptableObject {
    /// <summary>
    /// Each entry is edited in the inspector; the arrays may be empty or hold any number of
    /// entries.
    /// </summary>
    public banneContent[] contents;
}
[System.Serializable]
public class banneContent
{
    public string name;
    public string url_iOS;
    public string url_Android;
    public Sprite sprite;
}

/*よく飛んでくるやつ*/
public class bunneyInfo : ScriptableObject {
    public bunnyContent[] cotents;
}
[System.Serializable]
public class bunnyContent
{
    public string name;
    public string url_iOS;
    public string url_Android;
    public Sprite sprite;
}

/*ソーシャル画面のときに表示するやつ*/
[System.Serializable]
public class socialInfo : ScriptableObject {
    public string infoUrl;
    public string shareUrl;
    [Multiline (5)]public string shareTxt;
    public string notificationMsg;
    public int startNotificationLevel;
    public int endNotificationLevel;
    public int notificationHour;
    public bool useShareImg;
}

public class update : ScriptableObject {
    public bool isUnityFirstFil;
    /// <summary>
    /// Build numbers are kept as plain integers, one per platform, so they can be compared
    /// numerically.
    /// </summary>
    public int build_ver_ios;
    public int build_ver_Android;
    [Multiline (5)]public string update_msg;
}

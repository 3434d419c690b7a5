/*
 * Places a column of three icon ads at the right edge of the screen through an Android plugin
 * reached over JNI, and shows an offer wall on request. adInit scales the layout to the screen
 * width, loads the plugin and current activity through gameFeatInit, registers the icons and loads
 * them. The other methods call the plugin and activity fields that gameFeatInit sets, so adInit
 * must run first. Pausing stops the icons, and resuming runs gameFeatInit again.
 */
using UnityEngine;

public class otherAdManager : MonoBehaviour {

    AndroidJavaClass plugin;
    AndroidJavaClass unityPlayer;
    AndroidJavaClass gfAppController;
    AndroidJavaObject activity;

    /// <summary>
    /// Pixel layout values sized for a screen 1980 pixels wide; adInit scales them down on narrower
    /// screens.
    /// </summary>
    int gameFeatIconYOffset = 0;
    int gameFeatIconStartX = 0;
    int gameFeatIconY = 0;
    int gameFeatIconSizeXY = 140;
    int gameFeatMarginRight = 30;
    int gameFeatIconStartY = 175;

    void Awake()
    {
        
    }

    public void adInit()
    {
        // Example: at width 990 the rate is 0.5, so the icon becomes 70, the margin 15 and the
        // start Y 87 (the floor of 87.5).
        if(Screen.width < 1980f)
        {
            float rate = Screen.width / 1980f;
            this.gameFeatIconSizeXY = Mathf.FloorToInt(gameFeatIconSizeXY * rate);
            this.gameFeatIconYOffset = Mathf.FloorToInt(gameFeatIconYOffset * rate);
            this.gameFeatMarginRight = Mathf.FloorToInt(gameFeatMarginRight * rate);
            this.gameFeatIconStartY = Mathf.FloorToInt(gameFeatIconStartY * rate);
        }
        //位置計算
        gameFeatIconStartX = Screen.width - gameFeatIconSizeXY - gameFeatMarginRight;
        gameFeatInit();
        // gameFeatIconY accumulates. The first icon sits at start Y plus offset, and each later
        // one is one icon height plus offset lower: 175, 315 and 455 at full width.
        plugin.CallStatic("setIconAd",
                          activity,
                          gameFeatIconSizeXY,
                          gameFeatIconSizeXY,
                          gameFeatIconStartX,
                          gameFeatIconY += gameFeatIconStartY + gameFeatIconYOffset);
        plugin.CallStatic("setIconAd",
                          activity,
                          gameFeatIconSizeXY,
                          gameFeatIconSizeXY,
                          gameFeatIconStartX,
                          gameFeatIconY += gameFeatIconYOffset + gameFeatIconSizeXY);
        plugin.CallStatic("setIconAd",
                          activity,
                          gameFeatIconSizeXY,
                          gameFeatIconSizeXY,
                          gameFeatIconStartX,
                          gameFeatIconY += gameFeatIconYOffset + gameFeatIconSizeXY);
        plugin.CallStatic("loadIconAd", activity);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            plugin.CallStatic("stopIconAd", activity);
        }
        else
        {
            gameFeatInit();
        }
    }

    /// <summary>
    /// Fetches the current activity from UnityPlayer, then activates the plugin and prepares its
    /// icon ads with text labels off.
    /// </summary>
    void gameFeatInit()
    {
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
        plugin.CallStatic("activateGF", activity, false, true, false);
        plugin.CallStatic("setIconTextDisplay", activity, false);
        plugin.CallStatic("initIconAd", activity);
    }

    public void gameFeatIconSetActive(bool isShow)
    {
        if (isShow)
        {
            plugin.CallStatic("visibleIconAd", activity);
        }
        else
        {
            plugin.CallStatic("invisibleIconAd", activity);
        }
    }

    public void showWall()
    {
        AndroidJavaObject gfAppController = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
        gfAppController.Call("show", activity);
    }
}

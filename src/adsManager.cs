/*
 * Keeps one persistent instance that ties ads to game state once admobManager exists. It pauses
 * game time while a video or interstitial ad is shown and resumes it when either closes. It turns
 * the banner on at once if the saved level has reached gameManager's BannerShowLevel, or else
 * waits for a NeedLevel level-up event.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine.Events;

public class adsManager : MonoBehaviour
{
    public static adsManager instance { get; private set; }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start ()
    {
        // Polls at each frame end until admobManager.instance is set, because the listener and
        // banner calls below need it.
        yield return new WaitForEndOfFrame();
        while(admobManager.instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        admobManager.instance.admobEvent.AddListener(admobEvent);
        if(dataManager.instance.saveObj.nowLevel >= gameManager.instance.BannerShowLevel) {
            admobManager.instance.bannerSetActive(true);
        }else if(dataManager.instance.saveObj.nowLevel < gameManager.instance.BannerShowLevel)
        {
            gameManager.instance.levelUpEvent.AddListener(levelUpEvent);
        }
    }

    void levelUpEvent(levelUpState type, int completeIndex)
    {
        if(type == levelUpState.NeedLevel)
        {
            admobManager.instance.bannerSetActive(true);
        }
    }

    void admobEvent(admob_type type, admob_state state)
    {
        if((type == admob_type.video && state == admob_state.show) || (type == admob_type.interstitial && state == admob_state.show))
        {
            gameManager.instance.stopTime(true);
        }else if((type == admob_type.video && state == admob_state.closed) || (type == admob_type.interstitial && state == admob_state.closed))
        {
            gameManager.instance.stopTime(false);
        }
    }
}

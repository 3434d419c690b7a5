/*
 * Keeps one ad component alive across scenes and forwards interstitial and rewarded-video requests
 * to ADManager.Instance. When a rewarded video completes, it tells listeners through admobEvent.
 * The first instance to wake claims the static instance and survives scene loads. Later copies
 * destroy their own GameObject before doing any setup. Video display goes through isloadedVideo,
 * which asks ADManager whether the ad is ready. When it is not, a load is requested and
 * isLoadedJustShowVideo records that request.
 */
using GoogleMobileAds.Api;
using valsara.common;

using System;
using UnityEngine;


[Serializable]
public class AdmobEvent : UnityEngine.Events.UnityEvent<admob_type, admob_state> { }
public class admobManager : MonoBehaviour {


    bool isTest = false;


    /// <summary>
    /// Invoked with (video, reword) only from the OpenAd callback in showVideo, and only when that
    /// callback reports completion.
    /// </summary>
    [HideInInspector]
    public AdmobEvent admobEvent;

    public static admobManager instance { get; private set; }

    string appID { get { return "ca-app-pub-0000000000000000~0000000000"; } }
    string admobBannerID { get { return "ca-app-pub-0000000000000000/0000000001"; } }
    string admobInterstitialID { get { return "ca-app-pub-0000000000000000/0000000002"; } }
    string admobVideoID { get { return "ca-app-pub-0000000000000000/0000000003"; } }

    string testDeviceID { get { if (!isTest) { return string.Empty; } return "TEST_DEVICE_ID"; } }

    void Awake () {
        if (instance == null) {
            instance = this;
        }else if(instance != this) {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        RequestBanner();
        SetUpVideo();
    }


    /// <summary>
    /// A new video load is requested each time the app resumes (pause is false).
    /// </summary>
    private void OnApplicationPause(bool pause) {
        if (!pause) {
            loadVideo();
        }
    }


    #region バナー

    void RequestBanner() {
    }

    public void bannerSetActive(bool isShow) {
    }
    #endregion
    #region インタースティシャル



    void RequestInterstitial() {

    }

    public void loadInterstitial() {

	}

	public bool isLoadedIntersticial () {
		return true;
	}

	bool isLoadedJustShowInterstitial;

	public void loadInterstitialJustShow () {
		ADManager.Instance.OpenAd ("loadInterstitialJustShow", null);
	}

	public void showInterstitial () {
		ADManager.Instance.OpenAd ("showInterstitial", null);
	}

	#endregion

	#region 動画

	void SetUpVideo () {

	}
    
    void RequestVideo() {
    }

    public bool isloadedVideo() {
		return ADManager.Instance.IsAdReady ("isloadedVideo");
	}

    public void loadVideo() {

        
    }

	bool isLoadedJustShowVideo;

	public void loadVideoJustShow () {
		if (isloadedVideo ()) {
			showVideo ();
		} else {
			// The flag means a second call while the video is still not ready requests no further
			// load.
			if (!isLoadedJustShowVideo) {
                loadVideo();
				isLoadedJustShowVideo = true;
			}
		}		
	}

	public void showVideo () {

		if (isloadedVideo ()) {
			// The reward is reported only when the callback's flag is true, so a video closed
			// early invokes nothing.
			ADManager.Instance.OpenAd ("videofreecoin", complete => { if (complete) admobEvent.Invoke (admob_type.video, admob_state.reword); });
			return;
		}
		loadVideo ();
		isLoadedJustShowVideo = true;

	}
	#endregion
}

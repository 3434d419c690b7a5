/*
 * Exposes the Android UnityAdsClient.Instance through the platform-neutral IUnityAdsClient
 * interface for mediation callers.
 */
using GoogleMobileAds.Android.Mediation.UnityAds;
using GoogleMobileAds.Common.Mediation.UnityAds;

namespace GoogleMobileAds.Mediation
{
    public class UnityAdsClientFactory
    {
        public static IUnityAdsClient UnityAdsInstance()
        {
            return UnityAdsClient.Instance;
        }
    }
}

// Stands in for the Google Mobile Ads Unity plugin and its Unity Ads mediation adapter.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool Initialized { get; private set; }

        public static void Initialize(string appId)
        {
            Initialized = true;
            Debug.Log("MobileAds.Initialize " + appId);
        }
    }
}

namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    public interface IUnityAdsClient
    {
        void SetGDPRConsentMetaData(bool consent);
    }
}

namespace GoogleMobileAds.Android.Mediation.UnityAds
{
    using GoogleMobileAds.Common.Mediation.UnityAds;

    public class UnityAdsClient : IUnityAdsClient
    {
        public static UnityAdsClient Instance { get; } = new UnityAdsClient();

        public bool GDPRConsent { get; private set; }

        public void SetGDPRConsentMetaData(bool consent)
        {
            GDPRConsent = consent;
            Debug.Log("UnityAdsClient.SetGDPRConsentMetaData " + consent);
        }
    }
}

// Stands in for the Google Mobile Ads Unity plugin and its Unity Ads mediation adapter.
namespace GoogleMobileAds.Api
{
    // The game names this namespace only in using lines and calls nothing of it.
    public static class MobileAds { }
}

namespace GoogleMobileAds.Common.Mediation.UnityAds
{
    public interface IUnityAdsClient { }
}

namespace GoogleMobileAds.Android.Mediation.UnityAds
{
    using GoogleMobileAds.Common.Mediation.UnityAds;

    public class UnityAdsClient : IUnityAdsClient
    {
        public static UnityAdsClient Instance { get; } = new UnityAdsClient();
    }
}

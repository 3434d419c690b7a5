// Ad kinds that admobManager.admobEvent reports.
public enum admob_type
{
    all,
    video,
    interstitial,
}

// Ad states that admobManager.admobEvent reports.
public enum admob_state
{
    loaded,
    failedToLoad,
    opened,
    show,
    closed,
    reword,
}

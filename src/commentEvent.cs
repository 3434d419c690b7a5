// Game events that commentManager.showEvent comments on.
public enum commentEvent
{
    buyItem,
    setItem,
    removeItem,
    levelUp,
    flyerStart,
    flyerEnd,
    thanksShare,
    thanksHyouka,
}

// What gameManager.levelUpEvent reports.
public enum levelUpState
{
    levelUp,
    complete,
    NeedLevel,
}

// The device-side save (dataManager.systemSaveObj): timers and the time the app was closed, packed by saveMsgPack.
using System;

[Serializable]
public class systemData
{
    // seconds left; >0 running, -1/-2 finished
    public int freeAddCharaTime;
    public int buyAddCharaTime;
    public int freeFlayerTime;
    public int autoSetFoodTime;
    public int autoSetFoodTargetIdx;

    // DateTime.ToBinary() as text; empty when the app was not closed through a pause
    public string closeAppTime = string.Empty;
    public bool isSaveSuccess;
}

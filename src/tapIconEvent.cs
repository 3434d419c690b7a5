using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// アイコンをタップした際のイベント
/// </summary>
[System.Serializable]
public class tapIconEvent : UnityEvent<menuPanelIcons>
{
}

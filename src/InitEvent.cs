/*
 * Declares serializable UnityEvent subclasses with fixed argument lists, so events carrying these
 * enum and value combinations can be assigned in the Unity inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class NewEvent : UnityEvent<contentsType, int ,bool> { }
[System.Serializable]
public class BuyEvent : UnityEvent<contentsType, int> { }
[System.Serializable]
public class LevelUpEvent : UnityEvent<levelUpState, int> { }
[System.Serializable]
public class LevelStateEvent : UnityEvent<levelDataGoal,int> { }
[System.Serializable]
public class StopTimeEvent : UnityEvent<bool> { }
[System.Serializable]
public class TutorialEvent : UnityEvent<tutorialType, int> { }

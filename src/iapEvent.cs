/*
 * Serializable UnityEvent types: purchase results by IAPType and string, and buy clicks carrying
 * an int.
 */
using UnityEngine.Events;
[System.Serializable] public class iapEvent : UnityEvent<IAPType, string> { }
[System.Serializable] public class iapClickBuyBtnEvent : UnityEvent<int> { }

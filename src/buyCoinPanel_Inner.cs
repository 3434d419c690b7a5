/*
 * Raises myOnEnable every time Unity enables this object. Subscribing and unsubscribing swap one
 * shared delegate field without locks, and OnEnable invokes that field.
 */
using System;
using UnityEngine;


public class buyCoinPanel_Inner : MonoBehaviour
{
    /// <summary>
    /// Starts as a private no-op that no caller can remove, so OnEnable needs no null check.
    /// </summary>
    private Action onEnableHandlers = () =>
    {
    };

    public event System.Action myOnEnable
    {
        add
        {
            System.Action action = this.onEnableHandlers;
            System.Action action2;
            do
            {
                action2 = action;
                // The swap succeeds only if the field still holds what was read; otherwise it
                // retries, so a concurrent subscription is never lost.
                action = System.Threading.Interlocked.CompareExchange(ref this.onEnableHandlers, (System.Action)System.Delegate.Combine(action2, value), action);
            }
            while (action != action2);
        }
        remove
        {
            System.Action action = this.onEnableHandlers;
            System.Action action2;
            do
            {
                action2 = action;
                action = System.Threading.Interlocked.CompareExchange(ref this.onEnableHandlers, (System.Action)System.Delegate.Remove(action2, value), action);
            }
            while (action != action2);
        }
    }

    private void OnEnable()
    {
        this.onEnableHandlers();
    }
}

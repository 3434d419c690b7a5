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
            System.Action current = this.onEnableHandlers;
            System.Action expected;
            do
            {
                expected = current;
                // The swap succeeds only if the field still holds what was read; otherwise it
                // retries, so a concurrent subscription is never lost.
                current = System.Threading.Interlocked.CompareExchange(ref this.onEnableHandlers, (System.Action)System.Delegate.Combine(expected, value), current);
            }
            while (current != expected);
        }
        remove
        {
            System.Action current = this.onEnableHandlers;
            System.Action expected;
            do
            {
                expected = current;
                current = System.Threading.Interlocked.CompareExchange(ref this.onEnableHandlers, (System.Action)System.Delegate.Remove(expected, value), current);
            }
            while (current != expected);
        }
    }

    private void OnEnable()
    {
        this.onEnableHandlers();
    }
}

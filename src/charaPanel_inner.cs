/*
 * Notifies subscribers of myOnEnable each time Unity enables this component. Handlers are combined
 * into one delegate field with a compare-and-swap retry loop, and OnEnable calls it.
 */
using System;
using UnityEngine;


public class charaPanel_inner : MonoBehaviour
{
    /// <summary>
    /// This private empty handler stays inside every combined delegate, so the field never becomes
    /// null.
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
                // If another thread replaced the field after it was read, the loop rereads and
                // removes again, so no update is overwritten.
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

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
            System.Action action = this.onEnableHandlers;
            System.Action action2;
            do
            {
                action2 = action;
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
                // If another thread replaced the field after it was read, the loop rereads and
                // removes again, so no update is overwritten.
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

/*
 * Re-exposes this object's OnEnable and Update as events so another component can react to them.
 * The no-op initial delegates let both run with no subscribers.
 */
using UnityEngine;
using System;

public class flyerPanelInner : MonoBehaviour {

    public event Action myOnEnable { add { onEnable += value; } remove { onEnable -= value; } }
    public event Action myUpdate { add { _update += value; } remove { _update -= value; } }

    private Action onEnable = () => { };
    private Action _update = () => { };
    private void OnEnable() {
        onEnable();
    }

    private void Update() {
        _update();
    }
}

/*
 * Fires myOnEnable whenever enabled; the empty default lambda avoids a null invoke.
 */
using UnityEngine;
using UnityEngine.UI;


public class storeAndSetGoodsInner : MonoBehaviour
{

    public event System.Action myOnEnable = (() => { });
    
    void OnEnable(){
        myOnEnable();
    }
}

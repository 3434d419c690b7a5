/*
 * Keeps one static store listener that survives scene loads and, after the first frame ends,
 * initializes purchases with the game manager's item list if IAP is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using questionaire;

public class IAPManager : MonoBehaviour
{
    public static UnityIAPStoreListener instance { get; private set; }

    void Awake()
    {
        // Only the first Awake creates the listener; later copies reuse it.
        if (instance == null)
        {
            instance = new UnityIAPStoreListener();
        }
        DontDestroyOnLoad(this.gameObject);
    }


    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        if (gameManager.USE_IAP)
        {
            IAPManager.instance.InitializeIAP(gameManager.instance.BuyItemsIAP, null);
        }
    }
}

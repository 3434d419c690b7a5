/*
 * Shows the remaining auto food time as text by polling the save value on the game manager's
 * per-frame update event, and hides itself once that time reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ojisanStatusUI : MonoBehaviour {

    [SerializeField]
    private Text txt;
    [SerializeField]
    private GameObject wrap;
    /// <summary>
    /// -1 never equals a saved time, so the first update always writes the text; a saved 30 gives
    /// 30 != -1.
    /// </summary>
    private int currentTime = -1;
    
    void Awake()
    {
        if(dataManager.instance.systemSaveObj.autoSetFoodTime > 0)
        {
            startTimer();
        }
        else
        {
            wrap.SetActive(false);
        }
    }

    public void startTimer()
    {
        // A positive value means the listener is already registered, so this prevents a double
        // registration.
        if (currentTime > 0) return;
        wrap.SetActive(true);
        gameManager.instance.myUpdate.AddListener(myUpdate);
    }
    void myUpdate()
    {
        if(dataManager.instance.systemSaveObj.autoSetFoodTime != currentTime)
        {//時間取得結果が違っていたら使う
            currentTime = dataManager.instance.systemSaveObj.autoSetFoodTime;
            txt.text =  gameManager.instance.secondToTimeFormat(currentTime);
        }

        if(currentTime <= 0)
        {//現時点での時間が0以下だったら削除して終了
            gameManager.instance.myUpdate.RemoveListener(myUpdate);
            wrap.SetActive(false);
        }
    }
}

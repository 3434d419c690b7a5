/*
 * Sells timed automatic feeding: a button purchase charges coins scaled by table count and starts
 * a countdown coroutine that keeps the feeder running until the saved time runs out. The remaining
 * seconds and chosen button live in systemSaveObj, so loadTimer can credit dishes served while the
 * app was closed or paused and, on first load, restart the countdown. stopTime pauses and resumes
 * that coroutine whenever game time is stopped or restarted.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ojisanPopUp : MonoBehaviour {
    [System.Serializable]public struct btnStatus {
        public int price;
        public int time;
        [Space(10)]public Button btn;
        public Text txtRender;
    }
    /// <summary>
    /// Seconds per served dish, added to fieldSean's EatTime.
    /// </summary>
    static readonly int ONCE_EAT_TIME = 15;
    [SerializeField] btnStatus[] btns;
    [SerializeField,Space(10)] Button closeBtn;
    [SerializeField] field_ojisan fieldOjisan;
    [SerializeField] GameObject objWrap;
    [SerializeField] animateMenuPanels menu;
    [SerializeField] ojisanStatusUI statusUI;
    /// <summary>
    /// Current price per button, refreshed by loadBtnTxt; clickBtn charges from here.
    /// </summary>
    int[] btnPrices;
    Coroutine moveCharaCorutine;
    IEnumerator moveCharaIenumrator;
    private void Awake () {
        // Allocated before loadBtnTxt, which compares against it.
        btnPrices = new int[btns.Length];
        loadBtnTxt();
    }
	private void Start () {
        fieldOjisan.OnClick += clickOjisan;
		closeBtn.onClick.AddListener (() => {
            pageSetActive(false);
		});
        for(int i=0;i < btns.Length;i++){
            int count = i;
            btns[i].btn.onClick.AddListener(()=>{ clickBtn(count);});
        }
        gameManager.instance.stopTimeEvent.AddListener(stopTime);

        // 端末の再起動とかでタイマーをなくさないように
        loadTimer(true);
	}
    private void OnApplicationPause(bool pause) {
        if(pause == false){
            loadTimer();
        }
    }

    private void loadTimer(bool isFirstLoad = false){
        if(dataManager.instance.systemSaveObj.autoSetFoodTime >0){
            // Away time is capped at the remaining feeding time. With 600 seconds away and EatTime
            // 5, 600 / 20 gives 30 dishes.
            var ctoS = Mathf.Clamp(gameManager.instance.closeToOpenSeconds,0,dataManager.instance.systemSaveObj.autoSetFoodTime);
            int eatCount = Mathf.RoundToInt(ctoS / (ONCE_EAT_TIME + fieldSean.instance.EatTime));
            if(0 < eatCount){
                yesNobox.instance.setText("おじさんのエサやり報告\n<size=20>"+eatCount+"</size>皿\nの料理を提供しました","閉じる");
                yesNobox.instance.setActive(true);
                // With a food money value of 10, 30 dishes add 30 * 2 * 5 = 300 coins.
                int fCost = Mathf.RoundToInt(eatCount * 2 * (dataManager.instance.foodState.param[fieldSean.instance.SetFoodManager.FoodID].money/2));
                gameManager.instance.addAndShowMoney(fCost,false);
                // The running coroutine counts down this same field, so this also shortens its
                // remaining time.
                dataManager.instance.systemSaveObj.autoSetFoodTime -= ctoS;
                // ネコちゃんレベルとフードレベル
                dataManager.instance.checkLevelUp(levelDataGoal.chara,eatCount*2,true);
                dataManager.instance.checkLevelUp(levelDataGoal.food,eatCount,true);
            }
            // Only the first load restarts the coroutine; after a pause the existing one is still
            // held.
            if(isFirstLoad){
                startAutoSetFood(dataManager.instance.systemSaveObj.autoSetFoodTargetIdx,dataManager.instance.systemSaveObj.autoSetFoodTime);
            }
        }
    }

    void clickOjisan(){
        pageSetActive(true);
    }

    void clickBtn(int idx){
        if(fieldOjisan.isAnimate){
            return;
        }
        // btnPrices must reflect tableCount; loadBtnTxt refreshes it each time the page opens.
        if(btnPrices[idx]> gameManager.instance.money){
            menu.showMoneyRecommend();
            return;
        }
        soundManager.instance.PlaySe("buy_item",soundManger_clipState.SE);
        gameManager.instance.addAndShowMoney(-btnPrices[idx],false);
        // Button time is in minutes, so 10 becomes 600 seconds.
        startAutoSetFood(idx,btns[idx].time * 60);
    }

    public void startAutoSetFood(int idx,int time){
        pageSetActive (false);
        fieldOjisan.animate(true);
        // Stopping the old run keeps one countdown at a time; a new purchase replaces the
        // remaining time instead of adding to it.
        if(null != moveCharaCorutine){
            StopCoroutine(moveCharaCorutine);
        }
        moveCharaCorutine = StartCoroutine(moveCharaIenumrator = autoSetFood(idx,time));
    }

    IEnumerator autoSetFood(int idx,int time){
        // Saved so loadTimer can resume this run after a restart.
        dataManager.instance.systemSaveObj.autoSetFoodTargetIdx = idx;
        dataManager.instance.systemSaveObj.autoSetFoodTime = time;
        statusUI.startTimer();
        var wfs = new WaitForSeconds(1);
        fieldSean.instance.SetFoodManager.ifNotHasFoodAdd();
        // Ticks once per second until the saved time reaches 0.
        while(0 < dataManager.instance.systemSaveObj.autoSetFoodTime){
            dataManager.instance.systemSaveObj.autoSetFoodTime--;
            yield return wfs;
        }
        fieldOjisan.animate(false);
        fieldSean.instance.SetFoodManager.stopIfNotHasFoodAdd();
        moveCharaCorutine = null;
        moveCharaIenumrator = null;
        // Saves autoSetFoodTime at 0, so loadTimer skips it on the next launch.
        dataManager.instance.saveSystemData();
    }

    void stopTime(bool isStop){
        // Nothing to pause once the countdown has finished and cleared its references.
        if(null == moveCharaIenumrator || null == moveCharaCorutine){
            return;
        }
        if(isStop){
            StopCoroutine(moveCharaIenumrator);
        }else{
            // Restarting the same enumerator continues after its last yield, so the countdown
            // resumes instead of starting over.
            moveCharaCorutine = StartCoroutine(moveCharaIenumrator);
        }
    }

    public void pageSetActive(bool isActive){
        if(isActive){
            loadBtnTxt();
            objWrap.SetActive(true);
        }else{
            objWrap.SetActive(false);
        }
    }

    void loadBtnTxt(){
        var prices = new int[btns.Length];
        for(int i=0;i<btns.Length;i++){
            // Price is the base price times tableCount, so 100 with 3 tables is 300.
            prices[i] = btns[i].price*dataManager.instance.saveObj.tableCount;
            // Labels are rewritten only on change; since btnPrices starts at 0, a computed price
            // of 0 leaves the label as authored.
            if(prices[i] != btnPrices[i]){
                btnPrices[i] = prices[i];
                btns[i].txtRender.text = $"{btns[i].time}分 {btnPrices[i]:#,0}コイン";
            }
        }
    }
}

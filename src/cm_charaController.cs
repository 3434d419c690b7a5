/*
 * Shows a clickable character that walks across the screen once, with its sprite taken from a
 * bunneyInfo asset entry that rotates on each run via PlayerPrefs. Start loads the asset, chooses
 * and saves the entry index, then sends the chara from just off screen through movePositions. A
 * click stops it, shows the effect and money gain, waits, opens the entry's Android URL if one is
 * set, and tears down. destroyObj is the shared teardown, reached from the click coroutine, the
 * chara's finishMoveEvent, or an app resume once a click has started it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class cm_charaController : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// The first element is the chara's first target and the rest are queued after it, so the array
    /// needs at least one element.
    /// </summary>
    [SerializeField] private GameObject[] movePositions = null;
    [SerializeField] private valsara.cm_chara chara = null;
    [SerializeField] private GameObject effect = null;
    [SerializeField] private GameObject fieldGetMoneyWrap = null;
    [SerializeField] private field_howGetMoney fieldGetMoney = null;

    private  Coroutine finishCorutine = null;
    private bunneyInfo info = null;
    private int targetIconCount;
    /// <summary>
    /// PlayerPrefs key holding the index shown last time, which lets the next run move on to the
    /// following entry.
    /// </summary>
    private static readonly string beforeIconCountPrfx = "cm_charaController_beforeIconCount";

    /// <summary>
    /// prefabで生成した際に使用するinit
    /// </summary>
    /// <param name="fieldGetMoneyWrap"></param>
    /// <param name="movePositions"></param>
    public void init(GameObject fieldGetMoneyWrap, field_howGetMoney fieldGetMoney, GameObject[] movePositions)
    {
        this.fieldGetMoneyWrap = fieldGetMoneyWrap;
        this.fieldGetMoney = fieldGetMoney;
        this.movePositions = movePositions;
    }

    private void Awake()
    {
        chara.finishMoveEvent.AddListener(charaMoveFinish);
    }

    private IEnumerator Start()
    {
        //除外コンポーネントをfalse
        chara.gameObject.GetComponent<BoxCollider2D>().enabled= false;
        bunneyInfo info = null;
        yield return StartCoroutine(assetLoader.instance.load<bunneyInfo>("bunney", "bunneyInfo", (pInfo) =>
        {
            info = pInfo;
        }));

        //次に表示するものが見つからなかったら終了
        if (info == null) { yield break; };
        this.info = info;

            // Rotation example: with three contents and a saved index of 2, 2+1=3 is greater than
            // 2, so it wraps to 0. On a first run there is no key, so index 0 is used and saved.
            if (PlayerPrefs.HasKey(beforeIconCountPrfx))
            {
                targetIconCount = PlayerPrefs.GetInt(beforeIconCountPrfx);
                targetIconCount++;
                if (targetIconCount > info.cotents.Length-1)
                {
                    targetIconCount = 0;    
                }
            }
            PlayerPrefs.SetInt(beforeIconCountPrfx, targetIconCount);
        

        if (targetIconCount < 0)
        {
            yield break;//終了
        }
        chara.init(info.cotents[targetIconCount].sprite);
        startMoveChara();

        chara.gameObject.GetComponent<BoxCollider2D>().enabled= true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {

        chara.stopMove();
        chara.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        //位置情報を記録
        var pos = chara.gameObject.transform.position;
        // Raises the money display 1.5 world units above the chara.
        pos.y += 1.5f;
        fieldGetMoneyWrap.transform.position = pos;
        effect.SetActive(true);
        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
        gameManager.instance.addAndShowMoney(gameManager.instance.PresentGetMoney);
        fieldGetMoney.howGetMoney(gameManager.instance.PresentGetMoney);
        // The handle is kept so destroyObj can stop this coroutine and OnApplicationPause can tell
        // that a click happened.
        finishCorutine = StartCoroutine(delayClick());
    }

    private IEnumerator delayClick()
    {
        yield return new WaitForSeconds(1.0f);
        // Waits one second before opening the link and one more after it, and skips both the link
        // and the second wait when url_Android is empty.
        if (!string.IsNullOrEmpty(info.cotents[targetIconCount].url_Android))
        {
            Application.OpenURL(info.cotents[targetIconCount].url_Android);
            yield return new WaitForSeconds(1.0f);
        }

        effect.SetActive(false);
        destroyObj();
    }

    public void charaMoveFinish()
    {
        destroyObj();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        //開発者用
        if (pauseStatus == false && finishCorutine != null)
        {
            destroyObj();
        }
    }

    /// <summary>
    /// 破壊処理
    /// </summary>
    private void destroyObj()
    {
        // Unsubscribes first, so a later finishMoveEvent can't call back into a controller that is
        // being destroyed.
        chara.finishMoveEvent.RemoveListener(charaMoveFinish);
        if (finishCorutine != null) { StopCoroutine(finishCorutine); }
        chara.destroyChara();
        // Puts the chara back at its off-screen start position.
        chara.transform.position = firstLoadPos();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// キャラの移動開始処理
    /// </summary>
    private void startMoveChara()
    {
        //初回はこの位置からスタート
        var count = 0;
        chara.transform.position = firstLoadPos();
        chara.gameObject.SetActive(true);
        chara.startMove(movePositions[count].transform.position);
        //動く先を設定する
        count = 1;
        for (int i = count; i < movePositions.Length; i++)
        {
            chara.addNextPosition(movePositions[i].transform.position);
        }
    }

    /// <summary>
    /// 初回移動位置の設定
    /// </summary>
    /// <returns></returns>
    private Vector3 firstLoadPos()
    {
        //スクリーンの表示のほぼ端っこを指定
        var tmpVec = Vector3.zero;
        // Viewport x 1.1 is just past the right edge and y 0.8 is 80% of the screen height. z is
        // reset to 0 so the chara stays on the 2D plane.
        tmpVec.x = 1.1f;
        tmpVec.y = 0.8f;
        tmpVec = Camera.main.ViewportToWorldPoint(tmpVec);
        tmpVec.z = 0.0f;
        return tmpVec;
    }
}

/*
 * Manages pooled ghost sprites that carry a character from a start point to a target point and
 * then off screen to the left. Create takes a free ghost from the static pool, or loads the prefab
 * when none is free, and setUp shows it at the start point. Once catchChara runs, a per-frame move
 * is registered on gameManager's myUpdate after a short delay. Arrival at the target fires
 * OnPutChara and hides the ghost. goToOutSide then retargets it 30 units left, and a coroutine
 * returns it to the pool once it leaves the camera view. stopTime detaches and reattaches the
 * active move while game time is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class field_interior_ghost : MonoBehaviour
{
  /// <summary>
  /// Pool shared by all ghosts. Entries are deactivated rather than destroyed, and are handed out
  /// again once isUseGhost is false.
  /// </summary>
  public static List<field_interior_ghost> cacheObj = new List<field_interior_ghost>();
  /// <summary>
  /// Each event starts as an empty delegate and is set to null right after it fires, so a reused
  /// ghost never runs handlers left over from an earlier use.
  /// </summary>
  public event System.Action OnEndMove = delegate { };
  public event System.Action OnCatchChara = delegate { };
  public event System.Action OnPutChara = delegate { };

  [SerializeField]
  private SpriteRenderer render;
  [SerializeField]
  private SpriteRenderer charaRender;
  [SerializeField]
  private Transform tfm;
  [SerializeField]
  private Animator anim;

  // フレーム単位で一定数追加する
  private float ADD_ONCE = 0.03f;

  private readonly int ANIM_SHOW = Animator.StringToHash("showGhost");
  private readonly int ANIM_HIDE = Animator.StringToHash("hideGhost");
  private readonly int ANIM_IDLE = Animator.StringToHash("idleGorst");
  /// <summary>
  /// True from setUp until the ghost goes off screen or destroyMe runs; Create only reuses ghosts
  /// where this is false.
  /// </summary>
  private bool isUseGhost = false;
  /// <summary>
  /// Selects both the per-frame move that catchChara registers and the listener that stopTime
  /// removes or re-adds.
  /// </summary>
  private bool isGoToItemAnimation = false;
  private bool isMove = false; // 移動処理を登録しているか

  private int charaID = 0;

  // 出発地点
  private Vector2 startPos;
  // 到着地点
  private Vector2 endPos;


  private float upperMax = 0; // 上向きにどんだけ移動可能距離があるか

  private float downMax = 0; // 下向きにどんだけ移動可能距離があるか

  public static field_interior_ghost Create (int charaID, Vector2 startPos, Vector2 endPos)
  {
    // Takes the first free pooled ghost. If the pool is empty or every ghost is busy, a new
    // instance is created and added to the pool.
    if (cacheObj.Count > 0)
    {
      int index = cacheObj.FindIndex(x => !x.isUseGhost);

      if (index > -1)
      {
        cacheObj[index].setUp(charaID, startPos, endPos);

        return cacheObj[index];
      }
    }

    var fieldObj = Resources.Load<GameObject>($"{dataManager.resoucePath[(int)contentsType.interior]}/prefab/ghost");
    var generatedObj = Instantiate(fieldObj);

    var component = generatedObj.GetComponent<field_interior_ghost>();
    component.setUp(charaID, startPos, endPos);

    cacheObj.Add(component);

    return component;
  }

  /// <summary>
  /// Resets all per-use state, because a pooled instance keeps values from its previous trip.
  /// </summary>
  void setUp (int charaID, Vector2 startPos, Vector2 endPos)
  {
    this.isUseGhost = true;
    this.isGoToItemAnimation = true;
    this.isMove = false;
    this.charaID = charaID;
    this.startPos = startPos;
    this.endPos = endPos;

    // 腰がこれくらいおとすとリアルかな
    this.startPos.y -= 0.1f;

    this.endPos.y -= 0.3f;

    // Hump height is 30% of the lowered start-to-end distance. For example, start (0,1) and end
    // (4,1) become (0,0.9) and (4,0.7), giving a distance of about 4.005 and a height of about 1.2
    // each way.
    this.downMax = Vector2.Distance(this.startPos, this.endPos) * 0.3f;
    this.upperMax = this.downMax;

    // Moved before the object is reactivated, so the show animation starts at the new start point.
    this.tfm.position = this.startPos;

    this.gameObject.SetActive(true);
    this.spriteActive(true);
    this.anim.SetTrigger(ANIM_SHOW);
  }

  void Start ()
  {
    gameManager.instance.stopTimeEvent.AddListener(this.stopTime);
  }

  void stopTime (bool isStop)
  {
    // Nothing is registered until catchChara's delay has passed, and nothing remains registered
    // after arrival.
    if (!this.isUseGhost || !this.isMove) return;

    // Picks the same method that catchChara registered, so removing it really detaches the active
    // move.
    UnityAction move = this.isGoToItemAnimation ? (UnityAction)myUpdateForGotoItem : myUpdateForGotoOutSide;
    if (isStop)
    {
      gameManager.instance.myUpdate.RemoveListener(move);
    }
    else
    {
      gameManager.instance.myUpdate.AddListener(move);
    }
  }

  /// <summary>
  /// アイテム取得後,外に出る時
  /// </summary>
  public void goToOutSide ()
  {
    // The new leg starts where the ghost dropped the character and heads 30 units straight left.
    this.startPos = this.endPos;
    this.endPos = this.endPos + new Vector2(-30f, 0);

    // A smaller factor for the long exit. A distance of 30 gives a height of 6, which takes about
    // 200 frames up and 200 frames down.
    this.downMax = Vector2.Distance(this.startPos, this.endPos) * 0.2f;
    this.upperMax = this.downMax;

    // Makes the next catchChara register the exit move and start the off-screen check instead of
    // the arrival check.
    this.isGoToItemAnimation = false;

    this.spriteActive(true);
    this.anim.SetTrigger(ANIM_SHOW);
  }

  void myUpdateForGotoItem ()
  {
    // The angle is recomputed each frame from the current position, so the drift added by the hump
    // is steered back toward endPos.
    float _angle = Mathf.Atan2(this.endPos.y - this.transform.position.y, this.endPos.x - this.transform.position.x);

    Vector3 calePos = tfm.position;
    calePos.x += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Cos(_angle);
    calePos.y += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Sin(_angle);

    // 波打ってる表現を実装しよう
    if (downMax > 0)
    {
      if (upperMax > 0)
      {
        calePos.y += ADD_ONCE;

        upperMax -= ADD_ONCE;
      }
      else if (0 < downMax)
      {
        calePos.y -= ADD_ONCE;

        downMax -= ADD_ONCE;
      }
    }

    tfm.position = calePos;

    float distance = Vector2.Distance(tfm.position, this.endPos);

    // Counts as arrived within 0.15 units. The listener is removed first, so this frame is the
    // last move call.
    if (distance < 0.15f)
    {
      gameManager.instance.myUpdate.RemoveListener(myUpdateForGotoItem);
      this.isMove = false;
      this.OnPutChara?.Invoke();
      this.OnPutChara = null;

      charaRender.sprite = null;

      // 消える時の処理
      anim.SetTrigger(ANIM_HIDE);
    }
  }

  /// <summary>
  /// Has no arrival test; this leg ends only when _outOfScreenDestroyChara sees the ghost outside
  /// the view.
  /// </summary>
  void myUpdateForGotoOutSide ()
  {
    float _angle = Mathf.Atan2(this.endPos.y - this.transform.position.y, this.endPos.x - this.transform.position.x);

    Vector3 calePos = tfm.position;
    calePos.x += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Cos(_angle);
    calePos.y += fieldSean.instance.GostMoveSpeed * Time.deltaTime * Mathf.Sin(_angle);

    // 波打ってる表現を実装しよう
    if (downMax > 0)
    {
      if (upperMax > 0)
      {
        calePos.y += ADD_ONCE;

        upperMax -= ADD_ONCE;
      }
      else if (0 < downMax)
      {
        calePos.y -= ADD_ONCE;

        downMax -= ADD_ONCE;
      }
    }

    tfm.position = calePos;
  }

  /// <summary>
  /// キャラが画面外に移動したら消す
  /// </summary>
  /// <returns>Destroy chara.</returns>
  IEnumerator _outOfScreenDestroyChara ()
  {
    // 画面の比率と画面外という判定な基準を作りたい
    // 4:3 なので,ワールド座標系になおしつつ，片方の比率を
    // 割り出してから計算する

    float sizeX = 0.25f; // 画面のxサイズ4の1の画面相当の領域を確保しておく
    // Viewport coordinates span 0 to 1 across the camera, so the ghost must pass 0.25 of a screen
    // beyond any edge, below -0.25 or above 1.25.
    float surplusLeft = -sizeX; // これくらい画面外にハミでたらモブを消す
    float surplusRight = 1 + sizeX; // これくらい画面外にハミでたらモブを消す

    // The ghost is checked only every 3 seconds, so it may keep moving for up to 3 seconds past
    // the margin.
    WaitForSeconds delayShort = new WaitForSeconds (3f);

    // 自立して移動処理を続けながら画面外に出たら消すループ動く
    while (true)
    {
      Vector3 viewPos = Camera.main.WorldToViewportPoint(tfm.position);
      viewPos.z = tfm.position.z;

      //カメラ比率で画面外に出たか
      if (viewPos.x <= surplusLeft || viewPos.x >= surplusRight ||
          viewPos.y <= surplusLeft || viewPos.y >= surplusRight)
      {
        this.OnEndMove?.Invoke();
        this.OnEndMove = null;

        // 移動処理を止める
        gameManager.instance.myUpdate.RemoveListener(myUpdateForGotoOutSide);

        // 画面外に移動しきった場合は非アクティブにする
        charaRender.sprite = null;
        this.isGoToItemAnimation = false;
        this.gameObject.SetActive(false);
        // Clearing this last returns the ghost to the pool for Create.
        this.isUseGhost = false;
        break;
      }

      yield return delayShort;
    }
  }

  /// <summary>
  /// Fires OnCatchChara, shows the first walk sprite of charaID, and registers the move after 0.5
  /// seconds.
  /// </summary>
  void catchChara ()
  {
    this.OnCatchChara?.Invoke();
    this.OnCatchChara = null;

    // キャラの見た目を変更
    string spriteKey = dataManager.instance.charaSprite.chara[this.charaID].walkImgName[0];
    charaRender.sprite = dataManager.instance.loadSprite(contentsType.chara, spriteKey);

    StartCoroutine(fieldSean.instance.delay (0.5f, () =>
    {
      // モブに目標地点まで移動してもらう
      this.isMove = true;

      // If time is already stopped when the delay ends, stopTime(true) removes the just-added
      // listener at once, so the ghost waits for the resume.
      if (this.isGoToItemAnimation)
      {
        gameManager.instance.myUpdate.AddListener(this.myUpdateForGotoItem);
      }
      else
      {
        gameManager.instance.myUpdate.AddListener(this.myUpdateForGotoOutSide);
        // キャラが画面外に出たら,キャラを消す
        StartCoroutine(_outOfScreenDestroyChara());
      }
      // 止まっている間なら再開まで動かない
      if (gameManager.instance.isStopTime) this.stopTime(true);
    }));
  }

  /// <summary>
  /// Ends the item leg: fires OnEndMove once and hides both sprites until goToOutSide shows them
  /// again.
  /// </summary>
  void endGoItemAnim ()
  {
    this.OnEndMove?.Invoke();
    this.OnEndMove = null;

    this.spriteActive (false);
  }

  /// <summary>
  /// Returns the ghost to the pool at any point: clears handlers, detaches both moves, stops the
  /// off-screen check and deactivates it.
  /// </summary>
  public void destroyMe()
  {
    this.isUseGhost = false;
    this.isGoToItemAnimation = false;
    this.charaRender.sprite = null;
    this.OnEndMove = null;
    this.OnCatchChara = null;
    this.OnPutChara = null;

    gameManager.instance.myUpdate.RemoveListener(myUpdateForGotoItem);
    gameManager.instance.myUpdate.RemoveListener(myUpdateForGotoOutSide);
    StopAllCoroutines();

    this.anim.SetTrigger(ANIM_IDLE);
    this.gameObject.SetActive(false);
  }

  // ゴーストとキャラを描画を管理する
  void spriteActive (bool isActive)
  {
    // Toggles the child objects of both renderers together, so the ghost never shows without its
    // character slot or the reverse.
    charaRender.gameObject.SetActive (isActive);
    render.gameObject.SetActive (isActive);
  }
}

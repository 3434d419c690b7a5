/*
 * Drives one on-screen character that is shown, moved and hidden again rather than destroyed.
 * Per-frame movement runs in myUpdate, which is subscribed to gameManager's update event only
 * while the object is enabled. It steers toward targetPos and then through the queued waypoints,
 * picking walk or walk-back frames and mirroring them from the direction. startMove gives directed
 * movement as a kinematic trigger, while autoMove runs a coroutine that wanders, idles and reacts
 * to collisions as a dynamic body. A zero targetPos means no target; destroyChara stops the wander
 * and off-screen coroutines, resets through init and hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class chara : paraparaAnime {
	//プロパティ
	[SerializeField]private int charaID;
    public int Money {
    	// Reads live from dataManager, indexed by the serialized charaID, so the value follows
    	// setCharaID.
    	get { return dataManager.instance.charaState.param [charaID].money; }
    }
    public int CharaID {
        get { return charaID; }
    }
    public bool isFocus { get; private set; }
    public List<Vector2> TargetPosPool {
        get { return targetPosPool; }
    }

    private string myID = string.Empty;
    public string MyID { 
        // Reading MyID also marks the character as focused, which blocks the collision reaction
        // and the wander restart; use checkMyID to read without that effect.
        get { isFocus = true; return myID; }
        set { myID = value; }
    }

    public string checkMyID{
        get { return myID; }
    }

    //フィールド変数
    private Vector2 targetPos = new Vector2();
    private List< Vector2 > targetPosPool = new List< Vector2 >();
    private Vector3 movePos = Vector3.zero;
    /// <summary>
    /// Walk durations in seconds; autoMoveLoop picks one of these at random for each wander step.
    /// </summary>
    private float[] autoLoopStopTime = new float[5] {1f, 1.5f, 2f, 2.5f, 3f};//止まる時間
	//コンポーネント
	[SerializeField] protected Transform tfm;
	[SerializeField] protected BoxCollider2D col;
	[SerializeField] protected Rigidbody2D rigid;
    private charaMoveState walkUpOrDown = charaMoveState.walk;
    public bool startDestroy { get; private set; }
    //コルーチン
    private Coroutine autoMoveCoroutine, outOfScreenDestroyCharaCoroutine;
    private bool waitingAnime = false;

	//初期化はここ
	void Awake() {
        // The instance ID gives each character a distinct string ID without a counter.
        myID = gameObject.GetInstanceID().ToString();
        init();
	}

	//オブジェクトが有効になった時に呼ばれる
	void OnEnable()
	{
		// Subscribing here and removing in OnDisable means hidden pooled characters do not move.
		gameManager.instance.myUpdate.AddListener(myUpdate);
	}

	//オブジェクトが無効になった時に呼ばれる
    void OnDisable()
    {
       gameManager.instance.myUpdate.RemoveListener(myUpdate); 
    }

    /// <summary>
    /// Puts the character back to a wandering-ready state: solid dynamic body, unflipped sprite, no
    /// focus and no pending collision reaction.
    /// </summary>
    private void init()
    {
        isFocus = false;
        waitingAnime = false;
        col.isTrigger = false;
        rigid.bodyType = RigidbodyType2D.Dynamic;
        render.sortingLayerName = "under";
        startDestroy = false;
        render.flipX = false;
        isCheckInUpdateUpOrDownAnimeCount = 0;
    }

    //アップデート
    private void myUpdate()
    {
    	if (gameManager.instance.isStopTime)
    	{
    		return; //ストップ
    	}

        // Vector2.zero is the "no target" marker set by stopMove and the wander loop.
        if (targetPos != Vector2.zero)
        {
            isCheckInUpdateUpOrDownAnimeCount += 1;
            charaMoveState charaMoveState = getSpriteTypeWalkAndWalkeBack (targetPos, tfm.position);
            render.flipX = getFlipX (targetPos, tfm.position, walkUpOrDown);
            // The animation restarts only when the vertical direction changes, not every frame.
            if (walkUpOrDown != charaMoveState)
            {
                walkUpOrDown = charaMoveState;
                startAnime(charaMoveState);
            }

            if (targetPosPool.Count > 0)
            {
                var dis = Vector2.Distance(tfm.position, targetPos);
                // Within 0.15 units of the current target, the next queued waypoint becomes the
                // target; the last target is kept until stopMove clears it.
                if (dis < 0.15f)
                {
                    targetPos = targetPosPool[0];
                    targetPosPool.RemoveAt(0);
                }
            }
            float angle = Mathf.Atan2 (targetPos.y - tfm.position.y, targetPos.x - tfm.position.x);
            movePos = tfm.position;
            // Moves at 1.1 units per second along the angle to the target, independent of frame
            // rate.
            movePos.x += 1.1f * Time.deltaTime * Mathf.Cos (angle);
            movePos.y += 1.1f * Time.deltaTime * Mathf.Sin (angle);
            // Depth follows height, e.g. y = 5 gives z = 0.1, so characters higher on screen sit
            // further back.
            movePos.z = tfm.position.y * 0.02f;
            tfm.position = movePos;
        }
    }

	//目標地点への移動を開始
	public void startMove( Vector2 pos ) {
		gameObject.SetActive(true);
        // Directed movement cancels wandering, and the trigger, kinematic body lets the character
        // pass through others on the way.
        stopAutoMove();
        col.isTrigger = true;
        rigid.bodyType = RigidbodyType2D.Kinematic;
		targetPos = pos;
        walkUpOrDown = getSpriteTypeWalkAndWalkeBack (targetPos, tfm.position);
        render.flipX = getFlipX (targetPos, tfm.position, walkUpOrDown);
        startAnime (walkUpOrDown);
    }

    private charaMoveState getSpriteTypeWalkAndWalkeBack(Vector3 goToT,Vector3 nowT)
    {
        // A target above the current position shows the back-facing walk; level or lower shows the
        // front-facing walk.
        return goToT.y > nowT.y ? charaMoveState.walkBack : charaMoveState.walk;
    }

    private bool getFlipX(Vector3 goToT, Vector3 nowT, charaMoveState state)
    {
        // Front-facing frames flip when heading right and back-facing frames flip when heading
        // left, e.g. walk from x = 0 to x = 2 returns true.
        if (state == charaMoveState.walk && goToT.x > nowT.x || state == charaMoveState.walkBack && goToT.x < nowT.x)
        {
            return true;
        }
        return false;
    }

	//目的地への移動を終了
	public void stopMove() {
        // The collider becomes solid again, but the body type is left as it is.
        stopAnime();
        col.isTrigger = false;
        targetPos = Vector2.zero;
	}
    public void addNextPosition(Vector2 pos)
    {
        targetPosPool.Add (pos);
    }

    public void clearAllNextPosition()
    {
        if (targetPosPool.Count > 0) {
            targetPosPool.Clear ();
        }
    }

    public void clearNextLastAndAddPosition(Vector2 pos)
    {
        // With no target, the new point becomes the target and the queue is dropped. With queued
        // points, the last one is replaced, and a one-item queue ends up holding just the new
        // point. With an empty queue, the current target is replaced.
        if (targetPos == Vector2.zero) {
            targetPos = pos;
            clearAllNextPosition ();
        } else if (targetPosPool.Count > 0) {
            if (targetPosPool.Count == 1) {
                clearAllNextPosition ();
                targetPosPool.Add (pos);
            } else {
                targetPosPool.RemoveAt (targetPosPool.Count - 1);
                targetPosPool.Add (pos);
            }
        } else {
            targetPos = pos;
        }
    }

	//キャラ情報の登録
	public void setCharaID( int _charaID ) {
        charaID = _charaID;

        int i = 0;

        // With several idle images one is chosen at random; otherwise index 0 is used.
        if( dataManager.instance.charaSprite.chara[charaID].idleImgName.Length > 1 ) {
            i = Random.Range( 0, dataManager.instance.charaSprite.chara[charaID].idleImgName.Length );
        }

        render.sprite = dataManager.instance.loadSprite( contentsType.chara, dataManager.instance.charaSprite.chara[charaID].idleImgName[i] );
        init();
        tfm.position = new Vector3 (tfm.position.x, tfm.position.y,tfm.position.y * 0.02f);
        // Children tagged "new" are removed when the character is reassigned.
        foreach (Transform item in tfm)
        {
            if (item.tag == "new")
            {
                Destroy(item.gameObject);
            }
        }

	}

    public void loadingInit()
    {
        rigid.bodyType = RigidbodyType2D.Kinematic;
    }

    //自動移動はここ
    public void autoMove() {
        stopMove();
        isFocus = false;
        // waitingAnime enables one collision reaction per wander session.
        waitingAnime = true;
        rigid.bodyType = RigidbodyType2D.Dynamic;
        // Any running wander loop is stopped first so that two loops never steer the same target.
        if (autoMoveCoroutine != null) { StopCoroutine(autoMoveCoroutine); }
        autoMoveCoroutine = StartCoroutine(autoMoveLoop());
    }

    private void stopAutoMove()
    {
        if (autoMoveCoroutine != null)
        {
            StopCoroutine (autoMoveCoroutine);
        }
    }

    //止まるタイミング
    private int isCheckInUpdateUpOrDownAnimeCount = 0;
    private IEnumerator autoMoveLoop() {
        while(true) {
            // Waiting one frame lets stopMove and the body-type change take effect before the
            // first target is set.
            yield return null;
            // Each wander step aims at a random point up to 5 units away on each axis.
            targetPos.x = tfm.position.x + Random.Range( -5f, 5f );
            targetPos.y = tfm.position.y + Random.Range( -5f, 5f );

            walkUpOrDown = getSpriteTypeWalkAndWalkeBack (targetPos, tfm.position);
            render.flipX = getFlipX (targetPos, tfm.position, walkUpOrDown);
            startAnime (walkUpOrDown);

            // Walks for 1 to 3 seconds, stops, and then idles for 8 to 20 seconds before the next
            // step.
            yield return new WaitForSeconds(autoLoopStopTime[Random.Range(0, autoLoopStopTime.Length)]);
            targetPos = Vector2.zero;
            stopAnime();
            yield return new WaitForSeconds(Random.Range(8f, 20f));
        }
    }

    public void setLayer( int i ) {
        render.sortingOrder = i;
    }

    public int getLayer() {
        return render.sortingOrder;
    }

    public void changeSortingLayer(string name)
    {
        render.sortingLayerName = name;
    }

    public void startAnime(charaMoveState animeType) {
        switch (animeType)
        {
            case charaMoveState.walk:
                _startAnime( dataManager.instance.loadSprites( contentsType.chara, dataManager.instance.charaSprite.chara[charaID].walkImgName ), dataManager.instance.charaSprite.chara[charaID].walkAnimeSpeed, 0, 0f );
                break;
            case charaMoveState.walkBack:
                _startAnime (dataManager.instance.loadSprites (contentsType.chara, dataManager.instance.charaSprite.chara [charaID].walkBackImgName), dataManager.instance.charaSprite.chara [charaID].walkAnimeSpeed, 0, 0f);
                break;
            case charaMoveState.eat:
                // Eat frames are never mirrored and use their own interval settings; idle simply
                // shows a still idle frame.
                render.flipX = false;
                _startAnime( dataManager.instance.loadSprites( contentsType.chara, dataManager.instance.charaSprite.chara[charaID].eatImgName ), dataManager.instance.charaSprite.chara[charaID].eatAnimeSpeed, dataManager.instance.charaSprite.chara[charaID].eatMaxIntervalCount, dataManager.instance.charaSprite.chara[charaID].eatInterval );
                break;
            case charaMoveState.idle:
                stopAnime ();
                break;
        }
    }


    private void stopAnime() {
        int i = 0;

        if( dataManager.instance.charaSprite.chara[charaID].idleImgName.Length > 1 ) {
            i = Random.Range( 0, dataManager.instance.charaSprite.chara[charaID].idleImgName.Length );
        }

        _stopAnime( dataManager.instance.loadSprite( contentsType.chara, dataManager.instance.charaSprite.chara[charaID].idleImgName[i] ));
    }

    public void outOfScreenDestroyChara(){
        gameObject.SetActive (true);
        // startDestroy stays true until init runs in destroyChara.
        startDestroy = true;
        if (outOfScreenDestroyCharaCoroutine != null) {
            StopCoroutine (outOfScreenDestroyCharaCoroutine);
        }
        outOfScreenDestroyCharaCoroutine = StartCoroutine (_outOfScreenDestroyChara ());
    }
    private IEnumerator _outOfScreenDestroyChara()
    {
        float margin = 0.25f;
        // The view counts as visible from -0.25 to 1.25 in viewport units, so the character must
        // be a quarter screen past an edge before it is removed.
        float minView = -margin;
        float maxView = 1f + margin;
        WaitForSeconds delaySecond = new WaitForSeconds (2f);
        while (true) {
            var view = Camera.main.WorldToViewportPoint (tfm.position);
            view.z = tfm.position.z;
            if (view.x > minView && view.x < maxView && view.y > minView && view.y < maxView) {
                yield return null;
            } else {
                destroyChara ();
                yield break;
            }
            // After a visible check the coroutine waits one frame and then 2 seconds, so the
            // position is tested about every 2 seconds.
            yield return delaySecond;
        }
    }

    private void OnCollisionEnter2D(Collision2D col){
        // Only a wandering character that is not focused reacts: it stops and then resumes
        // wandering after a random pause.
        if (isFocus == false && waitingAnime){
            waitingAnime = false;
            stopAutoMove ();
            stopMove ();
            StartCoroutine (delay ());
        }
    }

    private IEnumerator delay(){
        yield return new WaitForSeconds (Random.Range (1f, 2f));
        // Focus gained during the pause, such as through reading MyID, cancels the restart.
        if (!isFocus) {
            autoMove ();
        }
    }

    public void destroyChara(){
        stopMove ();
        clearAllNextPosition ();
        if (autoMoveCoroutine != null) {
            StopCoroutine (autoMoveCoroutine);
        }
        if (outOfScreenDestroyCharaCoroutine != null) {
            StopCoroutine (outOfScreenDestroyCharaCoroutine);
        }

        init ();

        // Deactivating also runs OnDisable, which removes the update listener, and stops any other
        // running coroutines on this component.
        gameObject.SetActive (false);
    }

}

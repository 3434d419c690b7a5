/*
 * Moves a 2D character sprite through a queue of waypoints at one world unit per second. Movement
 * is driven by the game manager's shared myUpdate event, not Unity's Update, while a coroutine
 * flips the sprite every 0.8 seconds. startMove sets the first target and addNextPosition queues
 * more. When two queued entries remain, a coroutine checks every 2 seconds whether the character
 * has left the camera view plus a margin, then counts an address load and fires finishMoveEvent.
 * destroyChara stops everything, clears the sprites and deactivates the object for reuse.
 */
namespace valsara {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    public class cm_chara : MonoBehaviour {
        [SerializeField]
        protected Rigidbody2D rigid;              //Rigidbodyを入れる
        [SerializeField]
        protected SpriteRenderer render;
        [SerializeField]
        protected SpriteRenderer iconRender;
        [HideInInspector]
        public UnityEvent finishMoveEvent;
        private bool isSetFirstTimePos;

        void Awake() {
            // z follows y, so a larger y gives a larger z; for example, y 5 gives z 0.1.
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y , this.transform.position.y * 0.02f);
            init();
        }

        private void OnEnable() {
            // Paired with the removal in OnDisable, so inactive characters receive no movement
            // ticks.
            gameManager.instance.myUpdate.AddListener(myUpdate);
        }

        private void OnDisable() {
            gameManager.instance.myUpdate.RemoveListener(myUpdate);
        }

        public void init(Sprite iconSprite) {
            iconRender.sprite = iconSprite;
        }


        private void init() {
            // Dynamic while idle; startMove switches the body to Kinematic so scripted position
            // changes are not driven by physics.
            rigid.bodyType = RigidbodyType2D.Dynamic;
            render.sortingLayerName = "under";
            iconRender.sortingLayerName = "under";
        }

        Vector2 targetPos = Vector2.zero;
        List<Vector2> targetPosPool = new List<Vector2>();
        private Vector3 movePos = Vector3.zero;

        void myUpdate() {
            if (gameManager.instance.isStopTime) return;
            // Vector2.zero means "no target", so a target exactly at the origin is never walked
            // to.
            if (targetPos == Vector2.zero) return;


            // With an empty queue the character keeps stepping toward its final target instead of
            // stopping.
            if (targetPosPool.Count > 0) {
                var distance = Vector2.Distance(this.transform.position, targetPos);
                // Within 0.15 units counts as arrival. The first arrival after startMove moves
                // both renderers to the "front" layer.
                if (distance < 0.15f) {
                    if (isSetFirstTimePos) {
                        isSetFirstTimePos = false;
                        changeSortingLayer("front");
                    }

                    targetPos = targetPosPool[0];
                    targetPosPool.RemoveAt(0);

                    // Fires when two entries remain after removal; with five queued, that is the
                    // third arrival.
                    if(targetPosPool.Count == 2) {
                        outOfScreenDestroyChara();
                    }
                }
            }

            // The cos and sin of the heading form a unit vector, so the step is deltaTime units
            // per frame whatever the distance.
            var direction = Mathf.Atan2(targetPos.y - this.transform.position.y, targetPos.x - this.transform.position.x);

            //キャラの移動開始
            movePos = this.transform.position;
            movePos.x += Time.deltaTime * Mathf.Cos(direction);
            movePos.y += Time.deltaTime * Mathf.Sin(direction);
            movePos.z = this.transform.position.y * 0.02f;
            this.transform.position = movePos;
        }

        public void startMove(Vector2 pos) {
            // A character without a sprite, as after destroyChara, is not started.
            if(render.sprite == null) return;

            isSetFirstTimePos = true;
            rigid.bodyType = RigidbodyType2D.Kinematic;
            targetPos = pos;
            startAnime();
        }

        public void stopMove() {
            stopAnime();
            targetPos = Vector2.zero;
        }

        public void addNextPosition(Vector2 pos) {
            targetPosPool.Add(pos);
        }

        public void clearNextPosition() {
            if (targetPosPool.Count > 0) targetPosPool.Clear();
        }

        public void changeSortingLayer(string name) {
            render.sortingLayerName = name;
            iconRender.sortingLayerName = name;
        }


        #region アニメーション
        private Coroutine flipAnimeCoroutine=null;
        private WaitForSeconds animeSpeed = new WaitForSeconds(0.8f);

        void stopAnime() {
            if (flipAnimeCoroutine != null) {
                StopCoroutine(flipAnimeCoroutine);
            }
        }

        void startAnime() {
            flipAnimeCoroutine = StartCoroutine(_startAnime());
        }

        IEnumerator _startAnime() {
            while (true) {
                yield return animeSpeed;
                render.flipX = !render.flipX;
            }
        }
        #endregion


        #region アドレス遷移判定
        private Coroutine outOfScreenDestroyCharaCoroutine =null;

        public void outOfScreenDestroyChara() {
            if (outOfScreenDestroyCharaCoroutine != null) {
                StopCoroutine(outOfScreenDestroyCharaCoroutine);
            }
            outOfScreenDestroyCharaCoroutine=StartCoroutine(_outOfScreenDestroyChara());
        }

        IEnumerator _outOfScreenDestroyChara() {
            #region 画面外に出たら判定
            // A margin of 0.4 makes the on-screen range run from -0.4 to 1.4 in viewport
            // coordinates on both axes.
            float screenOutRange = 0.4f;
            float minViewport = 0 - screenOutRange;
            float maxViewport = 1 + screenOutRange;
            Vector3 viewportPoint = default;

            while (true) {
                yield return new WaitForSeconds(2f);
                // Needs a camera tagged MainCamera.
                viewportPoint = Camera.main.WorldToViewportPoint(transform.position);
                viewportPoint.z = transform.position.z;
                if (
                    viewportPoint.x <= minViewport || viewportPoint.x >= maxViewport
                    || viewportPoint.y <= minViewport || viewportPoint.y >= maxViewport
                ) {
                    gameManager.instance.addNowAddressLoadCount();
                    finishMoveEvent.Invoke();
                    break;
                }
            }
            #endregion
        }
        #endregion

        #region キャラ初期化
        /// <summary>
        /// Returns the character to its Awake state: stopped, empty sprites, empty queue, Dynamic
        /// body, "under" layer, inactive.
        /// </summary>
        public void destroyChara() {
            stopMove();
            render.sprite = null;
            iconRender.sprite = null;
            clearNextPosition();

            if (outOfScreenDestroyCharaCoroutine != null) {
                StopCoroutine(outOfScreenDestroyCharaCoroutine);
            }

            this.gameObject.SetActive(false);
            init();
        }
        #endregion
    }
}

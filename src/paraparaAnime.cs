/*
 * Plays a flip-book animation: one coroutine moves a SpriteRenderer through a sprite array at a
 * fixed step. An optional pause can follow a set number of full passes. _startAnime replaces any
 * running cycle, and _stopAnime stops it and shows a fallback sprite.
 */
using UnityEngine;
using System.Collections;

public class paraparaAnime : MonoBehaviour {

    [SerializeField] protected SpriteRenderer render;

    int animationCount;
    Coroutine animationCoroutine;
    float __interval;

    public void _stopAnime(Sprite defaultSprite = null) {
        if (animationCoroutine != null) {
            StopCoroutine(animationCoroutine);
        }
        animationCoroutine = null;
        render.sprite = defaultSprite;
    }

    public void _startAnime(Sprite[] sprite, float speed, int interValRoopMaxCount = 0, float _interval = 0f) {
        // An empty array changes nothing; a single sprite is shown as a still image with no
        // coroutine.
        if(sprite.Length == 0) {
            return;
        }else if(sprite.Length == 1){
            _stopAnime(sprite[0]);
            return;
        }

        int nowInterValRoopCount = 0;
        __interval = 0f;

        animationCount = 0;

        if (animationCoroutine != null) {
            StopCoroutine(animationCoroutine);
        }

        animationCoroutine = StartCoroutine(loop(speed, () =>{
            //GameManagerが止まっているときは処理をさせない
            if (gameManager.instance.isStopTime) { return; }

            render.sprite = sprite[animationCount];

            animationCount++;
            if(animationCount >= sprite.Length) {
                animationCount = 0;

                if (_interval == 0f) { return; }

                nowInterValRoopCount++;
                // With interValRoopMaxCount 2 and _interval 1, every second full pass sets
                // __interval to 1. The loop then waits 1 s before the next frame, and that frame's
                // else branch sets it back to 0.
                if (nowInterValRoopCount >= interValRoopMaxCount) {
                    __interval = _interval;
                    nowInterValRoopCount = 0;
                }
            } else {
                if (nowInterValRoopCount <= interValRoopMaxCount) {
                    __interval = 0f;
                }
            }
        }));
    }

    IEnumerator loop(float waitTime, System.Action action) {
        WaitForSeconds _speed = new WaitForSeconds(waitTime);

        while (true) {
            // __interval is read on every pass, so a value set by the action delays the next
            // frame.
            yield return new WaitForSeconds(__interval);
            action();
            yield return _speed;
        }
    }
}

/*
 * Makes a sprite pulse forever by fading its alpha between minAlpha and maxAlpha, restarting on
 * every OnEnable. The cycle is fadeIn, a 0.5 s hold, fadeOut, then a pause of interval seconds.
 * Each fade changes alpha in steps every 0.05 s.
 */
using UnityEngine;
using System.Collections;

public class brinkObject : MonoBehaviour {

    [SerializeField] private float animeTime;
    [SerializeField] private float interval;
    [SerializeField] private float maxAlpha;
    [SerializeField] private float minAlpha;
    [SerializeField] SpriteRenderer render;


	// Use this for initialization
	void OnEnable () {
        StartCoroutine(flashSprites(render, animeTime, interval));
    }

    private IEnumerator flashSprites(SpriteRenderer _sprites, float _animeTime, float _interval) {
        // loopTime is the number of 0.05 s steps in animeTime, and addAlpha spreads a full 0 to 1
        // change over them. With animeTime 0.5 there are 10 steps of 0.1, so a narrower min-max
        // range finishes sooner.
        float loopTime = _animeTime / 0.05f;
        float addAlpha = 1 / loopTime;

        while (true) {
            yield return StartCoroutine(fadeIn(render, _animeTime, loopTime, addAlpha));
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(fadeOut(render, _animeTime, loopTime, addAlpha));
            yield return new WaitForSeconds(_interval);
        }
    }

    IEnumerator fadeIn(SpriteRenderer _sprites, float _animeTime,float _loopTime ,float _addAlpha) {
        Color color = _sprites.color;
        color.a = minAlpha;
        _sprites.color = color;

        WaitForSeconds wait = new WaitForSeconds(0.05f);

        // The last step can overshoot maxAlpha; the value is snapped back after the loop.
        while (color.a < maxAlpha) {
            color.a += _addAlpha;
            _sprites.color = color;
            yield return wait;
        }
        color.a = maxAlpha;
        _sprites.color = color;
    }

    IEnumerator fadeOut(SpriteRenderer _sprites, float _animeTime, float _loopTime,float _addAlpha) {
        Color color = _sprites.color;
        color.a = maxAlpha;
        _sprites.color = color;

        WaitForSeconds wait = new WaitForSeconds(0.05f);

        // The loop runs until alpha drops below minAlpha, then alpha is reset to exactly minAlpha.
        while (color.a >= minAlpha) {
            color.a -= _addAlpha;
            _sprites.color = color;
            yield return wait;
        }
        color.a = minAlpha;
        _sprites.color = color;
    }
}

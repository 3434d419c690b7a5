/*
 * Replays the effect by switching its object off and on, which also stops any pending hide, then
 * hides it again 2.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class field_coinEffect : MonoBehaviour {
	public void StartAnime () {
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		StartCoroutine (finishAnime());
	}

	IEnumerator finishAnime(){
		yield return new WaitForSeconds(2.5f);
		gameObject.SetActive (false);
	}
}

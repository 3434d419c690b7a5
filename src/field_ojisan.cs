/*
 * Drives a walking figure that stays hidden and unclickable until it is unlocked. show saves the
 * unlock and reveals the figure with a notice five seconds later. While isAnimate is true, clicks
 * do not raise OnClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;

public class field_ojisan : MonoBehaviour, IPointerClickHandler {
    /// <summary>
    /// Starts with an empty handler, so raising it needs no subscriber.
    /// </summary>
    public event Action OnClick = () => { };

    [SerializeField] private BoxCollider2D col;
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject obj;

    public bool isAnimate { get; private set; }
    private readonly int anim_ojisan_walk = Animator.StringToHash("ojisan_walk");

    private void Start() {
        if (!dataManager.instance.saveObj.isOjisanUnlock) {
            // Setting isAnimate while the figure is hidden keeps OnPointerClick from firing.
            isAnimate = true;
            obj.gameObject.SetActive(false);
        }
    }

    public void show() {
        dataManager.instance.saveObj.isOjisanUnlock = true;
        dataManager.instance.save();

        StartCoroutine(delayShowOjisan());
    }

    private IEnumerator delayShowOjisan() {
        yield return new WaitForSeconds(5);

        isAnimate = false;
        obj.gameObject.SetActive(true);

        yesNobox.instance.setText("おじさんにねこのエサやりをお願いできるようになりました。おじさんをタップしてみましょう。", "閉じる");
        yesNobox.instance.setActive(true);
    }

    public void animate(bool isStart) {
        // The animator is only touched when the state actually changes.
        if (isAnimate == isStart) {
            return;
        }
        isAnimate = isStart;
        anim.SetBool(anim_ojisan_walk, isAnimate);
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (!isAnimate && OnClick != null) {
            OnClick();
        }
    }
}

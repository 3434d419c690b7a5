/*
 * Drives one level-up goal icon. It either triggers a clear animation or shows the completed state
 * without animating, and finishAnime raises finishEvent and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class levelUpMenuPanelIcon : MonoBehaviour {

    public GameObject inner;
    public Image ItemSprite;
    public Text whoTxt;
    public Text howCountTxt;
    public Text howTxt;
    public Text[] clearTxt;
    public Animator anim;
    public GameObject footer;
    public GameObject completeObj;
    public Image completeObjRender;
    public UnityEvent finishEvent;

    readonly int anim_showSmallClear = Animator.StringToHash("showSmallClear");
    public void showClearSmallGoal() {
        anim.SetTrigger(anim_showSmallClear);
    }

    /// <summary>
    /// Removes the Animator and shows completeObj; once destroyed, anim compares equal to null, so
    /// repeat calls return early.
    /// </summary>
    public void showSateClearSmallGoal() {
        if(anim == null) { return; }
        Destroy(anim);

        completeObj.SetActive(true);
    }

    public void finishAnime() {
        finishEvent.Invoke();
        soundManager.instance.PlaySe("small_goal", soundManger_clipState.SE);
    }
}

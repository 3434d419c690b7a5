/*
 * Camera pan and pinch-zoom control for the field, limited by a chosen level of move area and
 * maximum zoom. Awake appends the inspector's current maxZoom and moveArea as the last level in
 * each list, then applies the level saved in saveObj. Before any input is handled, myUpdate plays
 * an opening zoom-in. While gameManager.isShowUI is set, the base drag handling is skipped, and
 * tapAddChara sets that flag for a short moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class field_cameraDandP : pichAndDragAndTap {
    [SerializeField]private List< float > maxZoomLimit;
    [System.Serializable] public struct moveList{
        public float[] List ;
        public moveList(float[] list){
            List = list;
        }
    }
    [SerializeField]private List< moveList > moveAreaLimit ;
    private Coroutine corutine ;
    private bool firstLoadAnime = false;
    protected override void Awake()
    {
        // The appended entries sit at the same index in both lists, so one index selects a
        // matching zoom limit and area.
        maxZoomLimit.Add (maxZoom);
        float[] area = new float[4];
        // Copies into a new 4-element array so that later changes to moveArea do not alter the
        // stored level.
        moveArea.CopyTo (area, 0);
        moveList ml = new moveList (area);
        moveAreaLimit.Add (ml);

        moveAndMaxZoom (dataManager.instance.saveObj.moveAndZoom);

        gameManager.instance.myUpdate.AddListener (myUpdate);
    }
    public void moveAndMaxZoom(int moveAreaAndMaxZoomLimit){
        // The index must lie within both lists, which hold the inspector entries plus the appended
        // default.
        setMoveAndMaxZoom (moveAreaLimit [moveAreaAndMaxZoomLimit].List, maxZoomLimit [moveAreaAndMaxZoomLimit]);
    }

    WaitForSeconds delay = new WaitForSeconds (0.1f);

    public void tapAddChara(bool isTap){
        gameManager.instance.isShowUI = true;
        if( corutine != null){
            // Restarting the coroutine means the flag is cleared 0.1 s after the latest tap.
            StopCoroutine( corutine );
        }
        corutine = StartCoroutine (changeFlag ());
    }

    protected override void myUpdate ()
    {
        if (!firstLoadAnime) {
            // Lerp toward size minus deltaTime at t = 0.7 shrinks the size by 0.7 × deltaTime,
            // about 0.7 units per second; from 12 it takes roughly 4.3 s to reach 9.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, Camera.main.orthographicSize - Time.deltaTime,0.7f);
            if (Camera.main.orthographicSize <= 9f) {
                firstLoadAnime = true;
            } else {
                return;
            }
        }

        // While the flag is set, the drag anchor is moved to the finger still down so that panning
        // does not jump when base handling resumes.
        if (gameManager.instance.isShowUI) {
            if (Input.touchCount == 2) {
                Touch t1 = Input.GetTouch (0);
                Touch t2 = Input.GetTouch (1);
                if (t1.phase == TouchPhase.Ended || t2.phase == TouchPhase.Ended) {
                    if (t1.phase != TouchPhase.Ended) {
                        offset = cam.ScreenToWorldPoint (t1.position);
                    } else {
                        offset = cam.ScreenToWorldPoint (t2.position);
                    }
                }
            } else if (Input.touchCount == 1) {
                Touch t = Input.GetTouch (0);
                if (t.phase == TouchPhase.Began) {
                    offset = cam.ScreenToWorldPoint (t.position);
                }
            }
        } else {
            base.myUpdate ();
        }
    }

    private IEnumerator changeFlag(){
        yield return delay;
        gameManager.instance.isShowUI = false;

    }
}

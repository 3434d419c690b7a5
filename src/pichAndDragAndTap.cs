/*
 * Controls an orthographic camera by touch: two touches pinch-zoom, one touch drags, and with no
 * touch the camera eases back inside its limits. It runs from gameManager's myUpdate event.
 * moveArea holds top, right, bottom and left bounds, and fixLimitAreaScale rebuilds them from
 * defaultLimitPosition whenever the size changes. Gestures may go past the zoom and move limits by
 * the bounds ranges and then set needFixArea. fixCameraPosition then nudges size and position one
 * step per frame until all are inside.
 */
using UnityEngine;

public class pichAndDragAndTap : MonoBehaviour {

    [SerializeField] protected float maxZoom;
    [SerializeField] protected float minZoom;
    [SerializeField] protected float zoomBoundsRange;
    [SerializeField] protected float moveBoundsRange;
    [SerializeField] protected float defaultZ;
    /// <summary>
    /// Index 0 is the top y, 1 the right x, 2 the bottom y and 3 the left x, as the clamps below
    /// use them.
    /// </summary>
    [SerializeField] protected float[] moveArea;
    [SerializeField] protected Camera cam;

    //ピンチ処理時に使用
    float pichDist;
    Vector2 center;
    protected Vector2 offset;
    bool needFixArea;
    float viewPortX;

    //移動可能エリアを作成するときに使用
    float[] defaultLimitPosition = new float[4];

    /// <summary>
    /// Multiplies orthographic size to get the x extent used when widening the horizontal limits.
    /// </summary>
    float viewPortAddX = 1.778f;
    
    Vector3[] addPos = new Vector3[] {
        new Vector3(0f, 0.1f, 0f),
        new Vector3(0.1f, 0f, 0f)
    };


    /// <summary>
    /// 開始時に一度だけ処理してほしいメソッド
    /// </summary>
    protected virtual void Awake() {
        setMoveAndMaxZoom(moveArea, maxZoom);

        gameManager.instance.myUpdate.AddListener(myUpdate);
    }

    protected void setMoveAndMaxZoom(float[] aria, float maxCamSize) {
        maxZoom = maxCamSize;
        viewPortX = maxZoom * viewPortAddX;

        // Both copies and the indexing in fixLimitAreaScale require exactly four entries, in the
        // same order as moveArea.
        aria.CopyTo(moveArea, 0);
        moveArea.CopyTo(defaultLimitPosition, 0);
        fixLimitAreaScale();
    }

    /// <summary>
    /// 毎フレーム処理してほしいメソッド
    /// 基本的に使用することは無いけど、継承した先で使用したくなるかもしれないので仮想化
    /// </summary>
    protected virtual void myUpdate() {
        if (Input.touchCount == 2) {
            pinch();
        } else if (Input.touchCount == 1) {
            drug();
        } else {
            //どちらにも当てはまらないなら
            if (needFixArea) {
                fixCameraPosition();
            }
            return;
        }
    }

    /// <summary>
    /// ピンチを開始する
    /// </summary>
    protected void pinch() {
        Touch t0 = Input.GetTouch(0);
        Touch t1 = Input.GetTouch(1);

        // When one finger lifts, offset moves to the other finger's world point so a drag that
        // goes on with it does not jump.
        if (t0.phase == TouchPhase.Ended || t1.phase == TouchPhase.Ended) {
            if(t0.phase != TouchPhase.Ended) {
                offset = cam.ScreenToWorldPoint(t0.position);
            } else {
                offset = cam.ScreenToWorldPoint(t1.position);
            }
        }

        if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began) {
            pichDist = Vector2.Distance(t0.position, t1.position);
            center = cam.ScreenToWorldPoint((t0.position + t1.position) / 2);
        } else if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved) {
            //一定以上ズームさせない
            if( cam.orthographicSize < minZoom - zoomBoundsRange || cam.orthographicSize > maxZoom + zoomBoundsRange) { return;  }

            float dist = Vector2.Distance(t0.position, t1.position);
            // Spreading the fingers gives scale above 1 and shrinks the size: 200 to 250 pixels
            // gives 1.25, so size 5 becomes 4.
            float scale = dist / pichDist;

            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize / scale, minZoom - zoomBoundsRange, maxZoom + zoomBoundsRange);
            fixLimitAreaScale();
            pichDist = dist;

            // 画面の中心位置を調整
            Vector2 pp = (center - (Vector2)cam.transform.position) * (1 - scale);
            Vector3 cp = cam.transform.position - new Vector3(pp.x, pp.y, 0);
            cam.transform.position = new Vector3(Mathf.Clamp(cp.x, moveArea[3] - moveBoundsRange, moveArea[1] + moveBoundsRange), Mathf.Clamp(cp.y, moveArea[2] - moveBoundsRange, moveArea[0] + moveBoundsRange), defaultZ);

            needFixArea = true;
        }
    }

    /// <summary>
    /// ドラックを開始する
    /// </summary>
    protected void drug() {
        Touch t0 = Input.GetTouch(0);
        if (t0.phase == TouchPhase.Began) {
            offset = cam.ScreenToWorldPoint(t0.position);
        } else if (t0.phase == TouchPhase.Moved) {
            Vector2 p = cam.ScreenToWorldPoint(t0.position);
            // offset is the world point under the finger at touch start; moving by offset minus
            // the current point keeps it under the finger.
            Vector2 cp = (Vector2)cam.transform.position + (offset - p);
            cam.transform.position = new Vector3(Mathf.Clamp(cp.x, moveArea[3] - moveBoundsRange, moveArea[1] + moveBoundsRange), Mathf.Clamp(cp.y, moveArea[2] - moveBoundsRange, moveArea[0] + moveBoundsRange), defaultZ);

            needFixArea = true;
        }
    }

    private void fixLimitAreaScale() {
        // Zooming in widens the limits. With maxZoom 5 and size 4, top and bottom widen by 1 and
        // left and right by 1.778; at maxZoom the limits equal the defaults.
        float addY = maxZoom - cam.orthographicSize;
        float addX = viewPortX - cam.orthographicSize * viewPortAddX;

        moveArea[0] = defaultLimitPosition[0] + addY;
        moveArea[1] = defaultLimitPosition[1] + addX;
        moveArea[2] = defaultLimitPosition[2] - addY;
        moveArea[3] = defaultLimitPosition[3] - addX;
    }

    /// <summary>
    /// ピンチ、ドラック処理をしていないときに呼ばれて欲しいメソッド
    /// カメラの表示範囲が、既定値を上回る時、補正させる
    /// </summary>
    protected void fixCameraPosition() {
        bool[] fix = new bool[] { true, true, true };

        if (cam.orthographicSize < minZoom || cam.orthographicSize > maxZoom) {
            //追加で行いたい補正値
            float addSKouhoTi;
            //pichDistにaddSKouhoTiを足した値を、分子として、新しく補正値を作成
            float scale;

            //もし、補正値が最小値を下回る時と上回る時で操作を分岐させる
            addSKouhoTi = cam.orthographicSize < minZoom ? pichDist - 8 : pichDist + 8;
            scale = addSKouhoTi / pichDist;     //補正値
            cam.orthographicSize /= scale;
            fixLimitAreaScale();
            pichDist = addSKouhoTi;
        } else { fix[0] = false; }

        Vector2 campos = cam.transform.position;
        // Position steps back 0.1 units per frame on each axis that is out of bounds.
        if (campos.y > moveArea[0]) {
            cam.transform.position -= addPos[0];
        } else if ((campos.y < moveArea[2])) {
            cam.transform.position += addPos[0];
        } else { fix[1] = false; }

        if (campos.x > moveArea[1]) {
            cam.transform.position -= addPos[1];
        } else if (campos.x < moveArea[3]) {
            cam.transform.position += addPos[1];
        } else { fix[2] = false; }

        //全ての補正に引っかからなかったら
        for(int i = 0; i < fix.Length; i++) {
            if (fix[i])
                return;
        }
        needFixArea = false;
    }
}

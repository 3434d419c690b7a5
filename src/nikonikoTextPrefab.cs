/*
 * Scrolls one text banner leftward across the canvas and reports when it passes a centre point and
 * when it has fully left. setContetnsAndsow places the banner at its saved start position plus a y
 * offset, styles the text and icon, computes both target x values and enters the move state.
 * Update then moves it every frame until endAnim resets it, hides it and returns it to idle.
 * Listeners are replaced on each show and cleared after the end callback, so callbacks from an
 * earlier banner do not fire.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class nikonikoTextPrefab : MonoBehaviour
{
    public enum AnimState
    {
        idle,
        move,
        center
    }

    [SerializeField]
    private RectTransform rect;
    [SerializeField]
    private Image imgRender;
    [SerializeField]
    private Text txtRender;
    [SerializeField]
    private Outline outLine;
    public UnityEvent centerCallBack;
    public UnityEvent endCallBack;

    AnimState animeState;
    float targetX;
    float targetXForCenter;
    Vector3 defaultPos = Vector3.zero;
    // 移動する速度
    Vector3 moveSpeed = new Vector3(100, 0, 0);

    void Update()
    {
        if (animeState == AnimState.idle)
        {
            return;
        }

        // 動かす
        rect.localPosition -= Time.deltaTime * moveSpeed;

        // 0 means the centre callback has already fired, and setting it to 0 below limits it to
        // one call per show. The banner keeps moving in the center state.
        if (targetXForCenter != 0)
        {
            // 途中で中央に来たらコールバック
            if (targetXForCenter > rect.localPosition.x)
            {
                centerAnim();
                targetXForCenter = 0;
            }
        }

        // 消える座標と合ったら閉じる
        if (targetX > rect.localPosition.x)
        {
            endAnim();
        }
    }

    /// <summary>
    /// テキストの内容をセットして表示開始
    /// </summary>
    /// <param name="canvasWidth">移動量を決めるため</param>
    /// <param name="txt">内容テキスト</param>
    /// <param name="y">rectTransformのY座標を調整するための値</param>
    /// <param name="centerCallBack">画面中央に来たらコールバックで受け取えられる</param>
    /// <param name="sprite">アイコン</param>
    /// <param name="color">文字色</param>
    /// <param name="endCallBack">『読み終わったかも』探知コールバック</param>
    public void setContetnsAndsow(float canvasWidth, string txt, float y, UnityAction centerCallBack = null, Sprite sprite = null, Color color = new Color(), UnityAction endCallBack = null)
    {
        // 初期位置保存
        if (defaultPos == Vector3.zero)
        {
            // The first position seen is kept as the start for every later show, since the rect is
            // moved away during each run. Zero is treated as not yet saved.
            defaultPos = rect.localPosition;
        }
        gameObject.SetActive(true);

        this.centerCallBack.RemoveAllListeners();
        this.endCallBack.RemoveAllListeners();

        // アイコンセット
        imgRender.sprite = sprite;
        imgRender.gameObject.SetActive(imgRender.sprite != null);

        Color c = Color.white; ;

        // カラー黒色指定の時は文字をちょっと白くする
        outLine.effectColor = c;

        // The text is set before the target math below, because preferredWidth is measured from
        // it. A colour equal to new Color(), the default argument, yields white text. Black text
        // gets a white outline at 0.8 alpha, and any other colour a solid white outline.
        txtRender.text = txt;
        // テキストセット
        if (color == new Color())
        {
            txtRender.color = Color.white;
        }
        else
        {
            if (color == Color.black)
            {
                c = Color.white;
                c.a = 0.8f;
                outLine.effectColor = c;
            }
            txtRender.color = color;
        }

        // 開始位置セット
        rect.localPosition = defaultPos + new Vector3(0, y, 0);

        if (centerCallBack != null)
        {
            this.centerCallBack.AddListener(centerCallBack);
        }

        if (endCallBack != null)
        {
            this.endCallBack.AddListener(endCallBack);
        }

        // 消えるX座標を計算
        targetX = 60 + txtRender.preferredWidth + canvasWidth;
        // The banner travels the canvas width plus the text width plus a 60 margin. E.g. start x
        // 400, text width 200 and canvas 800 give targetX = 400 - 1060 = -660, reached after 10.6
        // s at 100 units per second.
        targetX = rect.localPosition.x - targetX;

        // コールバック検知する位置を計算
        targetXForCenter = rect.localPosition.x - 60;

        // Short texts, under 70 high and 650 wide, fire the centre callback after half their
        // width, and longer ones after their full width. With start 400 and width 200 the point is
        // 400 - 60 - 100 = 240, about 1.6 s in.
        if (txtRender.preferredHeight < 70 && txtRender.preferredWidth < 650)
        {
            targetXForCenter -= txtRender.preferredWidth * 0.5f;
        }
        else
        {
            targetXForCenter -= txtRender.preferredWidth;
        }

        // 動かし開始
        animeState = AnimState.move;
    }

    /// <summary>
    /// 現在のアニメステートを取得
    /// </summary>
    /// <returns></returns>
    public AnimState animState()
    {
        return animeState;
    }

    public void centerAnim()
    {
        animeState = AnimState.center;
        centerCallBack.Invoke();
    }

    public void endAnim()
    {
        // The idle check stops a second end call from hiding the banner again or invoking
        // endCallBack twice.
        if (animeState == AnimState.idle)
        {
            return;
        }
        rect.localPosition = defaultPos;
        txtRender.text = null;
        gameObject.SetActive(false);
        animeState = AnimState.idle;

        // endCallBack runs before its listeners are removed, and both lists are emptied
        // afterwards.
        endCallBack.Invoke();
        this.centerCallBack.RemoveAllListeners();
        this.endCallBack.RemoveAllListeners();
    }
}

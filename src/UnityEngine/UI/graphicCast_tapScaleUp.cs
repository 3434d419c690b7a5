/*
 * Enlarges a button's tappable area without changing how it looks. On Awake a child RectTransform
 * is created, sized as the button's sizeDelta times scale on each axis and given the pivot. An
 * invisible GraphicCast on that child becomes the button's target graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class graphicCast_tapScaleUp : MonoBehaviour {

    [SerializeField] private Button targetBtn;
    [SerializeField] private Vector2 pivot;
    [SerializeField] private Vector2 scale;

	// Use this for initialization
	void Awake () {
        ExtendSize(targetBtn, scale, pivot);
    }


    /// <summary>
    /// 当たり判定となるゲームオブジェクトを追加して、そのタッチを押したら、button側の処理を受け取るようになる
    /// </summary>
    /// <param name="button"></param>
    /// <param name="scale"></param>
    void ExtendSize(Button button, Vector2 scale, Vector2 pivot) {
        GameObject tmp = new GameObject("GraphicCast", typeof(RectTransform));
        tmp.transform.SetParent(button.transform);

        var sizeDelta = button.gameObject.GetComponent<RectTransform>().sizeDelta;

        var rect = tmp.GetComponent<RectTransform>();
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;
        // Each axis scales on its own: a 100x40 button with scale (1.5, 2) gets a 150x80 area.
        sizeDelta.x = sizeDelta.x * scale.x;
        sizeDelta.y = sizeDelta.y * scale.y;
        rect.sizeDelta = sizeDelta;
        rect.pivot = pivot;

        var graphicCast = tmp.AddComponent<UnityEngine.UI.GraphicCast>();
        button.targetGraphic = graphicCast;
    }
}

namespace UnityEngine.UI {
    public class GraphicCast : Graphic {
        protected override void OnPopulateMesh(VertexHelper v) {
            base.OnPopulateMesh(v);
            // Clearing after the base fill leaves no vertices, so nothing draws, while the
            // component is still a Graphic for raycasts.
            v.Clear();
        }
    }
}

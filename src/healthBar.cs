/*
 * Shows a value from 0 to maxHelth by sliding a bar sideways. In Awake the bar's starting
 * localPosition.x becomes the full position, that minus its rect width the empty one, and the bar
 * is moved to empty. Subclasses call addCountAndMoveBar to place it.
 */
using UnityEngine;

public class healthBar : MonoBehaviour {
    [SerializeField] private RectTransform progressBarRectTransform;
    [SerializeField] protected int maxHelth;

    private float minValue;
    private float maxValue;
    private float oneMove;
    private Vector3 originalPos = Vector3.zero;


    protected virtual void Awake() {
        if (maxHelth == 0) {
            Debug.LogError("healthBar_width.cs maxHelthが空だよ");
        }
        originalPos = progressBarRectTransform.localPosition;

        maxValue = progressBarRectTransform.localPosition.x;
        minValue = maxValue - progressBarRectTransform.rect.width;
        // Gives the x distance per unit of value: a width of 200 with maxHelth 10 gives 20 per
        // point.
        oneMove = mapValue(0, maxHelth, minValue, maxValue);

        originalPos.x = minValue;
        progressBarRectTransform.localPosition = originalPos;
    }

    /// <summary>
    /// maxHelthを超えた値を追加すると、バーのアニメーションが壊れるので、
    /// 超えるようなことは無いはずだけど、一応告知
    /// 
    /// remember more than maxHelth
    /// </summary>
    private float mapValue(float inMin, float inMax, float outMin, float outMax) {
        float value = (outMax - outMin) / (inMax - inMin);
        return value;
    }


    /// <summary>
    /// 外部から値を操作した時に実行して欲しいメソッド
    /// remember more than maxHelth
    /// </summary>
    /// <param name="count"></param>
    protected void addCountAndMoveBar(int count, bool noAnime = true) {
        // The count is measured from the empty end and clamped to the bar's range. With 20 per
        // point, count 3 gives minValue + 60, and any count above maxHelth stops at full.
        float movePos = Mathf.Clamp(oneMove * count + minValue, minValue, maxValue);

        originalPos.x = movePos;
        progressBarRectTransform.localPosition = originalPos;
    }
}

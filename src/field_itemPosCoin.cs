/*
 * Flies a coin toward the score display after moveToPos is called and hides it on arrival.
 * Movement runs in myUpdate, which is registered with gameManager's myUpdate event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class field_itemPosCoin : MonoBehaviour
{
    public bool isMove { get; private set; }
    private Vector2 scorePos;

    void Awake()
    {
        gameManager.instance.myUpdate.AddListener(myUpdate);
        isMove = false;
    }

    public void moveToPos(Vector2 _scorePos)
    {
        scorePos = _scorePos;
        isMove = true;
    }

    void myUpdate()
    {
        if (!isMove) return;

        // The viewport target is nudged left and up, converted to world space, then shifted 0.30
        // to the right.
        Vector3 targetWorldPos = objectToRectPosition(new Vector3(scorePos.x - 0.05f, scorePos.y + 0.05f, 0.0f));
        float distance = Vector2.Distance(transform.position, targetWorldPos);
        // Within 1 unit the coin is deactivated; the translate below still runs once on that
        // frame.
        if (distance < 1.0f)
        {
            gameObject.SetActive(false);
            isMove = false;
        }
        float axsisRad = Mathf.Atan2(targetWorldPos.y - transform.position.y , targetWorldPos.x - transform.position.x);
        // Moves 35 units per second along the angle to the target.
        transform.Translate(Time.deltaTime * 35.0f * Mathf.Cos(axsisRad), Time.deltaTime * 35.0f * Mathf.Sin(axsisRad), 0);
    }

    private Vector3 objectToRectPosition(Vector3 _worldObject)
    {
        Vector3 worldObject = Camera.main.ViewportToWorldPoint(_worldObject);
        return new Vector3(worldObject.x + 0.30f, worldObject.y, 0.0f);
    }
}

/*
 * A pooled coin that drops with a small push when enabled and settles once it hits the coin box.
 * moveToPos then sends it flying to a viewport position, and it deactivates itself on arrival.
 */
using UnityEngine;

public class field_coin : MonoBehaviour {

    [SerializeField] private Rigidbody2D rigid;
    [SerializeField] private BoxCollider2D col;

    private bool isKinematic = false;

    public bool isMove {get;private set;}

    private Vector2 scorePos;

    void Awake(){
        gameManager.instance.myUpdate.AddListener (myUpdate);
        isMove = false;
    }

    void OnEnable(){
        isKinematic = false;
        rigid.bodyType = RigidbodyType2D.Dynamic;
        col.isTrigger = false;
        rigid.AddForce ( new Vector3(0.3f, 2f, 0f) );
    }


    private void OnCollisionEnter2D(Collision2D coll){
        if (coll.gameObject.tag != "coin_box") {
            return;
        }
        // The flag makes the settle happen once per enable, even if the coin hits the box again.
        if (isKinematic) {
            return;
        }
        isKinematic = true;

        // A one-second delay lets the coin come to rest before it becomes a kinematic trigger.
        StartCoroutine (fieldSean.instance.delay (1f, ()=> {
            rigid.bodyType = RigidbodyType2D.Kinematic;
            col.isTrigger = true;
        }));
    }

    public void moveToPos(Vector2 _scorePos){
        scorePos = _scorePos;
        rigid.bodyType = RigidbodyType2D.Kinematic;
        col.isTrigger = true;
        isMove = true;
    }

    private void myUpdate(){
        if (!isMove) {
            return;
        }
        // The target is converted each frame, so it follows the camera while the coin flies.
        Vector3 obj = objectToRectPosition (new Vector3 (scorePos.x, scorePos.y, 0f));
        var dis = Vector2.Distance (transform.position, obj);

        // Within 1 unit the coin hides and stops; it is reused on the next enable.
        if( dis < 1f){
            gameObject.SetActive (false);
            isMove = false;
        }

        float angle = Mathf.Atan2 (obj.y - transform.position.y, obj.x - transform.position.x);
        // Moves 35 units per second toward the target along the computed angle.
        transform.Translate(Time.deltaTime * 35.0f * Mathf.Cos (angle), Time.deltaTime * 35.0f * Mathf.Sin (angle), 0.0f);
    }

    private Vector3 objectToRectPosition(Vector3 WorldObject)
    {
        // The input is treated as viewport coordinates (0 to 1) and turned into world space.
        Vector2 ViewportPosition = Camera.main.ViewportToWorldPoint(WorldObject);
        return new Vector3( ViewportPosition.x, ViewportPosition.y, 0f );
    }

}

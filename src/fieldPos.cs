/*
 * Gives a character a spot to walk to and stop at. loadingInit binds a character directly and
 * stores its MyID. startMoveChara only sends a character moving. When a collider tagged "chara"
 * enters and its checkMyID equals the stored charaID, the trigger takes that character, stops it
 * and sets isMoveFinish.
 */
using UnityEngine;

public class fieldPos : MonoBehaviour {
    public int orderLayer;
    public GameObject chara;
    public string charaID;

    public bool isMoveFinish {
        get;
        private set;
    }

    public virtual void Awake() {
        init();
    }

    public void init() {
        this.chara = null;
        charaID = null;
        isMoveFinish = false;
    }

    public virtual void loadingInit(GameObject _chara) {
        this.chara = _chara;
        var c = this.chara.GetComponent<chara>();
        charaID = c.MyID;
        c.loadingInit();
    }

    public virtual void startMoveChara(GameObject _chara, Vector2 pos) {
        if (_chara == null) {
            return;
        }

        // charaID is not set here, so the trigger only captures this character if charaID already
        // matches it.
        _chara.GetComponent<chara>().startMove(pos);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider) {
        // After init, charaID is null, so a match then depends on the character's checkMyID also
        // equalling null.
        if (collider.tag == "chara" && collider.gameObject.GetComponent<chara>().checkMyID == charaID) {
            this.chara = collider.gameObject;
            this.chara.GetComponent<chara>().stopMove();
            isMoveFinish = true;
        }
    }

}

// A waiting seat under fieldSean.waitingPosPerent, where a chara waits before it moves on to its table seat.
// An empty seat calls the nearest wandering chara of the field, one seat at a time (fieldSean.isCallCharaWaitionPos); the seat's trigger marks it arrived.
using UnityEngine;

public class waitingPos : fieldPos
{
    bool isCalling;

    void Update()
    {
        if (isCalling)
        {
            // the called chara was sent away or reused on its way here
            if (chara == null || !chara.activeInHierarchy || !chara.GetComponent<chara>().isFocus)
            {
                init();
                endCalling();
            }
            return;
        }
        if (chara != null || fieldSean.instance == null || fieldSean.instance.isCallCharaWaitionPos)
        {
            return;
        }
        chara near = null;
        float nearDis = float.MaxValue;
        foreach (Transform child in fieldSean.instance.transform)
        {
            chara c = child.GetComponent<chara>();
            float dis = Vector2.Distance(child.position, transform.position);
            // one standing on the seat already touches its trigger, so no arrival would come
            if (c == null || !child.gameObject.activeInHierarchy || c.isFocus || c.startDestroy || dis < 1f || dis >= nearDis)
            {
                continue;
            }
            near = c;
            nearDis = dis;
        }
        if (near == null)
        {
            return;
        }
        isCalling = true;
        fieldSean.instance.isCallCharaWaitionPos = true;
        chara = near.gameObject;
        charaID = near.MyID;
        startMoveChara(chara, transform.position);
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);
        if (isCalling && isMoveFinish)
        {
            endCalling();
        }
    }

    void endCalling()
    {
        isCalling = false;
        fieldSean.instance.isCallCharaWaitionPos = false;
    }

    // Sends the waiting chara off the field and empties the seat; gives its chara ID, or -1 when the seat was empty.
    public int destroyChara()
    {
        if (chara == null)
        {
            return -1;
        }
        chara c = chara.GetComponent<chara>();
        int id = c.CharaID;
        c.destroyChara();
        init();
        if (isCalling)
        {
            endCalling();
        }
        return id;
    }
}

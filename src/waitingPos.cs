// A waiting seat under fieldSean.waitingPosPerent, where a chara waits before it moves on to its table seat.
using UnityEngine;

public class waitingPos : fieldPos
{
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
        return id;
    }
}

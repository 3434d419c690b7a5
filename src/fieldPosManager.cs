/*
 * Records the world positions of the children under four parent transforms when the component
 * wakes, and exposes them through a static instance. getNextPoss turns a current and a target
 * position into an ordered list of waypoints. A zero target is replaced by the nearest
 * fourth-group point. The first first-group point is inserted when the path crosses its x
 * leftward. An offset point goes just before the target. The other methods are private
 * nearest-point searches.
 */
using System.Collections.Generic;
using UnityEngine;

public class fieldPosManager : MonoBehaviour {
    public enum type {
        eat,
        item,
        item2,
        destroy
    }

    [SerializeField] private Transform firstPosWrap;
    [SerializeField] private Transform secondPosWrap;
    [SerializeField] private Transform thirdPosWrap;
    [SerializeField] private Transform forthPosWrap;

    private List<Vector2> firstPos = new List<Vector2>();
    private List<Vector2> secondPos = new List<Vector2>();
    private List<Vector2> thirdPos = new List<Vector2>();
    private List<Vector2> forthPos = new List<Vector2>();

    public static fieldPosManager instance { get; private set; }

    /// <summary>
    /// The first instance becomes the shared one; a later one destroys its own game object.
    /// Positions are copied once, so moving the children afterwards has no effect.
    /// </summary>
    void Awake() {
        if (instance == null) instance = this;
        else if (instance != this) Destroy(gameObject);

        //一つ目
        foreach (Transform trans in firstPosWrap.transform) firstPos.Add(trans.position);
        //二つ目
        foreach (Transform trans in secondPosWrap.transform) secondPos.Add(trans.position);
        //三つ目
        foreach (Transform trans in thirdPosWrap.transform) thirdPos.Add(trans.position);
        //四つ目
        foreach (Transform trans in forthPosWrap.transform) forthPos.Add(trans.position);
    }

    /// <summary>
    /// firstPos needs at least one point here, because index 0 is read on every call.
    /// </summary>
    public List<Vector2> getNextPoss(Vector2 nowPos, Vector2 nextPos, Vector2 offsetPos)
    {
        List<Vector2> poss = new List<Vector2>();
        // Zero means no target was given, so the nearest fourth-group point is used.
        if(nextPos == Vector2.zero) {
            nextPos = closeDistancePos(nowPos, forthPos).pos;
        }
        // Moving left across firstPos[0].x routes through that point first: nowPos.x 5, nextPos.x
        // -2 and firstPos[0].x 0 give [firstPos[0], nextPos].
        if(nowPos.x > firstPos[0].x) {
            if(nextPos.x< firstPos[0].x) {
                poss.Add(firstPos[0]);
            }
        }
        // With nextPos (1,2) and offsetPos (0,1), the list gains (1,3) just before (1,2).
        if(offsetPos != Vector2.zero) {
            Vector2 newOff = nextPos;
            newOff += offsetPos;
            poss.Add(newOff);
        }
        poss.Add(nextPos);

        return poss;
    }
    targetAndIdx closeDistancePos(Vector2 target, List<Vector2> goalPos) {
        float distance = 0, saveDistance = 0;
        targetAndIdx basis = new targetAndIdx();
        for(int i = 0; i < goalPos.Count; i++) {
            distance = Vector2.Distance(goalPos[i], target);
            // The strict comparison keeps the earliest index on ties. An empty list returns the
            // default struct, with idx 0 and pos zero.
            if(i == 0 || saveDistance > distance) {
                saveDistance = distance;
                basis.pos = goalPos[i];
                basis.idx = i;

            }
        }
        return basis;
    }
    Vector2 closeDistancePosY(Vector2[] target, Vector2 goal) {
        float distancey = 0, saveDistancey = 0;
        Vector2 basisy = Vector2.zero;
        for(int i = 0; i < target.Length; i++) {
            // Only the absolute y difference counts here; x is ignored.
            distancey = target[i].y - goal.y;
            if(distancey < 0) { distancey *= -1; }
            if(i == 0 || saveDistancey > distancey) {
                saveDistancey = distancey;
                basisy = target[i];
            }
        }
        return basisy;
    }
    Vector2 closeDistancePos(Vector2[] target, Vector2 goal) {
        float distance = 0, saveDistance = 0;
        Vector2 basis = Vector2.zero;

        for(int i = 0; i < target.Length; i++) {
            distance = Vector2.Distance(goal, target[i]);
            if(i == 0 || saveDistance > distance) {
                saveDistance = distance;
                basis = target[i];
            }
        }
        return basis;
    }

    struct targetAndIdx {
        public int idx;
        public Vector2 pos;
    }
}

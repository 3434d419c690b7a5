/*
 * Builds and runs one interior piece. Create loads a prefab named by theme and side, instantiates
 * it and hands it to SetUp, which prepares every position and looks up the price. setChara puts a
 * character on the first free position and drives a ghost through a chain of events: walk in, play
 * the position's animation, walk out, free the position and show the price. destroyMe tears down
 * ghosts, positions and the object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class field_interior : MonoBehaviour {
    [SerializeField]
    field_interior_position[] positions;

    interiorType interiorType;
    interiorPositionType positionType;


    /// <summary>
    /// Ghosts in flight, keyed by a running counter so each can remove itself when its animation
    /// ends.
    /// </summary>
    Dictionary<int, field_interior_ghost> ghorts = new Dictionary<int, field_interior_ghost>();
    int ghortsIDCounter;

    field_itemPosCoinBox coinBox;

    int interiorPrice;

    /// <summary>
    /// Built once from the interior resource folder; Create appends names such as jp_left.
    /// </summary>
    public static readonly string DEFALUT_RESOUCES_PATH = string.Format("{0}/prefab/", dataManager.resoucePath[(int)contentsType.interior]);

    public interiorType InteriorType
    {
        get
        {
            return interiorType;
        }
    }

    public interiorPositionType PositionType
    {
        get
        {
            return positionType;
        }
    }

    public static field_interior Create(interiorType interiorType,interiorPositionType positionType,field_itemPosCoinBox coinBox = null)
    {
        string resources = string.Empty;
        // Only four themes and three sides map to a prefab name; any other combination leaves the
        // path empty.
        if (interiorType == global::interiorType.whestean)
        {
            switch (positionType)
            {
                case interiorPositionType.left:
                    resources = DEFALUT_RESOUCES_PATH + "western_left";
                    break;
                case interiorPositionType.right:
                    resources = DEFALUT_RESOUCES_PATH + "western_right";
                    break;
                case interiorPositionType.bottom:
                    resources = DEFALUT_RESOUCES_PATH + "western_bottom";
                    break;
            }
        }
        else if(interiorType == global::interiorType.jp)
        {
            switch (positionType)
            {
                case interiorPositionType.left:
                    resources = DEFALUT_RESOUCES_PATH + "jp_left";
                    break;
                case interiorPositionType.right:
                    resources = DEFALUT_RESOUCES_PATH + "jp_right";
                    break;
                case interiorPositionType.bottom:
                    resources = DEFALUT_RESOUCES_PATH + "jp_bottom";
                    break;
            }
        }
        else if (interiorType == global::interiorType.pop)
        {
            switch (positionType)
            {
                case interiorPositionType.left:
                    resources = DEFALUT_RESOUCES_PATH + "pop_left";
                    break;
                case interiorPositionType.right:
                    resources = DEFALUT_RESOUCES_PATH + "pop_right";
                    break;
                case interiorPositionType.bottom:
                    resources = DEFALUT_RESOUCES_PATH + "pop_bottom";
                    break;
            }
        }
        else if (interiorType == global::interiorType.space)
        {
            switch (positionType)
            {
                case interiorPositionType.left:
                    resources = DEFALUT_RESOUCES_PATH +  "space_left";
                    break;
                case interiorPositionType.right:
                    resources = DEFALUT_RESOUCES_PATH + "space_right";
                    break;
                case interiorPositionType.bottom:
                    resources = DEFALUT_RESOUCES_PATH + "space_bottom";
                    break;
            }
        }

        var res = Resources.Load<GameObject>(resources);
        GameObject obj = Object.Instantiate<GameObject>(res);
        var newInterior = obj.GetComponent<field_interior>();
        // SetUp is private, so callers get a configured interior only through Create.
        newInterior.SetUp(interiorType, positionType, coinBox);
        return newInterior;
    }

    void SetUp(interiorType interiorType, interiorPositionType positionType, field_itemPosCoinBox coinBox)
    {
        this.interiorType = interiorType;
        this.positionType = positionType;
        this.coinBox = coinBox;

        for (int i = 0; i < positions.Length; i++)
        {
            // Positions learn theme and side before any character is set.
            positions[i].setUp(this.interiorType, this.positionType);
        }


        // First throws InvalidOperationException when no price row matches this theme and side.
        interiorPrice = dataManager.instance.interiorState.param.First(x => 
                                x.interiorID == (int)this.interiorType
                                && x.position == (int)this.positionType).money;
    }

    public void destroyMe()
    {
        // Tears down owned ghosts and positions before destroying this object; both collections
        // are nulled afterwards.
        foreach (var ghort in ghorts)
        {
            ghort.Value.destroyMe();
        }

        ghorts = null;

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].destroyMe();
        }

        positions = null;

        Destroy(this.gameObject);
    }

    public bool setChara(chara chara)
    {
        for (int i = 0;i < positions.Length; i ++)
        {
            // The first position that accepts this character ID wins; false means none did.
            if (positions[i].canDoSetChara(chara.CharaID))
            {
                setChara(positions[i], chara);
                return true;
            }
        }
        return false;
    }

    public bool setChara_forTest(int charaID)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            if (positions[i].canDoSetChara(charaID))
            {
                // Plays a position's animation directly, with no ghost and no character object.
                positions[i].startAnimation_ForTest(charaID);
                return true;
            }
        }
        return false;
    }

    void setChara(field_interior_position posScript, chara chara)
    {
        // Reserves the position for the character before the ghost starts moving.
        posScript.setCharaID(chara.CharaID);

        var ghort = field_interior_ghost.Create(chara.CharaID, chara.gameObject.transform.position, posScript.gameObject.transform.position);
        ghorts[ghortsIDCounter] = ghort;
        // Copies the key so the later removal uses this ghost's key, not the counter's value at
        // that time.
        var myKey = ghortsIDCounter;
        ghortsIDCounter++;

        // After the ghost delivers the character, the position animates. The ghost then leaves the
        // dictionary and walks out, and when it catches the character again the position is freed
        // and the price shown.
        ghort.OnPutChara += () =>
        {
            posScript.OnEndAnime += (position) => {
                ghorts.Remove(myKey);
                ghort.goToOutSide();
                ghort.OnCatchChara += () => {
                    posScript.resetChara();
                    endPlayAnimation(position);
                };
            };
            posScript.startAnimation();
        };


        ghort.OnCatchChara += () =>
        {
            // Registered at creation, so the original character object is destroyed on the ghost's
            // first catch.
            chara.destroyChara();
        };

    }

    private void endPlayAnimation(field_interior_position position)
    {
        // coinBox defaults to null in Create, so interiors built without one show no price.
        if (coinBox != null)
        {
            coinBox.showPrice(interiorPrice);
        }
        
    }
}

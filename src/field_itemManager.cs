/*
 * Tracks the item positions on the field and sends arriving characters to them. Awake numbers each
 * position, restores saved items from the save data's position-to-item map and builds an index
 * list over the positions. Start then splits a pending play-item count across the saved positions
 * and subscribes to the store button. setCharaAndMoveToPosition handles one character at a time
 * through the nowChooseChara flag, trying the interior, free positions, waiting slots and finally
 * a walk-off route. The selected item lives in itemID: showCanDoSetItemPos sets it,
 * hideCanDoSetItemPos resets it to -1, and OnSetItem reports changes to listeners.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class field_itemManager : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler, so invoking it works even when nothing has subscribed.
    /// </summary>
    public event Action<bool, int> OnSetItem = (isSet, itemID) => { };

    /// <summary>
    /// Awake sets each positionID to its array slot, so save-data keys and goFinishPosition's
    /// positionID index straight into this array.
    /// </summary>
    [SerializeField] private field_itemPosition[] positions;
    /// <summary>
    /// Extra waypoints for a character that no position, waiting slot or interior accepted; it
    /// walks them before being destroyed off screen.
    /// </summary>
    [SerializeField] GameObject[] noPosition;
    public GameObject item;
    [SerializeField] interiorManager interiorManager;
    [SerializeField] mainBtns mainBtn;

    /// <summary>
    /// Indices of positions holding saved items, captured in Awake for Start's count split and
    /// cleared afterwards.
    /// </summary>
    private List<int> hasItems;
    /// <summary>
    /// Added to the first transit point on the walk-off route only.
    /// </summary>
    private Vector3 startMoveOffset = new Vector3(-1.0f, 0.5f, 0.0f);
    /// <summary>
    /// Counts placements since the interior last accepted a character; once it is above 1, the next
    /// character is offered to the interior first.
    /// </summary>
    private int nextInterior = 0;
    /// <summary>
    /// -1 means no item is selected.
    /// </summary>
    public int itemID { get; set; }
    /// <summary>
    /// True while one placement call is choosing, so a concurrent call waits in waitForChooseChara
    /// instead of picking the same slot.
    /// </summary>
    private bool nowChooseChara;
    /// <summary>
    /// Order in which positions are tried in the first placement pass; reshuffled for characters
    /// whose CharaID is 0.
    /// </summary>
    private int[] positionsIndexList;

    void Awake()
    {
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].positionID = i;
        }

        itemID = -1;
        // The keys are copied into a list so that Start can index them after Awake.
        hasItems = new List<int>(dataManager.instance.saveObj.hasItemPos.Keys);
        for (int i = 0; i < hasItems.Count; i++)
        {
            positions[hasItems[i]].setItem(dataManager.instance.saveObj.hasItemPos[hasItems[i]]);
        }

        // Yields the indices 0 to Length-1, e.g. {0,1,2} for three positions; the element itself
        // is dropped.
        positionsIndexList = positions
                .Select((p, i) => new { p, Index = i })
                .Select(ano => ano.Index)
                .ToArray();
    }

    IEnumerator Start()
    {
        if (fieldSean.instance.CTP_playItemCount > 0)
        {
            // With a count of 7 and 3 saved positions, allCount is 1 and baseCount is 2, so the
            // first saved position gets 3 and the others get 2 each.
            int allCount = fieldSean.instance.CTP_playItemCount % dataManager.instance.saveObj.hasItemPos.Count;
            int baseCount = (fieldSean.instance.CTP_playItemCount - allCount) / dataManager.instance.saveObj.hasItemPos.Count;
            for (int i = 0; i < hasItems.Count; i++)
            {
                if((i == 0) && (allCount > 0))
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(baseCount + allCount);
                }
                else
                {
                    positions[hasItems[i]].beforeHasLoadCharaPriceCount(baseCount);
                }

                // Handles one position per frame.
                yield return null;
            }
        }

        // The list is needed only for the split above.
        hasItems.Clear();
        mainBtn.OnClickStoreBtn += clickStoreBtnEvent;
    }

    /// <summary>
    /// Applies every saved item to its position, skipping positions that already hold it, one per
    /// frame.
    /// </summary>
    public IEnumerator load()
    {
        Dictionary<int, int>.KeyCollection.Enumerator e = dataManager.instance.saveObj.hasItemPos.Keys.GetEnumerator();
        bool next = true;
        while (next)
        {
            // MoveNext is wrapped on its own so that the yield return stays outside the try, which
            // C# requires when there is a catch clause; if enumeration throws, the coroutine just
            // ends.
            try
            {
                next = e.MoveNext();
            }
            catch
            {
                yield break;
            }

            if (!next)
            {
                yield break;
            }

            if (!positions[e.Current].hasItemID(dataManager.instance.saveObj.hasItemPos[e.Current]))
                positions[e.Current].setItem(dataManager.instance.saveObj.hasItemPos[e.Current]);
            yield return null;
        }
    }

    IEnumerator waitForChooseChara()
    {
        while (nowChooseChara)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Places one character: at most every third call it is offered to the interior first.
    /// Otherwise it is tried at a free position, then at a waiting slot, then at the interior. If
    /// none of these accepts it, it walks the transit points and noPosition and is destroyed off
    /// screen.
    /// </summary>
    public IEnumerator setCharaAndMoveToPosition(GameObject chara, string charaID, int orderLayer, GameObject[] goItemTransitPos)
    {
        if (nowChooseChara)
        {
            yield return StartCoroutine(waitForChooseChara());
        }

        nowChooseChara = true;

        // The flag is cleared on a null character too, or later calls would wait forever.
        if (chara == null)
        {
            nowChooseChara = false;
            yield break;
        }

        chara _chara = chara.GetComponent<chara>();

        if (nextInterior > 1)
        {
            if (interiorManager.setChara(_chara))
            {
                nextInterior = 0;
                nowChooseChara = false;
                yield break;
            }
        }
        nextInterior++;

        // Rebuilds the index list if the positions array has changed size, so the loop below
        // cannot read past it.
        if (positionsIndexList.Length != positions.Length)
        {
            positionsIndexList = positions
                .Select((p, i) => new { p, Index = i })
                .Select(ano => ano.Index)
                .ToArray();
        }

        // Sorting by a fresh Guid per element gives a random order.
        if (_chara.CharaID == 0)
        {
            positionsIndexList = positionsIndexList
                .OrderBy(i => Guid.NewGuid()).ToArray();
        }

        for (int i = 0; i < positions.Length; i++)
        {
            if (positions[positionsIndexList[i]].canDoSetChara(_chara.CharaID))
            {
                if (positions[positionsIndexList[i]].notHasChara(_chara.CharaID))
                {
                    positions[positionsIndexList[i]].setAndStartMoveChara
                        (chara, charaID, goItemTransitPos);
                    nowChooseChara = false;
                    yield break;
                }
            }
        }

        // The waiting-slot pass goes in plain array order, not the shuffled order.
        for (int i = 0; i < positions.Length; i++)
        {
            if (positions[i].canDoSetChara(_chara.CharaID))
            {
                if (positions[i].notHasCharaWaiting(_chara.CharaID))
                {
                    positions[i].setAndStartMoveCharaWaiting
                        (chara, charaID, goItemTransitPos);
                    nowChooseChara = false;
                    yield break;
                }
            }
        }

        if (interiorManager.setChara(_chara))
        {
            nextInterior = 0;
            nowChooseChara = false;
            yield break;
        }

        // Fallback route: first transit point plus startMoveOffset, the remaining transit points,
        // then noPosition, then destruction once off screen.
        chara.GetComponent<chara>().startMove(goItemTransitPos[0].transform.position + startMoveOffset);
        for (int i = 1; i < goItemTransitPos.Length; i++)
        {
            chara.GetComponent<chara>().addNextPosition(goItemTransitPos[i].transform.position);
        }
        for (int i = 0; i < noPosition.Length; i++)
        {
            chara.GetComponent<chara>().addNextPosition(noPosition[i].transform.position);
        }
        chara.GetComponent<chara>().outOfScreenDestroyChara();
        nowChooseChara = false;
    }

    /// <summary>
    /// When isMoveFinish is true, the queued waypoints are dropped and the character starts fresh
    /// at the first finish point. Otherwise the first finish point goes through
    /// clearNextLastAndAddPosition and the rest are appended to the existing queue.
    /// </summary>
    public void goFinishPosition(GameObject _chara, int positionID, bool isMoveFinish)
    {
        chara chara = _chara.GetComponent<chara>();
        if (isMoveFinish)
        {
            chara.clearAllNextPosition();
            for (int i = 0; i < positions[positionID].finishTransitPos.Length; i++)
            {
                if (i == 0)
                {
                    chara.startMove(positions[positionID].finishTransitPos[i].transform.position);
                }
                else
                {
                    chara.addNextPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
            }
        }
        else
        {
            for (int i = 0; i < positions[positionID].finishTransitPos.Length; i++)
            {
                if (i == 0)
                {
                    chara.clearNextLastAndAddPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
                else
                {
                    chara.addNextPosition(positions[positionID].finishTransitPos[i].transform.position);
                }
            }
        }

        chara.outOfScreenDestroyChara();
    }

    public void showCanDoSetItemPos(int _itemID)
    {
        // itemID is stored before the check, so a -1 argument still leaves no item selected and
        // the highlights are not shown.
        itemID = _itemID;

        if (itemID == -1)
        {
            Debug.LogError("field_itemManager itemIDが-1だよ。");
            return;
        }

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].showEnablePosition();
        }
    }

    public void hideCanDoSetItemPos()
    {
        itemID = -1;

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].hideEnablePosition();
        }
    }

    /// <summary>
    /// Only the first position holding the item is disabled.
    /// </summary>
    public void disableItemPos(int _itemID)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            if (positions[i].hasItemID(_itemID))
            {
                OnSetItem(false, _itemID);

                positions[i].disableItem(_itemID);

                soundManager.instance.PlaySe("disable_item", soundManger_clipState.SE);
                break;
            }
        }
    }

    public void setItemComplete(bool isSet, int itemID)
    {
        if (OnSetItem != null)
        {
            OnSetItem(isSet, itemID);
        }

        // Highlights are hidden only when the item was actually placed.
        if (isSet)
        {
            hideCanDoSetItemPos();
        }
    }

    /// <summary>
    /// Store button while an item is selected: reports it as unset, marks it DISABLE in the save
    /// data and clears the selection.
    /// </summary>
    public void clickStoreBtnEvent()
    {
        if (itemID > -1 && OnSetItem != null)
        {
            OnSetItem(false, itemID);

            dataManager.instance.saveObj.itemSituation[itemID] = itemSituation.DISABLE;
            hideCanDoSetItemPos();
        }
    }
}

/*
 * Applies items from the second item table to the field. Table items raise the food table count,
 * room items swap the room sprite and camera background colour, and unlock items set a save flag.
 * Awake restores the saved room sprite and its colour at startup. setAction applies one item and,
 * for rooms, updates the save data so that only the newly chosen room stays SET.
 */
using System.Collections.Generic;
using UnityEngine;

public class field_itemManagerFor2 : MonoBehaviour
{
    [SerializeField] field_setFood foodManager;
    [SerializeField] SpriteRenderer room;
    [SerializeField] field_cameraDandP zoomAndMoveManager;
    /// <summary>
    /// Indexed by the item's count minus one, so a room item with count 1 uses element 0.
    /// </summary>
    [SerializeField] Color[] cameraBgColor;

    private int beforeRoomID;

    void Awake()
    {
        // An empty saved name means no room was chosen, so no sprite is shown.
        if (!string.IsNullOrEmpty(dataManager.instance.saveObj.roomSpriteName))
        {
            room.sprite = dataManager.instance.loadSprite(contentsType.item2, dataManager.instance.saveObj.roomSpriteName);
            // The colour changes only if a room item with that sprite name exists.
            int cameraBgColorIndex = dataManager.instance.itemStateFor2.param.FindIndex
                (x => x.spriteImg == dataManager.instance.saveObj.roomSpriteName);
            if (cameraBgColorIndex > -1)
            {
                Camera.main.backgroundColor = cameraBgColor[dataManager.instance.itemStateFor2.param[cameraBgColorIndex].count - 1];
            }
        }
        else
        {
            room.sprite = null;
        }
    }

    public void setAction(int itemID)
    {
        switch (dataManager.instance.itemStateFor2.param[itemID].type)
        {
            case (int)item2Type.TABLE:
                // The table count takes the larger of the item's count and the saved tableCount:
                // an item count of 2 with a saved 4 keeps 4.
                int count = dataManager.instance.itemStateFor2.param[itemID].count;
                if(dataManager.instance.saveObj.tableCount > count)
                {
                    count = dataManager.instance.saveObj.tableCount;
                }
                foodManager.setTable(count, true);
                break;
            case (int)item2Type.ROOM:
                room.sprite = dataManager.instance.loadSprite
                    (contentsType.item2, dataManager.instance.itemStateFor2.param[itemID].spriteImg);
                Camera.main.backgroundColor = cameraBgColor[dataManager.instance.itemStateFor2.param[itemID].count - 1];

                // The keys are copied to a list because the loop writes back into the same
                // dictionary.
                List<int> itemIDList = new List<int>(dataManager.instance.saveObj.itemSituationFor2.Keys);
                for (int i = 0; i < itemIDList.Count; i++)
                {
                    // Every other room item still marked SET becomes DISABLE, leaving this room as
                    // the only one set.
                    if(dataManager.instance.saveObj.itemSituationFor2[itemIDList[i]] == itemSituation.SET &&
                        dataManager.instance.itemStateFor2.param[itemIDList[i]].type == (int)item2Type.ROOM &&
                        itemID != itemIDList[i])
                    {
                        dataManager.instance.saveObj.itemSituationFor2[itemIDList[i]] = itemSituation.DISABLE;
                    }
                }
                dataManager.instance.saveObj.roomSpriteName = dataManager.instance.itemStateFor2.param[itemID].spriteImg;

                for (int i = 0; i < dataManager.instance.itemStateFor2.param.Count; i++)
                {
                    if (dataManager.instance.itemStateFor2.param[i].type != (int)item2Type.ROOM) continue;
                    if(dataManager.instance.itemStateFor2.param[i].spriteImg ==
                        dataManager.instance.itemStateFor2.param[itemID].spriteImg)
                    {
                        break;
                    }
                }

                break;
            case (int)item2Type.UNLOCK:
                // Saved at once, unlike the other item types.
                dataManager.instance.saveObj.buyShowAllChara = true;
                dataManager.instance.save();
                break;
        }
    }
}

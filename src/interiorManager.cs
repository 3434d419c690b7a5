/*
 * Tracks which interior piece fills each position slot. Pieces are built from the saved map of
 * position to interior, and replaced when a new interior is chosen. setAction looks up an
 * interior's parameters by sprite, swaps the piece at its slot through setInterior, then writes
 * the choice back to the save data. setChara offers a character to each piece in turn.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class interiorManager : MonoBehaviour
{

    [SerializeField] field_itemPosCoinBox coinBox;
    List<field_interior> positions = new List<field_interior>();

    void Awake()
    {

		foreach (var post in dataManager.instance.saveObj.hasInteriorPos)
		{
			field_interior pos = field_interior.Create((interiorType)post.Value, (interiorPositionType)post.Key, coinBox);
			positions.Add(pos);
		}
    }

	public void setInterior(int interiorSprite,interiorType type,interiorPositionType postType)
	{
		for(int i = 0; i < positions.Count;i++)
		{
			if(positions[i].PositionType == postType)
			{
				// Takes every other sprite marked SET. Any whose parameters put it at this same
				// slot with a different interior ID is set to DISABLE, so the replaced item is no
				// longer marked as set.
				var backs = dataManager.instance.saveObj.interiorSituation.Where (x => x.Key != interiorSprite && x.Value == itemSituation.SET).ToList();
				backs.ForEach(x => 
				{
					for(int j = 0; j < dataManager.instance.interiorState.param.Count;j++)
					{
						if(dataManager.instance.interiorState.param[j].sprite == x.Key && dataManager.instance.interiorState.param[j].interiorID != (int)type && dataManager.instance.interiorState.param[j].position == (int)postType)
						{
							dataManager.instance.saveObj.interiorSituation[x.Key] = itemSituation.DISABLE;		
						}
					}
				});
				positions [i].destroyMe ();
				positions.RemoveAt (i);

				// Stopping right after RemoveAt keeps the index valid. If no piece held the slot,
				// a new piece is still created below.
				break;
			}
		}
		field_interior pos = field_interior.Create (type, postType, coinBox);
		positions.Add(pos);
	}

	public void setAction(int interiorSprite)
	{
		// First throws if no parameter entry has this sprite.
		var compareParam = dataManager.instance.interiorState.param.First(x => x.sprite == interiorSprite);
		setInterior (interiorSprite, (interiorType)compareParam.interiorID, (interiorPositionType)compareParam.position);
		dataManager.instance.saveObj.hasInteriorPos [compareParam.position] = compareParam.interiorID;
	}

	public bool setChara(chara chara)
	{
		for (int i = 0; i < positions.Count; i++)
		{
			// The first piece that accepts the character ends the search; false means no piece
			// took it.
			if (positions[i].setChara(chara) == true)
			{
				return true;
			}
		}

		return false;
	}
}

/*
 * A placed field item that shows the item sprite, or a character's play animation while a
 * character stands at it. It reads the price and playable character IDs from itemState by itemID.
 * startAnime switches to the character's frames, and stopAnime returns to the item sprite.
 */
using UnityEngine;

public class field_item : paraparaAnime
{
  /// <summary>
  /// アイテムID
  /// </summary>
  public int itemID;

  /// <summary>
  /// アイテムID
  /// </summary>
  public int ItemID { get { return itemID; } }

  /// <summary>
  /// このアイテムを使用すると登場するキャラID
  /// </summary>
  public int[] PlayCharaID { get { return dataManager.instance.itemState.param[itemID].playCharaID; } }

  /// <summary>
  /// 価値(値段) 最初に出て尚且つ自由 行動可能になるまでは経験値がもらえる
  /// </summary>
  public int Money { get { return dataManager.instance.itemState.param[itemID].money; } }

  /// <summary>
  /// アイテムIDをセット
  /// </summary>
  /// <param name="_itemID">Item I.</param>
  public void setItemID(int _itemID)
  {
    // Sets the ID before loading the sprite, because the sprite name is looked up by itemID.
    itemID = _itemID;

    // スプライト変更
    render.sprite = dataManager.instance.loadSprite(contentsType.item, dataManager.instance.itemState.param[itemID].spriteImg);
  }

  /// <summary>
  /// キャラ配置地点で歩いているアニメーションを再生
  /// </summary>
  public void startAnime(int charaID)
  {
    // デフォルトキャラの場合
    if (charaID == dataManager.instance.charaState.param[0].sprite)
    {
        // The default character's frames depend on the item, so they are indexed by itemID rather
        // than charaID.
        _startAnime(dataManager.instance.loadSprites(contentsType.chara, dataManager.instance.defaultCharaPlaySprite.play[itemID].spriteImgName ),  dataManager.instance.defaultCharaPlaySprite.play[itemID].playAnimeSpeed, dataManager.instance.defaultCharaPlaySprite.play[itemID].playMaxIntervalCount, dataManager.instance.defaultCharaPlaySprite.play[itemID].playInterval);
    }
    else
    {
      // Any other character uses its own play frames, indexed by charaID, whatever the item is.
      _startAnime(dataManager.instance.loadSprites(contentsType.chara, dataManager.instance.charaSprite.chara[charaID].playImgName ),  dataManager.instance.charaSprite.chara[charaID].playAnimeSpeed, dataManager.instance.charaSprite.chara[charaID].playMaxIntervalCount, dataManager.instance.charaSprite.chara[charaID].playInterval);
    }

  }

  /// <summary>
  /// アイテムのスプライトにして再生を止める
  /// </summary>
  public void stopAnime()
  {
    // Stops the frames and shows the item's own sprite again.
    _stopAnime(dataManager.instance.loadSprite(contentsType.item, dataManager.instance.itemState.param[itemID].spriteImg));
  }

}

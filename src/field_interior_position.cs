/*
 * Controls one character slot inside a room, placed left, right or bottom, that plays a
 * character's sprite animation for a fixed time. setUp finds the room's entry in
 * interiorCharaPlaySprite and maps each character ID allowed at this localPositonID to its index
 * in that side's list. A caller checks canDoSetChara, stores the ID with setCharaID, and calls
 * startAnimation. That runs the base class's sprite animation plus a one-second countdown that
 * fires OnEndAnime with this slot. Stopping game time pauses the countdown, and resetChara empties
 * the slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class field_interior_position : paraparaAnime
{
  /// <summary>
  /// Receives the slot itself, so one handler can serve several slots; resetChara clears it.
  /// </summary>
  public event System.Action<field_interior_position> OnEndAnime = delegate { };

  /// <summary>
  /// 自分の立ち位置の幻影を制御するためのID
  /// </summary>
  [SerializeField]
  private int localPositonID;

  // 室内のポジション,室内タイプ,室内の場所
  interiorType interiorType;
  interiorPositionType positionType;

  // scriptableobject のデータを検索するためのインデックス
  int interiorDataIdx = 0;

  // 室内のポジションで表示するキャラID,キャラID
  int hasChara = -1;
  /// <summary>
  /// -1 means empty; setCharaID and startAnimation_ForTest fill it, and resetChara clears it.
  /// </summary>
  public bool HasChara { get { return hasChara >= 0; } }
  public void setCharaID(int charaID)
  {
    hasChara = charaID;
  }

  /// <summary>
  /// The enumerator is kept as well as the Coroutine, because stopTime restarts that same
  /// enumerator to resume the countdown.
  /// </summary>
  Coroutine moveCharaCorutine;
  IEnumerator moveCharaIenumrator;
  WaitForSeconds waitTime = new WaitForSeconds(1f);

  /// <summary>
  /// Character ID mapped to its index in this side's list of the room entry; it stays empty until
  /// setUp runs.
  /// </summary>
  Dictionary<int, int> idxAndCharaID = new Dictionary<int, int>();
  /// <summary>
  /// True only for an empty slot whose map has an entry for charaID.
  /// </summary>
  public bool canDoSetChara(int charaID)
  {
    return hasChara == -1 && idxAndCharaID.Count > 0 && idxAndCharaID.ContainsKey(charaID);
  }

  public void setUp (interiorType interiorType, interiorPositionType positionType)
  {
    this.interiorType = interiorType;
    this.positionType = positionType;
    this.idxAndCharaID = this.setIdxAndCharaID(this.interiorType, this.localPositonID);
  }

  // アイテムやギミックのリセット時の呼び出し前提
  public void destroyMe()
  {
    // Skips the reset when no character was ever placed.
    if (hasChara == -1) return;

    resetChara();
  }

  void Start ()
  {
    gameManager.instance.stopTimeEvent.AddListener(this.stopTime);
  }

  void OnDestroy()
  {
    resetChara();

    gameManager.instance.stopTimeEvent.RemoveListener(this.stopTime);
  }

  /// <summary>
  /// キャラIDと時間計測と,コールバックをリセットする
  /// </summary>
  public void resetChara()
  {
    this.hasChara = -1;
    this.render.sprite = null;
    this.OnEndAnime = null;

    StopAllCoroutines();
    this.moveCharaIenumrator = null;
    this.moveCharaCorutine = null;
  }

  /// <summary>
  /// アニメーション再生開始
  /// </summary>
  public void startAnimation()
  {
    // getData looks up hasChara in the map, so setCharaID with an allowed ID must come first.
    charaPlayInterirorScriptContent contentsData = this.getData(this.hasChara);
    string[] spriteImgNames = contentsData.spriteImgName;

    if (contentsData != null)
    {
      this._startAnime(dataManager.instance.loadSprites(contentsType.chara, spriteImgNames), contentsData.playAnimeSpeed , contentsData.playMaxIntervalCount, contentsData.playInterval);

      // Starts the countdown that ends the stay; the _startAnime call above starts only the sprite
      // frames.
      this.moveCharaCorutine = StartCoroutine(this.moveCharaIenumrator = this.playChara());
    }
    else
    {
      Debug.LogError("利用できないキャラIDを指定しているよ");
    }
  }

  /// <summary>
  /// Plays the frames only and starts no countdown, so OnEndAnime never fires from this path.
  /// </summary>
  public void startAnimation_ForTest(int charaID)
  {
    hasChara = charaID;

    charaPlayInterirorScriptContent contentsData = this.getData(charaID);
    string[] spriteImgNames = contentsData.spriteImgName;

    if (contentsData != null)
    {
      this._startAnime(dataManager.instance.loadSprites(contentsType.chara, spriteImgNames), contentsData.playAnimeSpeed, contentsData.playMaxIntervalCount, contentsData.playInterval);
    }
    else
    {
      Debug.LogError("利用できないキャラIDを指定しているよ");
    }
  }

  /// <summary>
  /// Counts whole seconds. A PlayInteriorTime of 3 drops to 0 over three ticks, and the fourth tick
  /// fires OnEndAnime, about 4 seconds after the start.
  /// </summary>
  IEnumerator playChara()
  {
    float afterStartDelayTime = fieldSean.instance.PlayInteriorTime;
    
    while (true)
    {
      yield return this.waitTime;

      // 開始から一定時間アニメーションを再生する
      if (afterStartDelayTime > 0)
      {
        afterStartDelayTime--;
      }
      else
      {
        this.OnEndAnime?.Invoke(this);
        break;
      }
    }
  }

  void stopTime (bool isStop)
  {
    if (this.moveCharaIenumrator == null || this.moveCharaCorutine == null) return;

    if (isStop)
    {
      StopCoroutine(this.moveCharaIenumrator);
    }
    else
    {
      // Restarting the stored enumerator continues from its last yield, keeping the remaining
      // count.
      StartCoroutine(this.moveCharaIenumrator);
    }
  }
  /// <summary>
  /// charaDataのIDに対して配列番号を連想配列で返す
  /// </summary>
  /// <param name="itenriorType">室内のタイプ</param>
  /// <param name="localPositonID">positiontypeが入っているインスペクターを除いた配置順のID</param>
  /// <returns></returns>
  Dictionary<int, int> setIdxAndCharaID(interiorType itenriorType, int localPositonID)
  {
    // Only the branch for this.positionType runs; any other type returns an empty map and leaves
    // interiorDataIdx unchanged.
    Dictionary<int, int> resultAry = new Dictionary<int, int>();

    switch (this.positionType)
    {
       case interiorPositionType.left:

       // First throws if no room entry has this interiorID.
       var _data = dataManager.instance.interiorCharaPlaySprite.contents.Select((p, i) => new { Content = p, Index = i }).First(x => x.Content.interiorID == (int)itenriorType);
       interiorDataIdx = _data.Index;


      dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].left.Select((p, i) => new { Content = p, Index = i })
      .Where(ano => ano.Content.localPosition == localPositonID).ToList().ForEach(x => {
        // The index is the position in the whole side list. If the same charaID appears twice for
        // this localPosition, the later index wins.
        resultAry[x.Content.charaID] = x.Index;
      });

       break;
       case interiorPositionType.right:

       var _data2 = dataManager.instance.interiorCharaPlaySprite.contents.Select((p, i) => new { Content = p, Index = i }).First(x => x.Content.interiorID == (int)itenriorType);
       interiorDataIdx = _data2.Index;

      dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].right.Select((p, i) => new { Content = p, Index = i })
      .Where(ano => ano.Content.localPosition == localPositonID).ToList().ForEach(x => {
        resultAry[x.Content.charaID] = x.Index;
      });

       break;
       case interiorPositionType.bottom:

       var _data3 = dataManager.instance.interiorCharaPlaySprite.contents.Select((p, i) => new { Content = p, Index = i }).First(x => x.Content.interiorID == (int)itenriorType);
       interiorDataIdx = _data3.Index;

      dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].bottom.Select((p, i) => new { Content = p, Index = i })
      .Where(ano => ano.Content.localPosition == localPositonID).ToList().ForEach(x => {
        resultAry[x.Content.charaID] = x.Index;
      });

       break;
    }

    return resultAry;
  }

  /// <summary>
  /// キャラIDに対して、配列要素の指定をして返す
  /// </summary>
  /// <returns>The data.</returns>
  /// <param name="charaID">Chara I.</param>
  charaPlayInterirorScriptContent getData(int charaID )
  {
    // The map's indexer throws for a charaID that setUp did not map.
    switch (this.positionType)
    {
      case interiorPositionType.left:
        return dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].left[idxAndCharaID[charaID]];
      case interiorPositionType.right:
        return dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].right[idxAndCharaID[charaID]];
      case interiorPositionType.bottom:
        return dataManager.instance.interiorCharaPlaySprite.contents[interiorDataIdx].bottom[idxAndCharaID[charaID]];
    }

    // Reached only for position types outside left, right and bottom.
    Debug.LogError("interiorID/positionID/localPositonID のどちらかが間違ってるよ");

    return null;
  }
}

/*
 * Asset type listing play animations, each with its sprite names, animation speed and interval
 * settings, matching the play fields of chara_spritsContents.
 */
using UnityEngine;
using MsgPack.Serialization;

[System.Serializable]
public class defaultCharaPlaySprite : ScriptableObject
{
	public defaultCharaPlaySpriteContetns[] play;
}

[System.Serializable]
public class defaultCharaPlaySpriteContetns
{
	public string[] spriteImgName;
	public float playAnimeSpeed;
	public int playMaxIntervalCount;
	public float playInterval;
}

/*
 * Asset type holding one record per character: sprite name lists for the idle, walk, walk-back,
 * eat and play animations, their speeds, the eat and play interval settings, and a 2D movement
 * speed.
 */
using UnityEngine;
using MsgPack.Serialization;

[System.Serializable]
public class chara_spriteData : ScriptableObject
{
	public chara_spritsContents[] chara;
}

[System.Serializable]
public class chara_spritsContents
{
	public string[] idleImgName;
	public string[] walkImgName;
	public string[] walkBackImgName;
	public string[] eatImgName;
	public string[] playImgName;
	public float walkAnimeSpeed;
	public float eatAnimeSpeed;
	public int eatMaxIntervalCount;
	public float eatInterval;
	public float playAnimeSpeed;
	public int playMaxIntervalCount;
	public float playInterval;
	public Vector2 speed;
}

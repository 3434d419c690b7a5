/*
 * Asset type describing, for each interior identified by name and ID, the play animations placed
 * on its left, right and bottom sides. Each entry ties a position and a character ID to sprite
 * names, an animation speed and interval settings.
 */
using UnityEngine;
using MsgPack.Serialization;

[System.Serializable]
public class charaPlayInterirorScript : ScriptableObject
{
	public charaPlayInterirorScriptContents[] contents;
}

[System.Serializable]
public class charaPlayInterirorScriptContents
{
	public string interiorName;
	public int interiorID;
	public charaPlayInterirorScriptContent[] left;
	public charaPlayInterirorScriptContent[] right;
	public charaPlayInterirorScriptContent[] bottom;

}
[System.Serializable]
public class charaPlayInterirorScriptContent
{
	public int localPosition;
	public int charaID;
	public string[] spriteImgName;
	public float playAnimeSpeed;
	public int playMaxIntervalCount;
	public float playInterval;
}

/*
 * Shows a spawned character walking in a small popup. setCharaID loads the character's walk
 * frames, widens the image to the first frame's proportions and triggers the show animation. It
 * then cycles frames every 0.3 s until finishAnime. Only the last character's frames are cached; a
 * different ID reloads them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class miniObj_clickAddChara : MonoBehaviour
{
	[SerializeField]
	private Image render;

	[SerializeField]
	private GameObject newObj;
	[SerializeField]
	private GameObject txt;

	[SerializeField]
	private Animator anim;

	readonly int anim_showAnime = Animator.StringToHash("showAnime");

	private WaitForSeconds waitTime =new WaitForSeconds(0.3f);

	//元のスプライトサイズ
	private Vector2 defaultSpriteSize;
	
	//元のスプライト数値
	private float defaultSpriteBoundsX;
	//スプライト設定値
	private Vector2 spriteRectSize =Vector2.zero;

	private RectTransform spriteRect;

	private  Coroutine loopAnimeCoroutine;
	
	private  bool endLoopAnime ;
	
	
	private charaCache cacheObj;
	/// <summary>
	/// Frames for one character; maxCount equals the walk frame count.
	/// </summary>
	public struct charaCache
	{
		public int charaID;
		public Sprite[] sprite;
		public int maxCount;
	}



	private void Awake()
	{
		spriteRect = render.gameObject.GetComponent<RectTransform>();
		// Reference width comes from the sprite assigned in the inspector, so render needs a
		// sprite before Awake.
		defaultSpriteBoundsX = render.sprite.bounds.size.x;
		defaultSpriteSize = spriteRect.sizeDelta;
	}
	public void setCharaID(int charaID ,bool isNew)
	{
		
		newObj.SetActive(isNew);
		endLoopAnime = false;
		
		// A null sprite array means nothing has been cached yet.
		if (cacheObj.sprite==null) {

			cacheObj =setUpAniemObj(charaID);
		}
		else if(cacheObj.charaID != charaID)
		{
			cacheObj =setUpAniemObj(charaID);
		}

		if (loopAnimeCoroutine != null)
		{
			StopCoroutine(loopAnimeCoroutine);
		}
		loopAnimeCoroutine = StartCoroutine(loopAnime(cacheObj.sprite,cacheObj.maxCount));

	}

	private IEnumerator loopAnime(Sprite[] sprite,int max)
	{
		var count = 0;
		anim.SetTrigger(anim_showAnime);
		while (true)
		{
			render.sprite = sprite[count];
			count++;
			if (count == max) {
				count = 0;
			}

			yield return waitTime;

			// The flag is read after the wait, so the current frame stays shown for one more
			// interval.
			if (endLoopAnime) {
				break;
			}
		}
	}
	private charaCache setUpAniemObj(int charaID)
	{
		charaCache cache;
		cache.charaID = charaID;
		// Walk frames come from the charaSprite entry indexed by the character's sprite parameter
		// in charaState.
		cache.maxCount = dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[charaID].sprite].walkImgName.Length;
		cache.sprite = new Sprite[cache.maxCount];
		for (int i = 0; i < cache.maxCount; i++)
		{
			cache.sprite[i] = dataManager.instance.loadSprite(contentsType.chara,
				dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[charaID].sprite].walkImgName[i]);
			
		}
		render.sprite = cache.sprite[0];
		
		spriteRectSize = defaultSpriteSize;
		// Only the width scales: default width 100, reference bounds 1.0 and a new sprite 1.5 wide
		// give a width of 150.
		spriteRectSize.x *= render.sprite.bounds.size.x / defaultSpriteBoundsX;
		spriteRect.sizeDelta = spriteRectSize;

		return cache;


	}


	public void finishAnime()
	{
		// Safe to call repeatedly; the new marker is hidden every time.
		if (!endLoopAnime) {
			
			if (loopAnimeCoroutine != null) {
				StopCoroutine(loopAnimeCoroutine);
			}
			endLoopAnime = true;
		}

		newObj.SetActive(false);
	}
	
}

/*
 * Plays a free or buy flyer sprite animation over a black background with a sound, cycling frames
 * every animeSpeed seconds. After loopCount frames it hides the image and background. Calling
 * startAnime with isStart false stops the animation and hides everything.
 */
using UnityEngine;
using UnityEngine.UI;
public class flyerAnime : MonoBehaviour
{
	[SerializeField]
	private string[] freeSprites;
	[SerializeField]
	private string[] buySprites;

	[SerializeField]
	private float animeSpeed;

	[SerializeField]
	private int loopCount;

	[SerializeField]
	private Image freeRender;
	[SerializeField]
	private Image buyRender;

	[SerializeField]
	private GameObject blackBg;

	private Coroutine animeCorutine;
	
	public void startAnime(flyerType type,bool isStart=true)
	{
		// Stopping the previous loop first keeps two coroutines from writing to the same Image
		// after a restart.
		if (animeCorutine !=null)
		{
			StopCoroutine(animeCorutine);
		}
		blackBg.SetActive(isStart);
		if (!isStart) {
			allObjectVisible(false);
			return;
			
		}
		var count =0;
		var totalCount = 0;
		// count wraps over the frames: with 4 sprites it runs 0,1,2,3,0,...
		var Length = type==flyerType.free ? freeSprites.Length : buySprites.Length;
		showSwitchObject(type);
		soundManager.instance.PlaySe("auto_add_osumousan", soundManger_clipState.SE);

		var currentSprite =dataManager.instance.loadSprites(contentsType.flyer, type == flyerType.free
			? freeSprites : buySprites);

		animeCorutine = StartCoroutine(fieldSean.instance.loop(animeSpeed, () => {

			showSprite(type,currentSprite[count]);
			
			count++;
			if (count==Length) {
				count = 0;
			}

			// totalCount counts frames, not cycles: with 4 sprites and loopCount 8 the sequence
			// plays twice before stopping.
			totalCount++;
			if (totalCount==loopCount) {
				if (animeCorutine != null) {
					
					objectVisible(type, false);
					currentSprite[0] = null;
					currentSprite[1] = null;
					blackBg.SetActive(false);
					StopCoroutine(animeCorutine);
				}
			}

		}));
	}

	private void allObjectVisible(bool isShow)
	{
		
			freeRender.gameObject.SetActive(isShow);
			buyRender.gameObject.SetActive(isShow);
	
	}
	private void showSwitchObject(flyerType type)
	{
		var isFree =type == flyerType.free;
			freeRender.gameObject.SetActive(isFree);
			buyRender.gameObject.SetActive(!isFree);

	}


	private void objectVisible(flyerType type,bool isShow)
	{
		if (type==flyerType.free)
		{
			freeRender.gameObject.SetActive(isShow);
		}
		else
		{
			buyRender.gameObject.SetActive(isShow);
		}
	}

	private void showSprite(flyerType type,Sprite sprite)
	{
		if (type == flyerType.free)
		{
			freeRender.sprite=sprite;
		}
		else
		{
			buyRender.sprite=sprite;
		}
		
	}
}

/*
 * Runs a click-driven character spawner. Each add() call advances a progress bar through the
 * inherited addCountAndMoveBar. Once the count passes maxHelth, add() spawns a character via
 * fieldSean and hands it to miniObj for display. A free or buy flyer mode animates the button
 * sprite and runs a coroutine that calls add() every AutoClickCharaAddSpeed seconds, mirroring the
 * saved remaining time into timeTxt. That loop ends when the saved time reaches -2 (loop stops
 * only) or, on a change, drops to -1 or below (the UI is restored). While the field is full, a
 * separate coroutine disables both buttons and polls every 3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class clickAddChara : healthBar
{
	[SerializeField]
	private GameObject progressBarParent;

	[SerializeField]
	private miniObj_clickAddChara miniObj;

	[SerializeField]
	private Button addCharaBtn;
	[SerializeField]
	private Image addCharaBtnRender;
	[SerializeField]
	private string[] freeAutoClcikSprite;

	[SerializeField]
	private string[] buyAutoClcikSprite;


	[SerializeField]
	private Button flyerBtn;

	[SerializeField]
	private Text reaCharaUpTxt;

	[SerializeField]
	private Text timeTxt;
	[SerializeField]
	private float btnAnimateTime;


	private int clickCount;

	private Sprite defaultSprite;


	/// <summary>
	/// True while a loopFree or loopBuy coroutine runs; showCountDownObj checks it so a second
	/// auto-add loop is not started.
	/// </summary>
	[HideInInspector]

	public bool isStartAutoSpown { get; private set; }


	/// <summary>
	/// Last saved remaining time written to timeTxt, so the text is only reformatted when the saved
	/// value changes.
	/// </summary>
	private int currentAddCharaTime;

	private Coroutine animeCorutine;

	/// <summary>
	/// Guards maxFieldChara so that repeated add() calls on a full field start only one polling
	/// coroutine.
	/// </summary>
	private bool maxFieldCharaStartColutine;
	protected override void Awake()
	{
		isStartAutoSpown = false;
		// Assigned before base.Awake() runs, and before the first addCountAndMoveBar call sizes
		// the bar against it.
		maxHelth = fieldSean.instance.CharaSpownMaxClickCount;
		base.Awake();
		progressBarParent.SetActive(false);
		addCountAndMoveBar(clickCount,true);

		defaultSprite = addCharaBtnRender.sprite;
		// Resumes a saved flyer session on load; a positive free time is checked before the buy
		// time, so free wins if both are set.
		if (dataManager.instance.systemSaveObj.freeAddCharaTime>0)
		{
			showCountDownObj(flyerType.free);
		}
		else if (dataManager.instance.systemSaveObj.buyAddCharaTime > 0) {
			showCountDownObj(flyerType.buy);
		}
	}
	public void startCountDown(flyerType type)
	{
		showCountDownObj(type);
		addCharaBtn.interactable = false;
		gameManager.instance.addCharaCountDown(type, -1);
	}
	private void showCountDownObj(flyerType type)
	{
		flyerBtn.interactable = false;
		var count = 0;
		
		// count cycles 0..Length-1 over the loaded frames; with 3 sprites the button shows frames
		// 0,1,2,0,1,...
		var Length = type == flyerType.free ? freeAutoClcikSprite.Length : buyAutoClcikSprite.Length;
		var currentSprite =dataManager.instance.loadSprites(contentsType.flyer, type == flyerType.free
			? freeAutoClcikSprite : buyAutoClcikSprite);
		
		animeCorutine = StartCoroutine(fieldSean.instance.loop(btnAnimateTime, () => {
			
			if (type == flyerType.free)
			{
				addCharaBtnRender.sprite=currentSprite[count];
			}
			else
			{
				addCharaBtnRender.sprite = currentSprite[count];
			}

			count++;
			if (count == Length) {
				count = 0;
			}

		}));
		timeTxt.gameObject.SetActive(true);
		reaCharaUpTxt.gameObject.SetActive(true);
		

		// The text starts from the configured full duration; the loops overwrite it once the saved
		// remaining time differs from currentAddCharaTime.
		timeTxt.text = gameManager.instance.secondToTimeFormat((type == flyerType.free) ?
			gameManager.instance.StartFreeAddCharaTime: gameManager.instance.StartBuyAddCharaTime);

		// If an auto-add loop is already running, only the sprite animation and texts are set up
		// again.
		if (isStartAutoSpown) {
			return;
		}

		if (type == flyerType.free) {
			StartCoroutine(loopFree());
		}
		else{
			StartCoroutine(loopBuy());
		}
		
	}
	private IEnumerator loopFree()
	{

		isStartAutoSpown = true;
		var wait = new WaitForSeconds(gameManager.instance.AutoClickCharaAddSpeed);
		while (true)
		{

			// -2 ends the loop without restoring the button, texts or sprite, unlike the -1 path
			// below.
			if (dataManager.instance.systemSaveObj.freeAddCharaTime == -2)
			{
				break;
			}
			add();
			// currentAddCharaTime starts at 0, so a saved value such as 120 triggers an immediate
			// text update on the first pass.
			if (currentAddCharaTime != dataManager.instance.systemSaveObj.freeAddCharaTime) {
				currentAddCharaTime=dataManager.instance.systemSaveObj.freeAddCharaTime;
				timeTxt.text = gameManager.instance.secondToTimeFormat(dataManager.instance.systemSaveObj.freeAddCharaTime);
				// Only reached when the value changed; -1 or any value below it (other than -2,
				// handled above) finishes the session.
				if (currentAddCharaTime <= -1) {
					endSetAddCharaContObj();
					break;
				}
			}
			yield return wait;
		}

	}
	
	private IEnumerator loopBuy()
	{
		isStartAutoSpown = true;
		var wait = new WaitForSeconds(gameManager.instance.AutoClickCharaAddSpeed);
		while (true)
		{

			// Same flow as loopFree, but driven by the saved buy time.
			if (dataManager.instance.systemSaveObj.buyAddCharaTime == -2)
			{
				break;
			}
			add();
			if (currentAddCharaTime != dataManager.instance.systemSaveObj.buyAddCharaTime)
			{
				currentAddCharaTime=dataManager.instance.systemSaveObj.buyAddCharaTime;
				timeTxt.text = gameManager.instance.secondToTimeFormat(dataManager.instance.systemSaveObj.buyAddCharaTime);
				if (currentAddCharaTime <= -1) {
					endSetAddCharaContObj();
					break;
				}
			}
			yield return wait;
		}

	}
	private void endSetAddCharaContObj()
	{
		addCharaBtn.interactable = true;
		timeTxt.gameObject.SetActive(false);
		reaCharaUpTxt.gameObject.SetActive(false);
		if (animeCorutine !=null)
		{
			StopCoroutine(animeCorutine);
		}
		addCharaBtnRender.sprite= defaultSprite;
		// Only the buy time is reset here, whichever flyer type was running.
		dataManager.instance.systemSaveObj.buyAddCharaTime = 0;
		isStartAutoSpown = false;
		flyerBtn.interactable = true;
		commentManager.instance.showEvent(commentEvent.flyerEnd, contentsType.flyer, 0);
	}

	private IEnumerator maxFieldChara()
	{
		maxFieldCharaStartColutine = true;
		flyerBtn.interactable = false;
		NativeMessenger.ShowToast(nekoLangs.CHARA_ADD_CANT_MORE.load());
		var wait = new WaitForSeconds(3);
		var count = 0;
		while (true)
		{
			
			// count increments before the check and the wait comes last, so the earliest exit is
			// on the 14th pass, about 39 seconds after start, and only if the field is no longer
			// full then.
			count++;
			// Buttons follow the field state on every pass, so they re-enable as soon as space
			// frees up, even before the loop ends.
			flyerBtn.interactable = !fieldSean.instance.isCharaMax();
			addCharaBtn.interactable = !fieldSean.instance.isCharaMax();
			if (count>13)
			{
				if (!fieldSean.instance.isCharaMax())
				{
					maxFieldCharaStartColutine = false;
					break;
				}
			}
			yield return wait;
		}
		
	}
	public void add()
	{

		if (fieldSean.instance.isCharaMax())
		{
			if (!maxFieldCharaStartColutine) {
				StartCoroutine(maxFieldChara());
			}

			return;
		}
		// The bar is hidden between spawns and shown again on the first counted add.
		if (clickCount == 0) {
			progressBarParent.SetActive(true);
		}
		clickCount++;
		addCountAndMoveBar(clickCount,true);
		// Needs maxHelth + 1 counted adds per spawn: with maxHelth 10, the 11th add spawns and
		// resets the count to 0.
		if (clickCount > maxHelth) {
			clickCount = 0;
			progressBarParent.SetActive(false);
			var choose =fieldSean.instance.outSideSpownChara();
			miniObj.setCharaID(choose.charaID,choose.isNew);
			soundManager.instance.PlaySe("add_osumousan", soundManger_clipState.SE_PRELOAD);
		}
		
	}
	
}

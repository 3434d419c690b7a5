/*
 * Queues text messages and shows them one at a time on pooled nikonikoTextPrefab instances, each
 * in one of three vertical lanes. A message starts only when every instance is idle or when the
 * previous one has reported its center stop through centerEnd, which then pulls the next queued
 * message. Idle instances are reused; a new one is instantiated under this object when none is
 * idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class nikonikoText : MonoBehaviour
{
	[SerializeField]
	private nikonikoTextPrefab prefab;

	[SerializeField]
	private List<nikonikoTextPrefab>prefabScripts = new List<nikonikoTextPrefab>();

	private float[] targetY = new float[3];

	[SerializeField]
	private RectTransform myTransForm;

	[SerializeField]
	private Canvas canvas;
	
	//4番以降の場合は0に戻って3つ固定
	private int posCounter;

	private struct content
	{
		public string txt;
		public Sprite sprite;
		public Color color;
	}

	private List<content> contents = new List<content>();

	private bool isStandByOk;

	/// <summary>
	/// When false, setAndShow drops new messages.
	/// </summary>
	private bool activity = true;
	
	private float canvasWidth;

	private void Awake()
	{
		foreach (Transform child in gameObject.transform)
		{
			nikonikoTextPrefab script = child.GetComponent<nikonikoTextPrefab>();
			if (script != null)
			{
				prefabScripts.Add(script);
			}
		}
		
	}

	public void setActive(bool isShow)
	{
		activity = isShow;
		if (!isShow) {

			// Hiding empties the queue and ends every running instance.
			contents.Clear();
			for (int i = 0; i < prefabScripts.Count; i++)
			{
				prefabScripts[i].endAnim();
			}
		}
	}

	private void Start()
	{
		canvasWidth = Screen.width / canvas.scaleFactor;
		
		// Lanes sit at 1, 2 and 3 fifths of the screen height below the origin, in canvas units:
		// height 1000 at scale 1 gives -200, -400 and -600.
		float offset = Screen.height / (-canvas.scaleFactor) / 5.0f;
		float target = 0;         //目的地
		for (int i = 0; i < targetY.Length; i++) {
			target += offset;
			targetY[i] = target;
		}

	}
	
	public void setAndShow(string txt,Sprite sprite=null ,Color color=new Color())
	{
		if (!activity) {
			return;
		}

		content cont;
		cont.txt = txt;
		cont.sprite = sprite;
		cont.color = color;
		contents.Add(cont);
		setAndShow();
	}
	
	private void setAndShow( )
	{
		// After a center stop, isStandByOk skips the idle check so the next message can start
		// while earlier ones are still moving.
		if (prefabScripts.Count > 0 && !isStandByOk ) {
			for (int i = 0; i < prefabScripts.Count; i++)
			{
				if (prefabScripts[i].animState() != nikonikoTextPrefab.AnimState.idle)
				{
					return;
				}
			}
		}
		show( );
	}
	private void show()
	{
		if (contents.Count==0) {
			return;
		}

		isStandByOk = false;
		
		var script = createInstance();
		// centerEnd is called when this instance reaches its center stop.
		script.setContetnsAndsow(canvasWidth,contents[0].txt, targetY[posCounter], centerEnd, contents[0].sprite, contents[0].color, animeEnd);
		contents.RemoveAt(0);
		posCounter++;
		// Cycles lanes 0, 1, 2, 0, ...
		if (posCounter == targetY.Length) {
			posCounter = 0;
		}
		

	}
	//固定位置で文字がとまったら次の呼び出しを許可してキューがあるときだけshowする
	private void centerEnd()
	{
		if (contents.Count == 0) {
			isStandByOk = true;
			return;
		}
		show();
	}

	private void animeEnd()
	{
		
	}

	private nikonikoTextPrefab createInstance()
	{
		if (prefabScripts.Count>0) {
			for (int i = 0; i < prefabScripts.Count; i++)
			{
				if (prefabScripts[i].animState() == nikonikoTextPrefab.AnimState.idle)
				{
					return prefabScripts[i];
				}
					
			}
		}
		
		var instance =Object.Instantiate(prefab, gameObject.transform);
		prefabScripts.Add(instance);
		return instance;
	}
	
}

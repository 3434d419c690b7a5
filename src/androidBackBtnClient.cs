/*
 * Treats the Android back key as a stack. Handlers registered with add go on top, and re-adding an
 * existing handler moves it to the top. Each back press seen by the component that Initarize
 * creates runs the top handler's remove and pops it. When no handlers remain, the static
 * OnClickBackEmptyContents event fires instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class androidBackBtnClient : MonoBehaviour
{
	/// <summary>
	/// The empty delegate lets the event be raised even when nothing has subscribed.
	/// </summary>
	public static event Action OnClickBackEmptyContents = delegate { };

	public static void Initarize(GameObject parent = null)
	{
		if (parent == null)
		{
			parent = new GameObject("androidBackBtnCliant");
		}
		parent.AddComponent<androidBackBtnClient>();
	}

	/// <summary>
	/// The list is static, so every client component shares one stack.
	/// </summary>
	static List<IAndroidBackBtnHandler> handlers = new List<IAndroidBackBtnHandler>();

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			//Android で 戻るボタンが押された
			doLastHandlerAndDispose();
		};
	}

	public static void add(IAndroidBackBtnHandler handler)
	{
		var i = handlers.FindIndex(x => x.Equals(handler));
		if (i > -1)
		{
			//同じものがあったので移動
			var _handler = handlers[i];
			handlers.RemoveAt(i);
			handlers.Add(_handler);
		}
		else
		{
			handlers.Add(handler);
		}
	}

	static void doLastHandlerAndDispose()
	{
		if (handlers.Count == 0)
		{
			//ハンドラいない
			OnClickBackEmptyContents();
			return;
		}
		var idx = handlers.Count - 1;
		doHandler(idx);
		disposeHandler(idx);
	}

	static void doHandler(int idx)
	{
		if (handlers.Count <= idx)
		{
			return;
		}

		handlers[idx].remove();
	}

	static void disposeHandler(int idx)
	{
		if (handlers.Count <= idx)
		{
			return;
		}

		handlers.RemoveAt(idx);
	}

	public static void remove(IAndroidBackBtnHandler handler)
	{
		if (handlers.Count == 0)
		{
			//ハンドラいない
			return;
		}
		// Removing a handler by reference also runs its remove, so closing in code and closing by
		// the back key both call remove and then pop.
		var i = handlers.FindIndex(x => x.Equals(handler));
		if (i > -1)
		{
			doHandler(i);
			disposeHandler(i);
		}
	}
}

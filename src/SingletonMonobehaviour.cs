/*
 * Generic base that keeps one component of type T. Instance finds one in the scene on demand, and
 * Awake registers the first one and destroys only the component, not its GameObject, on any later
 * duplicate.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	// インスタンス
	private static T instance;


	public SingletonMonoBehaviour()
	{
	}
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
	protected virtual void Awake()
	{
		CheckInstance();
	}

	protected bool CheckInstance()
	{
		if (instance == null)
		{
			instance = (T)this;
			return true;

		}
		else if (Instance == this)
		{
			return true;

		}
		Destroy(this);
		return false;
	}
}

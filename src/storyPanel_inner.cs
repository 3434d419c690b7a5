/*
 * Raises myOnEnable each time this object is enabled; storyPanel subscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class storyPanel_inner : MonoBehaviour
{
	void OnEnable()
	{
		myOnEnable();
	}

	public event System.Action myOnEnable = () => { };
}

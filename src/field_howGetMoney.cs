/*
 * Shows a money gain as text: positive amounts get a leading plus and thousands separators, then
 * the how_getMoney animation is triggered.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
public class field_howGetMoney : MonoBehaviour
{
	[SerializeField]
	private Animator anim;
	[SerializeField]
	private Text getMoneyUI;
	readonly int anim_how_getMoney = Animator.StringToHash("how_getMoney");
	private StringBuilder sb = new StringBuilder();
	public void howGetMoney(int money)
	{
		var txt = money <= 0 ? string.Empty : "+";
		sb.Append(txt);
		sb.AppendFormat("{0:#,0}", money);
		getMoneyUI.text = sb.ToString();
		// Clearing the shared builder stops the next call appending to this text.
		sb.Length = 0;
		anim.SetTrigger(anim_how_getMoney);
	}
}

/*
 * Holds inspector references to a level-up popup and its button.
 */
using UnityEngine;
using UnityEngine.UI;
public class clickLevelBtn : MonoBehaviour
{

	[SerializeField]
    private levelUpPopUp levelUpPopUp;

	[SerializeField]
	private Button levelUpBtn;

 
}

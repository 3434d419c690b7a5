/*
 * Adds a click listener to the required Button in Start and forwards each click to the assigned
 * langageDropDown, which applies its currently chosen language.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valsara.lang
{
    [RequireComponent(typeof(Button))]
    public class changeLangBtn : MonoBehaviour
    {
        [SerializeField]
        private langageDropDown dropDown;
        private Button btn;
    
        private void Start()
        {
            btn = GetComponent<Button>();
            btn.onClick.AddListener(clickBtn);
        }

        
        private void clickBtn()
        {
            dropDown.ChangeLang();
        }

    }
}

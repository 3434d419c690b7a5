/*
 * Fills the required Dropdown with every language from the shared changer, selects the current
 * one, and records the user's pick without applying it. ChangeLang applies the pick, and
 * language-change events bring the selection back in sync.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Valsara.lang
{
    [RequireComponent(typeof(Dropdown))]
    public class langageDropDown : MonoBehaviour
    {
        public int chooseIdx { get; private set; }

        private Dropdown dropDown;
        private langChangeObject[] langs;
        
        
        
        private void Start()
        {
            langs = ValsaraLangManager.changer.GetAllLang();
            dropDown = GetComponent<Dropdown>();
            dropDown.options.Clear();
            
            for (int i=0; i<langs.Length; i++)
            {
                dropDown.options.Add( new Dropdown.OptionData()
                {
                    text = langs[i].langName
                });
            }

            // This runs before the listener is added, so the assignment does not reach
            // valueChange, and chooseIdx is therefore set directly.
            dropDown.value = chooseIdx = ValsaraLangManager.languageIdx;   // 初分から設定した言語を選択する
            dropDown.RefreshShownValue();
            dropDown.onValueChanged.AddListener(valueChange);
            ValsaraLangManager.OnChangeLangage += changeLangEvent;
        }

        private void OnDestroy()
        {
            ValsaraLangManager.OnChangeLangage -= changeLangEvent;
        }

        private void valueChange( int targetIdx)
        {
            chooseIdx = targetIdx;
        }

        public void ChangeLang()
        {
            langs[chooseIdx].ChangeLang();
        }

        private void changeLangEvent( langArgs langArgs)
        {
            // The listener is attached by now, so a changed value also runs valueChange and
            // updates chooseIdx.
            dropDown.value = langArgs.languageIdx;
            dropDown.RefreshShownValue();
        }
    }
}

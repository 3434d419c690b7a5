/*
 * Turns the manager's language list into selectable objects for a language menu and passes a
 * selection on to the callback given at construction. Each object is built with ChangeLang as its
 * handler, and ChangeLang remembers the last language it passed on, so picking that language again
 * is dropped.
 */
using System;
using UnityEngine;

namespace Valsara.lang
{
    public class langChangeController
    {
        private Action<langChangeObject> changeLang;
        private langChangeObject[] langs;
        private UnityEngine.SystemLanguage current;
        public langChangeController(Action<langChangeObject> changeLang)
        {
            this.changeLang = changeLang;
        }

        /// <summary>
        /// Built once on the first call; later edits to allLangs never reach the cached array.
        /// </summary>
        public langChangeObject[] GetAllLang()
        {
            if (langs == null)
            {
                langs = new langChangeObject[ValsaraLangManager.allLangs.Count];
                for(int i=0;i< langs.Length; i++)
                {
                    langs[i] = new langChangeObject(ValsaraLangManager.allLangs[i], ChangeLang);
                }
            }
            return langs;
        }

        private void ChangeLang(langChangeObject langChangeObject)
        {
            if(langChangeObject.lang == current)
            {
                return;
            }
            else
            {
                current = langChangeObject.lang;
                changeLang(langChangeObject);
            }
        }
    }
}

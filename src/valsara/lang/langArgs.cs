/*
 * Defines the object that triggers a switch to one language through a stored callback, the payload
 * passed to language-change listeners, and the serializable id that keys a text entry.
 */
using System;
using UnityEngine;

namespace Valsara.lang
{
    public class langChangeObject
    {
        public SystemLanguage lang { get; private set; }
        private Action<langChangeObject> change;

        public langChangeObject( SystemLanguage lang, Action<langChangeObject> change)
        {
            this.change = change;
            this.lang = lang;
        }
        
        public string langName => SystemLanguageEx.getLangStg(lang);
        /// <summary>
        /// The object passes itself, so the callback receives lang.
        /// </summary>
        public void ChangeLang()
        {
            change(this);
        }
    }
    
    public class langArgs
    {
        public SystemLanguage language;
        public int languageIdx;
    }
    #region lang

    /// <summary>
    /// 言語リストを管理する
    /// </summary>
    [Serializable]
    public class langMeta
    {
        public int id = 0;
        
        public langMeta( int id = 0)
        {
            this.id = id;
        }

        /// <summary>
        /// Equality is by id alone, and a null meta throws NullReferenceException.
        /// </summary>
        public bool isSameObj( langMeta meta)
        {
            if (id != meta.id) return false;
            return true;
        }
    }

    #endregion
}

/*
 * Per-language asset with a default font and size multiplier; ValsaraLangManager lists languages
 * from the lang of each such asset.
 */
using System;
using UnityEngine;

namespace Valsara.lang
{
    [Serializable]
    public class langSetting : ScriptableObject
    {
        [Header("対象言語を指定")]
        public SystemLanguage lang; 
        [Header("フォントを指定")]
        public Font defaultFont; 
        [Header("標準フォントサイズの倍率、基本1でお願いします")] 
        [Range(0.5f, 1.5f)] 
        public float defaultSize = 1;
    }
}

// A sprite component that ValsaraLangManager refreshes when the language changes.
using UnityEngine;

namespace Valsara.lang
{
    public interface IAutolangSpriteLoader
    {
        string spriteName { get; }
        void changeLang(SystemLanguage lang, Sprite sprite);
    }
}

// A text component that ValsaraLangManager refreshes when the language changes.
using UnityEngine;

namespace Valsara.lang
{
    public interface IAutolangTxtLoader
    {
        langMeta Meta { get; }
        void changeLang(SystemLanguage lang, string txt);
    }
}

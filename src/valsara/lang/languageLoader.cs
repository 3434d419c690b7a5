/*
 * Chooses the active language, loads that language's text, setting and sprite assets from
 * Resources, and answers lookups from text and sprite loader components. The private index-based
 * changeLanguage is the one path that resolves a language and reloads assets. Both Initarize
 * overloads and the public changeLanguage go through it, and the public one skips the reload when
 * the chosen language is already active.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Valsara.lang
{
    public class languageLoader : MonoBehaviour
    {
        public UnityEngine.SystemLanguage language { get; private set; }

        public int languageIdx { get; private set; }

        public langSetting langageSetting { get; private set; }

        private langTxtContents txtContents;

        private langSpritesInDir spriteContents;

        public void Initarize()
        {
            changeLanguage(-1);
        }

        public void Initarize(int targetIdx)
        {
            changeLanguage(targetIdx);
        }

        private void changeLanguage(int allLangIdx)
        {
            languageIdx = allLangIdx;

            // An index of -1 means follow the device language; otherwise the index picks from
            // ValsaraLangManager.allLangs.
            language = languageIdx == -1 ? UnityEngine.Application.systemLanguage : ValsaraLangManager.allLangs[languageIdx];

            if (!ValsaraLangManager.allLangs.Any(x=>x== language))
            {
                // For an unsupported language, fall back to DEFAULT_LANG, then
                // DEFAULT_LANG_SECOND; allLangs must contain one of them for the indexing below to
                // succeed.
                languageIdx = ValsaraLangManager.allLangs.IndexOf(langGrobalSetting.DEFAULT_LANG);
                if (languageIdx == -1)
                {
                    languageIdx = ValsaraLangManager.allLangs.IndexOf(langGrobalSetting.DEFAULT_LANG_SECOND);
                }
                language = ValsaraLangManager.allLangs[languageIdx];
            }
            else
            {
                // Resolves the real index when the device language was used, e.g. Japanese with
                // allLangs [English, Japanese] gives 1.
                languageIdx = ValsaraLangManager.allLangs.IndexOf(language);
            }

            // Assets are loaded only after language is settled, because the resource paths are
            // derived from it.
            loadResourcesData();
        }

        public string getTxt(langMeta meta)
        {
            
            // Returns the text of the first entry whose meta matches, or null when none does.
            var result = txtContents.contents.Where(x => x.meta.isSameObj(meta)).Select(x => x.txt).FirstOrDefault();
            return result;
        }

        public Sprite getSprite(string spriteName)
        {
            var result = spriteContents.sprites.Where(x => x.name == spriteName).FirstOrDefault();
            return result;
        }

        public bool changeLanguage(langChangeObject langChangeObj)
        {
            // A language not in allLangs gives -1, which the index overload treats as the device
            // language.
            var idx = ValsaraLangManager.allLangs.IndexOf(langChangeObj.lang);

            if (languageIdx == idx)
            {
                return false;
            }

            changeLanguage(idx);

            return true;
        }

        public void ChangeTxtLoader(IAutolangTxtLoader loader)
        {
            var txt = this.getTxt(loader.Meta);


            // Missing or empty text leaves the loader unchanged.
            if (!string.IsNullOrEmpty(txt))
            {
                loader.changeLang(language, txt);
            }


        }

        public void ChangeSpriteSpriteLoader(IAutolangSpriteLoader loader)
        {
            var sprite = this.getSprite(loader.spriteName);

            if (sprite != null)
            {
                loader.changeLang(this.language, sprite);
            }
        }

        private void loadResourcesData()
        {
            this.txtContents = Resources.Load<langTxtContents>(SystemLanguageEx.getResoucesPath(language, langContentType.txt));
            this.langageSetting = Resources.Load<langSetting>(SystemLanguageEx.getResoucesPath(language, langContentType.setting));

            // Assigns the built-in font so text components still get a font when a language
            // setting leaves it unset.
            if (this.langageSetting.defaultFont == null)
            {
                this.langageSetting.defaultFont = Resources.GetBuiltinResource(typeof(Font), langGrobalSetting.UNITY_DEFAULT_FONT_NAME) as Font;
            }

            this.spriteContents = Resources.Load<langSpritesInDir>(SystemLanguageEx.getResoucesPath(language, langContentType.sprite));            
        }
    }
}

/*
 * Holds the static language list, resource folder names, derived paths and key strings shared by
 * the localization code, plus a check that reports which resource folders are absent. The
 * composite paths are built once, when the type is initialized, by joining the root names with the
 * subfolder suffixes.
 */
using System.IO;
using UnityEngine;

namespace valsara.lang
{
    public static class langGrobalSetting
    {
        public static readonly SystemLanguage[] ALL_LANGAGE = new SystemLanguage[] {
            SystemLanguage.English,
            SystemLanguage.Japanese,
            SystemLanguage.ChineseSimplified,
            SystemLanguage.ChineseTraditional,
            SystemLanguage.Korean,
            SystemLanguage.Portuguese,
            SystemLanguage.Russian,
            SystemLanguage.Spanish,
            SystemLanguage.Swedish,
            SystemLanguage.Hebrew,
            SystemLanguage.Vietnamese,
            SystemLanguage.Thai,
        };

        public static readonly string SAVE_ROOT_DIR = "ValsaraResouces";

        public static readonly string RESOUCES_ROOT_DIR_NAME = "ValsaraResouces";

        /// <summary>
        /// Each suffix starts with a slash so it can be appended to a folder path by plain
        /// concatenation.
        /// </summary>
        public static readonly string RESOUCES_SETTING_DIR = "/setting.asset";
        public static readonly string RESOUCES_TXT_DIR = "/text";
        public static readonly string RESOUCES_SPRITE_DIR = "/sprite";

        /// <summary>
        /// Both parts hold the same name, giving ValsaraResouces/ValsaraResouces; the sprite and
        /// text paths then append /sprite and /text, e.g. ValsaraResouces/ValsaraResouces/sprite.
        /// </summary>
        public static readonly string SAVE_ROOT_RESOUCES_DIR = string.Format("{0}/{1}", SAVE_ROOT_DIR, RESOUCES_ROOT_DIR_NAME);
        public static readonly string SAVE_ROOT_SPRITE_DIR = SAVE_ROOT_RESOUCES_DIR + RESOUCES_SPRITE_DIR;
        public static readonly string SAVE_ROOT_TXT_DIR = SAVE_ROOT_RESOUCES_DIR + RESOUCES_TXT_DIR;

        public static readonly string SAVE_LANG_PP = "CURRENT_LANGUAGE";

        /// <summary>
        /// Name of the built-in font that languageLoader assigns when a language setting has no
        /// default font.
        /// </summary>
        public static readonly string UNITY_DEFAULT_FONT_NAME = "Arial";

        /// <summary>
        /// Checks the four folders against the process's current directory and returns one bullet
        /// line per missing folder, or an empty string when all exist, so callers can test it with
        /// string.IsNullOrEmpty.
        /// </summary>
        public static string hasErrorMsg
        {
            get
            {
                var result = string.Empty;
                if (!Directory.Exists(SAVE_ROOT_DIR))
                {
                    result += string.Format("・{0}がありません\n", SAVE_ROOT_DIR);
                }

                if (!Directory.Exists(SAVE_ROOT_RESOUCES_DIR))
                {
                    result += string.Format("・{0}がありません\n", SAVE_ROOT_RESOUCES_DIR);
                }                

                if (!Directory.Exists(SAVE_ROOT_SPRITE_DIR))
                {
                    result += string.Format("・{0}がありません\n", SAVE_ROOT_SPRITE_DIR);
                }

                if (!Directory.Exists(SAVE_ROOT_TXT_DIR))
                {
                    result += string.Format("・{0}がありません\n", SAVE_ROOT_TXT_DIR);
                }

                return result;
            }
        }
    }
}

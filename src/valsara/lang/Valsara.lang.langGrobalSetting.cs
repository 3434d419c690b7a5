/*
 * Holds the fixed default languages, folder names and PlayerPrefs key of the language system. It
 * builds the Resources-relative folders and their project-relative copies with Path.Combine, and
 * reports which expected folders are missing on disk. Static fields initialize in textual order,
 * so each combined path must stay below the fields it uses; placed above them, it would read null
 * and Path.Combine would throw.
 */
using System.IO;
using UnityEngine;

namespace Valsara.lang
{
    public static class langGrobalSetting
    {
        public static readonly SystemLanguage DEFAULT_LANG = SystemLanguage.English; // エディタ上のデフォで設定する言語
        public static readonly SystemLanguage DEFAULT_LANG_SECOND = SystemLanguage.Japanese; // エディタ上のデフォで設定する言語、既定は日本
        public static readonly string SAVE_ROOT_DIR = "Assets/ValsaraLangManager/Resources";  // 入稿資料の保存先リソーステキストファイルの保存先の親フォルダ
        public static readonly string XML_PATH = "Assets/ValsaraLangManager/xml/lang_txt_data.xls";  // 入稿資料のパス

        /// <summary>
        /// リソースの保存先のフォルダ名
        /// </summary>
        public static readonly string RESOUCES_ROOT_DIR_NAME = "languageData";
        
        /// <summary>
        /// 言語設定情報を格納する場所
        /// </summary>
        public static readonly string RESOUCES_SETTING_DIR = Path.Combine( RESOUCES_ROOT_DIR_NAME, "setting");
        /// <summary>
        /// テキスト資源を格納する場所
        /// </summary>
        public static readonly string RESOUCES_TXT_DIR = Path.Combine( RESOUCES_ROOT_DIR_NAME, "txt");
        
        /// <summary>
        /// スプライト資源を格納する場所
        /// </summary>
        public static readonly string RESOUCES_SPRITE_DIR = Path.Combine( RESOUCES_ROOT_DIR_NAME, "sprite");
        
        /// <summary>
        /// 保存先親フォルダのリソース格納場所はUnityEgiでResourcesという名前じゃないといけないので、
        /// その場所を指定している
        /// </summary>
        public static readonly string SAVE_ROOT_RESOUCES_DIR = Path.Combine(SAVE_ROOT_DIR, RESOUCES_ROOT_DIR_NAME);
        /// <summary>
        /// Resolves to Assets/ValsaraLangManager/Resources/languageData/sprite, using platform
        /// separators for the joins Path.Combine adds.
        /// </summary>
        public static readonly string SAVE_ROOT_SPRITE_DIR = Path.Combine(SAVE_ROOT_DIR, RESOUCES_SPRITE_DIR);
        public static readonly string SAVE_ROOT_TXT_DIR = Path.Combine(SAVE_ROOT_DIR, RESOUCES_TXT_DIR);

        public static readonly string SAVE_LANG_PP = "languageManager_language_idx"; // playerprefsのキー
        public static readonly string UNITY_DEFAULT_FONT_NAME = "Arial.ttf"; // 標準フォント
        
        /// <summary>
        /// Checks the disk on every read and returns an empty string when all four folders exist.
        /// Each missing folder adds its own line, so a missing SAVE_ROOT_DIR yields four lines
        /// because the other folders sit beneath it.
        /// </summary>
        public static string hasErrorMsg
        {
            get {
                string result = string.Empty;
                if ( !Directory.Exists(SAVE_ROOT_DIR))
                {
                    result += $"・{SAVE_ROOT_DIR}がありません\n";  
                }
                if ( !Directory.Exists(SAVE_ROOT_RESOUCES_DIR))
                {
                    result += $"・{SAVE_ROOT_RESOUCES_DIR}がありません\n";  
                }
                if ( !Directory.Exists(SAVE_ROOT_SPRITE_DIR))
                {
                    result += $"・{SAVE_ROOT_SPRITE_DIR}がありません\n";  
                }
                if ( !Directory.Exists(SAVE_ROOT_TXT_DIR))
                {
                    result += $"・{SAVE_ROOT_TXT_DIR}がありません\n";  
                }

                return result;
            }
        }
    }
}

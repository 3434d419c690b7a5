/*
 * Extension methods on SystemLanguage that give a language's name in its own script and build
 * per-language resource paths. Both path methods put the enum name last, so each language's assets
 * sit in a folder named after it, for example "Japanese".
 */
using System.IO;
using UnityEngine;
namespace Valsara.lang{
    public static class SystemLanguageEx{
        public static string getLangStg(this SystemLanguage lang){
			switch(lang){
				case SystemLanguage.Japanese:
					return "日本語";
				case SystemLanguage.ChineseSimplified:
					return "簡体中文";
				case SystemLanguage.ChineseTraditional:
					return "繁體中文";
				case SystemLanguage.Korean:
					return "한국어";
				case SystemLanguage.Thai:
					return "ภาษาไทย";
				case SystemLanguage.Spanish:
					return "español";
				case SystemLanguage.Russian:
					return "Русский";
			}
			// Languages without a case fall back to their enum name, so English shows as
			// "English".
			return lang.ToString();
        }

		public static string getResoucesPath(this SystemLanguage lang,string targetPath){
			string rootPath = Path.Combine(langGrobalSetting.RESOUCES_ROOT_DIR_NAME, targetPath);
			// This overload adds the resources root in front, so targetPath "bgm" with Japanese
			// gives root/bgm/Japanese.
			return Path.Combine(rootPath, lang.ToString());
		}

		public static string getResoucesPath(this SystemLanguage lang,langContentType type){
			string targetPath = string.Empty;
			switch(type){
				case langContentType.setting:
					targetPath = langGrobalSetting.RESOUCES_SETTING_DIR;
					break;
				case langContentType.txt:
					targetPath = langGrobalSetting.RESOUCES_TXT_DIR;
					break;
				case langContentType.sprite:
					targetPath = langGrobalSetting.RESOUCES_SPRITE_DIR;
					break;
			}
			// Unlike the string overload, no root folder is added here, and a type without a case
			// gets no content folder.
			return Path.Combine(targetPath, lang.ToString());
		}

    }
}

/*
 * Sets the font and size of the Text on this object when it is enabled and on every language
 * change. A per-object entry for the current language overrides the global default font and size.
 * The size is a multiplier on the size the Text had at Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Valsara.lang{
	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class langFontSettngLoader:MonoBehaviour{
		[SerializeField,Header("個別にフォントやフォントサイズを指定したい場合使用ください。")]
		private langFontData[] uniqFontSetting;
		private Text txtRender;
		private int originalFontSize;
		void Awake(){
			txtRender = GetComponent<Text>();
			// The size is taken once, so repeated changes scale the original size and never
			// compound.
			originalFontSize = txtRender.fontSize;
		}
		void OnEnable(){
			ValsaraLangManager.OnChangeLangage += changeLang;
			changeFont();
		}

		void OnDisable(){
			ValsaraLangManager.OnChangeLangage -= changeLang;
		}

		public void changeLang(langArgs langArgs){
			changeFont();
		}

		private void changeFont(){
			Font font = null;
			// A multiplier of 1 means "not set", so an override entry with size exactly 1 still
			// falls back to the default size.
			float fontSize = 1;
			if (uniqFontSetting != null && uniqFontSetting.Length > 0) {
				langFontData fontData = uniqFontSetting.Where (x => x.targetLang == ValsaraLangManager.language).FirstOrDefault ();
				if (fontData != null) {
					font = fontData.font;
					fontSize = fontData.size;
				}
			}
			if (fontSize == 1) {
				fontSize = ValsaraLangManager.langageSetting.defaultSize;
			}
			if (font == null) {
				font = ValsaraLangManager.langageSetting.defaultFont;
			}
			txtRender.font = font;
			// An original size of 20 with multiplier 1.25 gives 25, and with 0.9 gives 18;
			// fractions are rounded down.
			txtRender.fontSize = Mathf.FloorToInt (originalFontSize * fontSize);
		}
	}
}

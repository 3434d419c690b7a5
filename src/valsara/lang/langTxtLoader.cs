/*
 * A text component that ValsaraLangManager can reach while it is enabled. Its langMeta key lets
 * the manager write that entry's translated text into this object's Text. The font component is
 * required alongside it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Valsara.lang{
	[RequireComponent(typeof(UnityEngine.UI.Text))]
	[RequireComponent(typeof(langFontSettngLoader))]
	public class langTxtLoader:MonoBehaviour,IAutolangTxtLoader{
		[SerializeField]private langMeta meta;
		public langMeta Meta{get{return meta;}}
		private Text txtRender;
		void Awake(){
			txtRender = GetComponent<Text>();
		}
		void OnEnable(){
			ValsaraLangManager.setLoader(this);
		}
		void OnDisable(){
			ValsaraLangManager.removeLoader (this);
		}
		public void changeLang(SystemLanguage lang,string txt){
			txtRender.text = txt;
		}
	}
}

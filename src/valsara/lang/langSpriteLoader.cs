/*
 * A component that ValsaraLangManager can reach while it is enabled, so the manager can push a
 * localised sprite into it. The sprite goes into the object's UI Image, or into its SpriteRenderer
 * when there is no Image.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Valsara.lang{
	public class langSpriteLoader:MonoBehaviour,IAutolangSpriteLoader{
		private SpriteRenderer sRender;
		private Image imgRender;
		public string spriteName{
			get{
				if (imgRender != null) {
					return imgRender.sprite.name;
				} else {
					return sRender.sprite.name;
				}
			}
		}
		void Awake(){
			imgRender = gameObject.GetComponent<Image> ();
			// The Image wins, and the SpriteRenderer is fetched only when no Image exists.
			if (imgRender == null) {
				sRender = gameObject.GetComponent<SpriteRenderer> ();
			}
		}
		void OnEnable(){
			ValsaraLangManager.setLoader (this);
		}
		void OnDisable(){
			ValsaraLangManager.removeLoader (this);
		}
		public void changeLang (SystemLanguage lang, Sprite sprite)
		{
			// A null sprite leaves the current one unchanged.
			if (sprite == null)return;
			if (imgRender != null) {
				imgRender.sprite = sprite;
			} else {
				sRender.sprite = sprite;
			}
		}
	}
}

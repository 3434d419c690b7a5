/*
 * Swaps each sprite in an array for the current language's sprite with the same name, looked up
 * through ValsaraLangManager.getSprite. The result is reused until a language change clears it.
 * The constructor subscribes to the static change event, and only Dispose or the finalizer
 * unsubscribes. The callback passed to OnChangeLanguage runs once at once and again after every
 * change.
 */
using System;
using UnityEngine;
namespace Valsara.lang{
	public class langSpritesAryLoader:IDisposable{
		public Sprite[] sprites;
		private bool loaded;
		private bool isDisposed;
		public langSpritesAryLoader(Sprite[] sprites){
			this.sprites = sprites;
			ValsaraLangManager.OnChangeLangage += Onchange;
		}
		~langSpritesAryLoader(){
			if (!isDisposed) {
				Dispose(false);
				isDisposed = true;
			}
		}
		public Sprite[] load(){
			if (!loaded) {
				for (int i = 0; i < sprites.Length; i++) {
					// Empty slots are skipped, and a slot with no localised match keeps the sprite
					// it had.
					if(sprites[i] == null)continue;
					Sprite sprite = ValsaraLangManager.getSprite(sprites[i].name);
					if (sprite != null) {
						sprites [i] = sprite;
					}
				}
				loaded = true;
			}
			return sprites;
		}
		private Action callBack;
		public void OnChangeLanguage(Action callBack){
			this.callBack = callBack;
			this.callBack.Invoke ();
		}
		private void Onchange(langArgs langArgs){
			// Clearing the flag before the callback runs means a load() inside the callback looks
			// the sprites up again.
			loaded = false;
			if (callBack != null) {
				this.callBack ();
			}
		}
		#region IDisposable implementation
		public void Dispose ()
		{
			if (!isDisposed) {
				Dispose (true);
				isDisposed = true;
			}
		}
		protected virtual void Dispose(bool disposing){
			// デリゲートから放して開放する
			ValsaraLangManager.OnChangeLangage -= Onchange;
		}
		#endregion
	}
}

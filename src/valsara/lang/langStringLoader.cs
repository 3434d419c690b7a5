/*
 * Keeps the translated string for one langMeta, fetched through ValsaraLangManager.getTxt on the
 * first load(). A language change empties the stored string and then runs the registered callback.
 * The instance must be disposed to leave the static event.
 */
using System;
namespace Valsara.lang{
	public class langStringLoader:IDisposable{
		private langMeta meta;
		public langStringLoader(langMeta meta){
			this.meta = meta;
			ValsaraLangManager.OnChangeLangage += Onchange;
		}
		private bool isDisposed;
		~langStringLoader(){
			if (!isDisposed) {
				Dispose(false);
				isDisposed = true;
			}
		}
		private string txt = string.Empty;
		public string load(){
			// An empty string marks "not loaded", so an empty translation is fetched again on
			// every call.
			if (txt == string.Empty) {
				txt = ValsaraLangManager.getTxt(meta);
			}
			return txt;
		}
		private Action callBack;
		public void OnChangeLanguage(Action callBack){
			this.callBack = callBack;
			callBack.Invoke ();
		}
		private void Onchange(langArgs langArgs){
			txt = string.Empty;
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
			ValsaraLangManager.OnChangeLangage -= Onchange;
		}
		#endregion
	}
}

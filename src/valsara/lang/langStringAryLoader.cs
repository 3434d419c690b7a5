/*
 * Holds one langStringLoader per meta and gathers their results into the strings array at the same
 * indexes. The array is rebuilt on the first load() after a language change. This class and each
 * inner loader subscribe to the change event separately.
 */
using System;
namespace Valsara.lang{
	public class langStringAryLoader{
		public string[] strings;
		public langStringLoader[] stringLoaders;
		private bool loaded;

		public langStringAryLoader(langMeta[] metas){
			stringLoaders = new langStringLoader[metas.Length];
			for (int i = 0; i < metas.Length; i++) {
				stringLoaders [i] = new langStringLoader (metas[i]);
			}
			strings = new string[metas.Length];
			ValsaraLangManager.OnChangeLangage += Onchange;
		}
		
		private bool isDisposed;
		~langStringAryLoader(){
			if (!isDisposed) {
				Dispose(false);
				isDisposed = true;
			}
		}
		public string[] load(){
			if (!loaded) {
				for (int i = 0; i < stringLoaders.Length; i++) {
					// Each inner loader returns its stored string or fetches it anew.
					strings [i] = stringLoaders [i].load ();
				}
				loaded = true;
			}
			return strings;
		}

		private Action callBack;
		public void OnChangeLanguage(Action callBack){
			this.callBack = callBack;
			this.callBack.Invoke();
		}
		private void Onchange(){
			loaded = false;
			if (callBack != null) {
				this.callBack ();
			}
		}
		/// <summary>
		/// Matches the event's signature so it can be subscribed. It forwards to the parameterless
		/// version.
		/// </summary>
		private void Onchange(langArgs langArgs){
			Onchange ();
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
			// This removes this object's handler and disposes the inner loaders.
			ValsaraLangManager.OnChangeLangage -= Onchange;
			for (int i = 0; i < stringLoaders.Length; i++) {
				stringLoaders [i].Dispose ();
			}
		}
		#endregion
	}
}

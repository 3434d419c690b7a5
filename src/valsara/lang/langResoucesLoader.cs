/*
 * Loads one Unity asset of type T from the current language's folder through loadResouceExecute,
 * and keeps it until the language changes. A change clears the stored asset and runs the
 * registered callback, so the next load() fetches the new language's asset. Each instance stays
 * subscribed to the static event until it is disposed or finalised.
 */
using System;
namespace Valsara.lang{
	public class langResoucesLoader<T>:IDisposable where T:UnityEngine.Object{
		private T Obj;
		private string targetResoucePath;
		public langResoucesLoader(string targetResoucePath){
			this.targetResoucePath = targetResoucePath;
			ValsaraLangManager.OnChangeLangage += Onchange;
		}
		private bool isDisposed;
		~langResoucesLoader(){
			if (!isDisposed) {
				Dispose(false);
				isDisposed = true;
			}
		}
		private Action callBack;
		public void OnChangeLanguage(Action callBack){
			this.callBack = callBack;
			callBack.Invoke ();
		}
		private void Onchange(langArgs langArgs){
			Obj = default(T);
			if (callBack != null) {
				this.callBack ();
			}
		}
		public T load(){
			if (Obj == null) {
				// This uses the string overload, so the path is root/targetResoucePath/<language
				// enum name>.
				Obj = ValsaraLangManager.loadResouceExecute<T>(ValsaraLangManager.language.getResoucesPath(targetResoucePath));
			}
			return Obj;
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

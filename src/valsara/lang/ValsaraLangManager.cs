/*
 * Lazily creates one persistent manager object carrying a languageLoader and routes every language
 * query and switch through that loader. Text and sprite loaders register once and are filled at
 * once. When changeLanguage reports a real switch, each registered loader is reloaded and
 * OnChangeLangage is then raised with the new language and index. The loader, changer,
 * registrations and event live in static fields that OnDestroy of the live instance clears, so the
 * next access builds a fresh manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Valsara.lang
{
    public class ValsaraLangManager : MonoBehaviour
    {
        #region static variable
        private static ValsaraLangManager m_Intc;
        private static languageLoader m_langLoader;
        private static langChangeController m_changer;
        private static ReadOnlyCollection<UnityEngine.SystemLanguage> m_allLangs;
        public static SystemLanguage LANG_TEST = SystemLanguage.Japanese;
        #endregion

        #region event
        public static event Action<langArgs> OnChangeLangage = delegate { };
        #endregion

        #region private static method
        /// <summary>
        /// Creates the object with both components at once; Unity runs Awake during that
        /// construction while m_Intc is still null, so the new instance is kept and marked
        /// DontDestroyOnLoad. Unity's null check also treats a destroyed instance as null, so the
        /// getter recreates it.
        /// </summary>
        private static ValsaraLangManager intc
        {
            get
            {
                if (m_Intc == null)
                {
                    var rootObj = new GameObject("ValsaraLangManager", typeof(ValsaraLangManager)
                                                                        , typeof(languageLoader));
                    m_Intc = rootObj.GetComponent<ValsaraLangManager>();
                }
                return m_Intc;
            }
        }

        /// <summary>
        /// Initarize runs once per cached loader; after OnDestroy resets m_langLoader, the next
        /// read takes the loader from a new manager and initializes it again.
        /// </summary>
        private static languageLoader langLoader
        {
            get
            {
                if (m_langLoader == null)
                {
                    m_langLoader = intc.GetComponent<languageLoader>();
                    m_langLoader.Initarize();
                }
                return m_langLoader;
            }
        }

        private static List<IAutolangTxtLoader> autoTxtLoaders = new List<IAutolangTxtLoader>();
        private static List<IAutolangSpriteLoader> autoSpriteLoaders = new List<IAutolangSpriteLoader>();

        #endregion

        #region public status

        public static langChangeController changer
        {
            get {
                if (m_changer == null)
                    m_changer = new langChangeController( a => changeLanguage(a));
                return m_changer;
            }
        }

        public static ReadOnlyCollection<SystemLanguage> allLangs
        {
            get {
                if (m_allLangs == null)
                    m_allLangs = loadAllLangs();
                return m_allLangs;
            }
        }

        public static SystemLanguage language => langLoader.language;

        public static int languageIdx => langLoader.languageIdx;

        public static langSetting langageSetting => langLoader.langageSetting;

        #endregion

        #region unity method

        private void Awake()
        {
            // Awake never assigns m_Intc, only the intc getter does, so this check removes a
            // duplicate only after the getter has run.
            if (m_Intc !=null && m_Intc != this)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            // A duplicate being destroyed returns here and leaves the live manager's static state
            // untouched.
            if (m_Intc != this) return;
            autoTxtLoaders.Clear();
            autoSpriteLoaders.Clear();
            m_changer = null;
            m_langLoader = null;
            m_Intc = null;
            // Setting the event to null drops every subscriber, which is why changeLanguage checks
            // for null before raising it.
            OnChangeLangage = null;
        }


        #endregion

        #region static method
        /// <summary>
        /// IndexOf finds duplicates, so the loader's Equals decides what counts as one. A new
        /// loader is filled with the current language straight away rather than at the next switch.
        /// </summary>
        public static void setLoader( IAutolangTxtLoader loader)
        {
            //　同じものは二度登録しない
            if ( autoTxtLoaders.IndexOf(loader) == -1)
            {
                autoTxtLoaders.Add(loader);
                langLoader.ChangeTxtLoader(loader);
            }
        }

        public static void removeLoader( IAutolangTxtLoader loader)
        {
            autoTxtLoaders.Remove(loader);
        }

        public static void setLoader( IAutolangSpriteLoader loader)
        {
            //　同じものは二度登録しない
            if ( autoSpriteLoaders.IndexOf(loader) == -1)
            {
                autoSpriteLoaders.Add(loader);
                langLoader.ChangeSpriteSpriteLoader(loader);
            }
        }

        public static void removeLoader( IAutolangSpriteLoader loader)
        {
            autoSpriteLoaders.Remove(loader);
        }

        /// <summary>
        /// The loader switches first, registered loaders then reload from it, and only then does
        /// the event fire, so subscribers reading language or languageIdx see the new values.
        /// </summary>
        public static void changeLanguage( langChangeObject langChangeObj)
        {
            var haveChangedNotify = langLoader.changeLanguage( langChangeObj);
            
            if( !haveChangedNotify) return;  //　言語を変更していない場合
            
            //　ロードが必要なオブジェクトがあるか
            for( int i=0; i<autoTxtLoaders.Count; i++)
            {
                langLoader.ChangeTxtLoader(autoTxtLoaders[i]);
            }
            
            //　画像資料もロードが必要あるか
            for (int j = 0; j < autoSpriteLoaders.Count; j++)
            {
                langLoader.ChangeSpriteSpriteLoader(autoSpriteLoaders[j]);
            }

            // 直接的にテキスト資源とスプライト資源をロードする必要がない、
            // 言語切替したという通知
            if (OnChangeLangage != null) OnChangeLangage( new langArgs()
            {
                language = language, languageIdx = languageIdx
            });
        }
        
        /// <summary>
        /// 一部の実行が重いことやスプライトを翻訳したいとき、直接この方法を繰り返すと重くなる可能性があるので、
        /// 以下を実行して直接スクリプトにロードする必要がある文言を格納しておくことをお勧めする。
        /// ※実行タイミング：アプリ起動時、言語変更時に再実行してください
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        public static string getTxt( langMeta meta)
        {
            return langLoader.getTxt(meta);
        }

        public static Sprite getSprite(string spriteName)
        {
            return langLoader.getSprite(spriteName);
        }

        /// <summary>
        /// Reading intc creates the manager if needed; Resources.Load returns null when nothing of
        /// type T exists at targetPath.
        /// </summary>
        public static T loadResouceExecute<T>( string targetPath) where T : UnityEngine.Object
        {
            return intc.loadResouces<T>(targetPath);
        }
        #endregion

        #region private method
        private T loadResouces<T>( string targetPath) where T : UnityEngine.Object
        {
            var target = Resources.Load<T>(targetPath);
            return target;
        }

        /// <summary>
        /// Collects the lang of every langSetting asset under the setting folder, in the order
        /// Resources.LoadAll returns them; allLangs caches the result, and OnDestroy does not reset
        /// it.
        /// </summary>
        private static ReadOnlyCollection<SystemLanguage> loadAllLangs()
        {
            var langSettings = Resources.LoadAll<langSetting>(langGrobalSetting.RESOUCES_SETTING_DIR);
            
            var result = from x in langSettings
                select x.lang;

            return result.ToList().AsReadOnly();
        }
        #endregion
    }
}

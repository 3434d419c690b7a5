/*
 * Holds fixed analytics switches and PlayerPrefs key names, plus helpers that delete those stored
 * keys.
 */
using UnityEngine;

namespace valsara.common.analytics {
    public static class AnariticsSetting
    {
        public static readonly bool USE_FIRST_ACCESS_FLAG = true;
        public static readonly bool DEBUG_LOG = true;


        public static readonly string SEND_PARAM_CONNECTS_CHAR = "_";

        /// <summary>
        /// Keys carry the class name as a prefix to keep them apart from other PlayerPrefs keys.
        /// </summary>
        public static readonly string PP_FIRST_ACCESS_APP = "AnariticsSetting_first_access_app";
        public static readonly string PP_APP_OPEN_COUNT = "AnariticsSetting_app_open_count";
        public static readonly string PP_IAP_USER_ID = "AnariticsSetting_iap_user_id";
        public static readonly string PP_IAP_purchas_COUNT = "AnariticsSetting_iap_purchas_count";
        public static readonly string PP_APP_VERSION = "AnariticsSetting_app_version";

        /// <summary>
        /// Removes only the first-access key, leaving open count, purchase data and version in
        /// place.
        /// </summary>
        public static void deleteFirstAccessFlag(){
            PlayerPrefs.DeleteKey(PP_FIRST_ACCESS_APP);
        }

        /// <summary>
        /// Deletes all five keys declared above; PlayerPrefs.DeleteKey ignores a key that is
        /// absent, so this works on a fresh install.
        /// </summary>
        public static void deleteAllPrefs(){
            PlayerPrefs.DeleteKey(PP_FIRST_ACCESS_APP);
            PlayerPrefs.DeleteKey(PP_APP_OPEN_COUNT);
            PlayerPrefs.DeleteKey(PP_IAP_USER_ID);
            PlayerPrefs.DeleteKey(PP_IAP_purchas_COUNT);
            PlayerPrefs.DeleteKey(PP_APP_VERSION);
        }
    }
}

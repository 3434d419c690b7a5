// Stands in for the analytics wrapper: keeps the counters AnariticsSetting names in PlayerPrefs and logs each event (the analytics service itself is outside).
using System;
using System.Threading.Tasks;
using UnityEngine;
using valsara.common.analytics;

namespace valsara.common
{
    public static class Analytics
    {
        // One event with its parameters joined by SEND_PARAM_CONNECTS_CHAR.
        static void send(string eventName, params object[] param)
        {
            // With DEBUG_LOG off, events are dropped, but the PlayerPrefs counters and the buyer
            // id are still written, because callers update them before calling send.
            if (!AnariticsSetting.DEBUG_LOG) return;
            // An event without parameters logs only its name, so startTutorial gives
            // "Analytics:start_tutorial" with no trailing space.
            Debug.Log("Analytics:" + eventName + (param.Length > 0 ? " " + string.Join(AnariticsSetting.SEND_PARAM_CONNECTS_CHAR, param) : string.Empty));
        }

        // At app start: first access, open count and app version.
        public static void initarize()
        {
            // The key is written before the event is sent, so first_access_app fires once per
            // install; with USE_FIRST_ACCESS_FLAG off, neither the key nor the event is written.
            if (AnariticsSetting.USE_FIRST_ACCESS_FLAG && !PlayerPrefs.HasKey(AnariticsSetting.PP_FIRST_ACCESS_APP))
            {
                PlayerPrefs.SetInt(AnariticsSetting.PP_FIRST_ACCESS_APP, 1);
                send("first_access_app");
            }
            // Each call adds one, so the first launch reports 1; calling initarize twice in one
            // launch counts it twice.
            int openCount = PlayerPrefs.GetInt(AnariticsSetting.PP_APP_OPEN_COUNT, 0) + 1;
            PlayerPrefs.SetInt(AnariticsSetting.PP_APP_OPEN_COUNT, openCount);
            string beforeVersion = PlayerPrefs.GetString(AnariticsSetting.PP_APP_VERSION, string.Empty);
            // On the first launch the stored version is empty, so the version is saved without
            // update_app; a later launch on a new version sends the old and new versions, for
            // example "1.0" then "1.1".
            if (beforeVersion != Application.version)
            {
                PlayerPrefs.SetString(AnariticsSetting.PP_APP_VERSION, Application.version);
                if (beforeVersion != string.Empty) send("update_app", beforeVersion, Application.version);
            }
            // open_app always comes last, after any first_access_app or update_app from this call.
            send("open_app", openCount);
        }

        public static void levelUp(int level) { send("level_up", level); }
        public static void unlockItem(string goalName, string displayName) { send("unlock_item", goalName, displayName); }
        public static void useVirtualMoney(int money) { send("use_virtual_money", money); }
        public static void review(string kind) { send("review", kind); }
        public static void share(string kind, string result) { send("share", kind, result); }
        public static void openPanel(string panel) { send("open_panel", panel); }
        public static void showIAPPage(string category) { send("show_iap_page", category); }
        public static void startTutorial() { send("start_tutorial"); }
        public static void endTutorial() { send("end_tutorial"); }
        public static void firstStorySkip() { send("first_story_skip"); }

        // The buyer's id, made at the first purchase event and kept.
        static string iapUserId()
        {
            // The id is 32 hex digits without hyphens (the "N" format) and is reused by every
            // purchase event after it.
            if (!PlayerPrefs.HasKey(AnariticsSetting.PP_IAP_USER_ID))
            {
                PlayerPrefs.SetString(AnariticsSetting.PP_IAP_USER_ID, Guid.NewGuid().ToString("N"));
            }
            return PlayerPrefs.GetString(AnariticsSetting.PP_IAP_USER_ID);
        }

        /// <summary>
        /// Nothing is awaited here; each purchase method sends synchronously and returns an already
        /// finished task.
        /// </summary>
        public static Task selectIAPContent(string id, string category, string productId, int price, string currency, double localizedPrice)
        {
            send("select_iap_content", iapUserId(), id, category, productId, price, currency, localizedPrice);
            return Task.CompletedTask;
        }

        public static Task startBuyIAP(string currency, double price)
        {
            send("start_buy_iap", iapUserId(), currency, price);
            return Task.CompletedTask;
        }

        public static Task completeBuyIAP(string transactionId, string currency, double price)
        {
            // The count goes up before sending, so the first completed purchase reports 1; failed
            // purchases leave it unchanged.
            int count = PlayerPrefs.GetInt(AnariticsSetting.PP_IAP_purchas_COUNT, 0) + 1;
            PlayerPrefs.SetInt(AnariticsSetting.PP_IAP_purchas_COUNT, count);
            send("complete_buy_iap", iapUserId(), transactionId, currency, price, count);
            return Task.CompletedTask;
        }

        public static Task failIAP(string transactionId, string currency, double price, string kind, string detail)
        {
            send("fail_iap", iapUserId(), transactionId, currency, price, kind, detail);
            return Task.CompletedTask;
        }
    }
}

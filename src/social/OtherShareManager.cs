/*
 * Stands in for native sharing on platforms without it: Twitter, Facebook and Global each store
 * the callback, message and path, wait one second in a coroutine, then answer with a success
 * Result and log what would have been posted. All three share one callback slot and one message
 * and path pair, so a call made while another is waiting replaces them. The first delay to finish
 * then answers the newer caller with its own success type, and the later delay finds the slot
 * empty. No error Result is ever produced.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using System;
/// <summary>
/// その他はここでダミー検査
/// </summary>
namespace social {
    internal class OtherShareManager : MonoBehaviour, SharingProxy {
        private Action<Result> _PostCallback;

        private string _filePath = string.Empty;
        private string _Message = string.Empty;

        /// <summary>
        /// One cached WaitForSeconds is reused by every delay, so each post answers about one
        /// second of scaled game time after the call.
        /// </summary>
        private static readonly WaitForSeconds dummyCallBackTime
            = new WaitForSeconds(1f);

        private static readonly string dummy_DM = "DUMMY SUCCESS\n";
        private static readonly string dummy_DM_message = "MSG : ";
        private static readonly string dummy_DM_filePath = "\nIMG : ";

        #region SNS TWITTER,FB
        public void Twitter(string filePath, string message, Action<Result> callback = null) {
            _PostCallback = callback;

            // Null inputs become the text NULL so the log line shows them, while an empty string
            // is kept as it is.
            _Message = message ?? "NULL";
            _filePath = filePath ?? "NULL";

            StartCoroutine(succsessDelay(() => {
                OnTwitterPostSuccess();
            }));
        }

        //Facebookへ投稿
        public void Facebook(string filePath, string message, Action<Result> callback = null) {
            _PostCallback = callback;

            _Message = message ?? "NULL";
            _filePath = filePath ?? "NULL";

            StartCoroutine(succsessDelay(() => {
                OnFacebookPostSuccess();
            }));
        }
        #endregion


        //念のため
        public void Global(string filePath, string message, Action<Result> callback = null) {
            _PostCallback = callback;

            _Message = message ?? "NULL";
            _filePath = filePath ?? "NULL";


            StartCoroutine(succsessDelay(() => {
                OnGlobalPostSuccess();
            }));
        }




        /// <summary>
        /// Runs the given action after the shared wait; because the coroutine belongs to this
        /// component, deactivating or destroying its GameObject first means the callback never
        /// arrives.
        /// </summary>
        IEnumerator succsessDelay(Action action) {
            yield return dummyCallBackTime;
            action.Invoke();
        }

        #region FINISHED POST
        private void OnTwitterPostSuccess() {
            // Returns early when no callback was given or an earlier delay already used it, and in
            // that case nothing is logged and the stored message and path are left in place.
            if(_PostCallback == null)
                return;

            Success s = new Success((int) SuccessType.TWITTER_POST_SUCCESSS);
            Result result = new Result(s);

            _PostCallback(result);
            _PostCallback = null;

            Debug.Log(string.Concat(
                dummy_DM,
                dummy_DM_message, _Message,
                dummy_DM_filePath, _filePath
                ));

            // Reset after logging so that the next call starts from empty values.
            _filePath = string.Empty;
            _Message = string.Empty;
        }

        private void OnFacebookPostSuccess() {
            if(_PostCallback == null)
                return;

            Success s = new Success((int) SuccessType.FACEBOOK_POST_SUCCESSS);
            Result result = new Result(s);

            _PostCallback(result);
            _PostCallback = null;

            Debug.Log(string.Concat(
                dummy_DM,
                dummy_DM_message, _Message,
                dummy_DM_filePath, _filePath
                ));

            _filePath = string.Empty;
            _Message = string.Empty;
        }

        //念のため
        private void OnGlobalPostSuccess() {
            if(_PostCallback == null)
                return;

            Success s = new Success((int)SuccessType.GLOBAL_POST_SUCCESSS);
            Result result = new Result(s);

            _PostCallback(result);
            _PostCallback = null;

            Debug.Log(string.Concat(
                dummy_DM,
                dummy_DM_message, _Message,
                dummy_DM_filePath, _filePath
                ));

            _filePath = string.Empty;
            _Message = string.Empty;
        }

        #endregion
    }
}

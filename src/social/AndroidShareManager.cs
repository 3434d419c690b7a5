using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using System;
#if UNITY_EDITOR || DEVELOPMENT_BUILD
using Debugger = VoxelBusters.Utility.Debug;
#endif

/// <summary>
/// Sns投稿系、各プラットフォーム用。
/// 呼び出しは SNS -> SharingProxy を通る
/// </summary>
namespace social {
    internal class AndroidShareManager : MonoBehaviour,SharingProxy {

        //コールバック状態監視
        private Action<Result> _TwitterPostCallback;
        private Action<Result> _FacebookPostCallback;
        private Action<Result> _GlobalCallback;

        #region SNS TWITTER,FB
        public void Twitter(string filePath,string message,Action<Result> callback = null) {
            if(NPBinding.Sharing.IsTwitterShareServiceAvailable()) {
                TwitterShareComposer tsc = new TwitterShareComposer();

                if(!string.IsNullOrEmpty(message))
                    tsc.Text = message;
                if(!string.IsNullOrEmpty(filePath))
                    tsc.AttachImageAtPath(filePath);

                NPBinding.Sharing.ShowView(tsc,FinishedSharing);
                _TwitterPostCallback = callback;
            }
        }

        //Facebookへ投稿
        public void Facebook(string filePath,string message,Action<Result> callback = null) {
            if(NPBinding.Sharing.IsFBShareServiceAvailable()) {
                FBShareComposer fbsc = new FBShareComposer();

                if(!string.IsNullOrEmpty(message))
                    fbsc.Text = message;
                if(!string.IsNullOrEmpty(filePath))
                    fbsc.AttachImageAtPath(filePath);

                NPBinding.Sharing.ShowView(fbsc,FinishedSharing);
                _FacebookPostCallback = callback;
            }
        }
        #endregion

        public void Global(string filePath,string message,Action<Result> callback = null) {
            //デフォルト
            //  端末の共有機能を見る

            //iOS    = アプリ選別も出来る
            //Android = 共有機能起動なし

            ShareSheet shareSheet = new ShareSheet();

            if (!string.IsNullOrEmpty(message))
                shareSheet.Text = message;
            if (!string.IsNullOrEmpty(filePath))
                shareSheet.AttachImageAtPath(filePath);

            NPBinding.Sharing.ShowView(shareSheet,FinishedSharing);
            _GlobalCallback = callback;
        }

        //投稿終了後に、呼び出し OnTwitter Or OnFacebook
        private void FinishedSharing(eShareResult _result) {
            OnTwitterPostSuccess();
            OnFacebookPostSuccess();
            OnGlobalPostSuccess();
        }

        #region FINISHED POST

        //完了
        private void OnTwitterPostSuccess() {
            if (_TwitterPostCallback == null)
                return;

            Success s = new Success((int) SuccessType.TWITTER_POST_SUCCESSS);
            Result result = new Result(s);

            _TwitterPostCallback(result);
            _TwitterPostCallback = null;
        }

        private void OnFacebookPostSuccess() {
            if (_FacebookPostCallback == null)
                return;

            Success s = new Success((int) SuccessType.FACEBOOK_POST_SUCCESSS);
            Result result = new Result(s);

            _FacebookPostCallback(result);
            _FacebookPostCallback = null;
        }

        private void OnGlobalPostSuccess() {
            if (_GlobalCallback == null)
                return;

            Success s = new Success((int)SuccessType.GLOBAL_POST_SUCCESSS);
            Result result = new Result(s);

            _GlobalCallback(result);
            _GlobalCallback = null;

        }
        #endregion
    }
}

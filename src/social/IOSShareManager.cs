using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using System;
#if UNITY_EDITOR || DEVELOPMENT_BUILD
using Debugger = VoxelBusters.Utility.Debug;
#endif
/// <summary>
/// 投稿系厄介
/// </summary>
namespace social {
    internal class IOSShareManager : MonoBehaviour, SharingProxy {
        private Action<Result> _TwitterPostCallback;
        private Action<Result> _FacebookPostCallback;
        private Action<Result> _GlobalCallback;

        //Twitter,FBポストレベルで実装
        #region SNS TWITTER,FB
        public void Twitter(string filePath, string message, Action<Result> callback = null) {
            if(NPBinding.Sharing.IsTwitterShareServiceAvailable()) {
                TwitterShareComposer tsc = new TwitterShareComposer();

                if(!string.IsNullOrEmpty(message))
                    tsc.Text = message;
                if(!string.IsNullOrEmpty(filePath))
                    tsc.AttachImageAtPath(filePath);

                NPBinding.Sharing.ShowView(tsc, FinishedSharing);
                _TwitterPostCallback = callback;
            }
        }

        //Facebookへ投稿
        public void Facebook(string filePath, string message, Action<Result> callback = null) {
            if(NPBinding.Sharing.IsFBShareServiceAvailable()) {
                FBShareComposer fbsc = new FBShareComposer();

                if(!string.IsNullOrEmpty(message))
                    fbsc.Text = message;
                if(!string.IsNullOrEmpty(filePath))
                    fbsc.AttachImageAtPath(filePath);

                NPBinding.Sharing.ShowView(fbsc, FinishedSharing);
                _FacebookPostCallback = callback;
            }
        }
        #endregion

        public void Global(string filePath, string message, Action<Result> callback = null) {

            ShareSheet shareSheet = new ShareSheet();

            if (!string.IsNullOrEmpty(message))
                shareSheet.Text = message;
            if (!string.IsNullOrEmpty(filePath))
                shareSheet.AttachImageAtPath(filePath);

            NPBinding.Sharing.ShowView(shareSheet, FinishedSharing);
            _GlobalCallback = callback;
        }

        //投稿終了後に、呼び出し OnTwitter Or OnFacebook
        #region FINISHED POST
        private void FinishedSharing(eShareResult _result) {


            //呼び出しのみ
            OnTwitterPostSuccess("1");
            OnFacebookPostSuccess("2");
            OnGlobalPostSuccess("0");
        }

        //完了
        private void OnTwitterPostSuccess(string code) {
            if(_TwitterPostCallback == null)
                return;

            int c = Convert.ToInt32(code);
            Success s = new Success(c);
            Result result = new Result(s);

            _TwitterPostCallback(result);
            _TwitterPostCallback = null;
        }

        private void OnTwitterPostFailed(string code) {
            if(_TwitterPostCallback == null)
                return;

            int c = Convert.ToInt32(code);
            Error e = new Error(c);
            Result result = new Result(e);

            _TwitterPostCallback(result);
            _TwitterPostCallback = null;
        }

        private void OnFacebookPostSuccess(string code) {
            if(_FacebookPostCallback == null)
                return;

            int c = Convert.ToInt32(code);
            Success s = new Success(c);
            Result result = new Result(s);

            _FacebookPostCallback(result);
            _FacebookPostCallback = null;
        }

        private void OnFacebookPostFailed(string code) {
            if(_FacebookPostCallback == null)
                return;
            int c = Convert.ToInt32(code);
            Error e = new Error(c);
            Result result = new Result(e);


            _FacebookPostCallback(result);
            _FacebookPostCallback = null;
        }

        private void OnGlobalPostSuccess(string code) {
            if (_GlobalCallback == null)
                return;

            int c = Convert.ToInt32(code);
            Success s = new Success(c);
            Result result = new Result(s);

            _GlobalCallback(result);
            _GlobalCallback = null;

        }

        private void OnGlobalPostFailed(string code) {
            if (_GlobalCallback == null)
                return;
            int c = Convert.ToInt32(code);
            Error e = new Error(c);
            Result result = new Result(e);


            _GlobalCallback(result);
            _GlobalCallback = null;
        }
        #endregion
    }
}

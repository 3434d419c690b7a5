using System.Collections.Generic;
using UnityEngine;
using System;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
#if UNITY_EDITOR || DEVELOPMENT_BUILD
using Debugger = VoxelBusters.Utility.Debug;
#endif

namespace social {
    public class Error {
        
        private static readonly List<string> errorMsg;

        public Error() {
            Code = 0;
            Message = "不明なエラー";
        }

        public Error(int code) {
            Code = code;
            Message = code >= errorMsg.Count ? "不明なエラー" : errorMsg[code];
        }

        public Error(string errorData) {
            string[] strs = errorData.Split('|');
            Code = System.Convert.ToInt32(strs[0]);
            Message = strs[1];
        }

        public int Code { get; private set; }
        public string Message { get; private set; }

        public ErrorType Type() {
            if (Code < errorMsg.Count) {
                return (ErrorType) Code;
            }
            return ErrorType.UNKNOW;
        }

        static Error() {
            errorMsg = new List<string>();
            errorMsg.Add("投稿失敗");
            errorMsg.Add("アカウントがありません");
            errorMsg.Add("アカウントへのアクセスを拒否しました");
            errorMsg.Add("操作がキャンセルされました");
        }
    }

    //結果Class
    public class Result {
        public Error _Error;
        public Success _Success;

        public Result() {
        }

        public Result(Error error) {
            _Error = error;
        }

        public Result(Success success) {
            _Success = success;
        }

        public Error Error {
            get { return _Error; }
        }

        public Success Success {
            get { return _Success; }
        }

        public bool HasError {
            get {
                //成功データとして渡された場合
                if (_Error == null && _Success != null)
                    return false;

                return true;
            }
        }

        public bool IsSucceeded {
            get { return !HasError; }
        }

        public bool IsFailed {

            get { return HasError; }
        }
    }

    //成功Errorと同じような
    public class Success {

        public Success() {
            Code = 0;
        }

        public Success(int code) {
            Code = code;
        }

        public Success(string errorData) {
            string[] strs = errorData.Split('|');
            Code = System.Convert.ToInt32(strs[0]);
            Message = strs[1];
        }

        public int Code { get; private set; }
        public string Message { get; private set; }

        public SuccessType Type() {
            if (Code < System.Enum.GetValues(typeof(SuccessType)).Length) {
                return (SuccessType) Code;
            }
            return SuccessType.UNKNOW; 
        }
    }
}

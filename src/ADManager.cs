/*
 * Sends ad requests to the native Android SDK and keeps reward-video callbacks per ad name until
 * VideoCallBack delivers a result for that name and clears them. Position parameters are passed on
 * to the ADBase backend held in mInterface.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ADManager : MonoSingleton<ADManager, ADBase>, SingletonInterface<ADManager>
{
    public void init()
    {
    }

    /// <summary>
    /// Holds one delegate per ad name; repeated requests made before a result arrive are combined
    /// with +=, so a single result calls all of them.
    /// </summary>
    Dictionary<string, Action<bool>> callFunDt = new Dictionary<string, Action<bool>>();
    void AddCallBackFun(string adName, Action<bool> callBackFun)
    {
        if (callBackFun == null)
        {
            throw new Exception("AddCallBackFun callBackFun is null !");
        }

        if (callFunDt.ContainsKey(adName))
        {
            callFunDt[adName] += callBackFun;
            return;
        }
        callFunDt.Add(adName, callBackFun);
    }

    public void OpenAd(string adName, Action<bool> callBackFun = null)
    {
        Debug.Log("ADManger OpenAd : " + adName);
        // On the Windows player no ad is shown, and the callback (if any) runs only if VideoCallBack
        // later receives this name.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (callBackFun != null) AddCallBackFun(adName, callBackFun);
            return;
        }

        // When no ad is ready this returns without ever calling callBackFun.
        if(!IsAdReady(adName))
        {

            return;
        }

        if(callBackFun != null)
        {
          
            AddCallBackFun(adName, callBackFun);
            // With object "ADManager" and ad "coin", the string sent is
            // "ADManager|VideoCallBack|coin#true".
            JniSdk.ShowVideo(gameObject.name + "|VideoCallBack|" + adName + "#" + "true");
        }
        else
        {
            JniSdk.ShowInterstitialAD( adName +" callback is null");
        }
    }

    public bool IsAdReady(string adName)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("Application.platform == RuntimePlatform.WindowsEditor");
            return true;
        }

        // Readiness is always checked for "videofreecoin", whatever adName is passed.
        return JniSdk.isVideoReady("videofreecoin");

    }

    public void VideoCallBack(string param)
    {

        string[] strList = param.Split('#');
        string key = strList[0];
        // "coin#false" gives key "coin" and false; a missing '#' or a word other than true or
        // false throws here.
        bool complete = Convert.ToBoolean(strList[1]);

        if(!callFunDt.ContainsKey(key))
        {
           return;
        }
        callFunDt[key](complete);
        // The entry is cleared and removed, so each stored callback fires once and a repeated
        // result for the same name is ignored.
        callFunDt[key] = null;
        callFunDt.Remove(key);
    }

    public string GetAdPositionParam(string adName, string param)
    {
        return mInterface.GetAdPositionParam(adName, param);
    }

}

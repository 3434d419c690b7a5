// Stands in for VoxelBusters Cross-Platform Native Plugins sharing (NPBinding.Sharing and its composers).
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins.Internal;
using VoxelBusters.NativePlugins.Sharing;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED }

    public delegate void SharingCompletion(eShareResult result);

    public static class NPBinding
    {
        public static SharingBinding Sharing { get; } = new SharingBinding();
    }

    // The type of NPBinding.Sharing: shows the platform's share view for a composer.
    public class SharingBinding
    {
        // UNITY_SHARE_NONE=1 means no Twitter or Facebook app is installed.
        static bool NoServices
        {
            get { return Environment.GetEnvironmentVariable("UNITY_SHARE_NONE") == "1"; }
        }

        public bool IsTwitterShareServiceAvailable()
        {
            return !NoServices;
        }

        public bool IsFBShareServiceAvailable()
        {
            return !NoServices;
        }

        // Records what would be shared, then on the next frame reports the sheet as closed.
        public void ShowView(ShareComposerBase composer, SharingCompletion onCompletion)
        {
            var record = new ShareRecord(composer.ServiceName, composer.Text, composer.ImagePath, composer.HasScreenShot);
            ShareLog.Records.Add(record);
            Debug.Log("Sharing: " + record);
            SdkCallbacks.After(0f, () =>
            {
                if (onCompletion != null)
                {
                    onCompletion(eShareResult.CLOSED);
                }
            });
        }
    }

    public class ShareSheet : ShareComposerBase
    {
        public ShareSheet() : base("ShareSheet") { }

        public void AttachScreenShot()
        {
            HasScreenShot = true;
        }
    }

    public class TwitterShareComposer : ShareComposerBase
    {
        public TwitterShareComposer() : base("Twitter") { }
    }

    public class FBShareComposer : ShareComposerBase
    {
        public FBShareComposer() : base("Facebook") { }
    }
}

namespace VoxelBusters.NativePlugins.Internal
{
    // What every share view carries: a text and at most one image.
    public abstract class ShareComposerBase
    {
        protected ShareComposerBase(string serviceName)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; private set; }
        public string Text { get; set; }
        public string ImagePath { get; private set; }
        public bool HasScreenShot { get; protected set; }

        public void AttachImageAtPath(string imagePath)
        {
            ImagePath = imagePath;
        }
    }
}

namespace VoxelBusters.NativePlugins.Sharing
{
    // One share view that was shown.
    public class ShareRecord
    {
        public ShareRecord(string service, string text, string imagePath, bool screenShot)
        {
            Service = service;
            Text = text;
            ImagePath = imagePath;
            ScreenShot = screenShot;
        }

        public string Service { get; private set; }
        public string Text { get; private set; }
        public string ImagePath { get; private set; }
        public bool ScreenShot { get; private set; }

        public override string ToString()
        {
            return Service + " text=\"" + Text + "\" image=" + ImagePath + " screenshot=" + ScreenShot;
        }
    }

    // Every share view shown since the start (tests clear it themselves).
    public static class ShareLog
    {
        public static readonly List<ShareRecord> Records = new List<ShareRecord>();
    }
}

namespace VoxelBusters.Utility
{
    // The plugin's logger: the game names it only in using lines (an alias in development builds).
    public static class Debug { }
}

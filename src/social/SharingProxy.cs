// What each platform's share manager does: post an image and a message to Twitter, Facebook or the device's share sheet, answering with a Result.
using System;

namespace social {
    public interface SharingProxy {
        void Twitter(string filePath, string message, Action<Result> callback = null);
        void Facebook(string filePath, string message, Action<Result> callback = null);
        void Global(string filePath, string message, Action<Result> callback = null);
    }
}

// Where a shared screenshot is saved: its file name under Application.persistentDataPath, the one ScreenshotMaker writes.
namespace social.internals {
    public static class ScreenshotManager {
        public static readonly string SCREENSHOT_FILENAME = ScreenshotMaker.screenShotDefaultName;
    }
}

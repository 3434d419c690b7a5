// Share failures outside Error's own messages; a screenshot that could not be saved has no message of its own, so it comes as the unknown code.
namespace social.errors {
    public enum Type {
        SHARING_SCREENSHOT_IS_FAILED = (int)social.ErrorType.UNKNOW,
    }
}

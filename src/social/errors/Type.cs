// Share failures outside Error's own messages; a screenshot that could not be saved has no message of its own, so it comes as the unknown code.
namespace social.errors {
    public static class Type {
        public const ErrorType SHARING_SCREENSHOT_IS_FAILED = ErrorType.UNKNOW;
    }
}

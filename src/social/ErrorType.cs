// Why a share failed; the value is the Error code (0-3 as Error's messages), any other code is UNKNOW.
namespace social {
    public enum ErrorType {
        POST_FAILED = 0,
        NO_ACCOUNT = 1,
        ACCESS_DENIED = 2,
        CANCELLED = 3,
        UNKNOW = 4,
    }
}

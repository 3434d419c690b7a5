// Where a share was posted; the value is the Success code the share managers send (global 0, Twitter 1, Facebook 2).
namespace social {
    public enum SuccessType {
        GLOBAL_POST_SUCCESSS = 0,
        TWITTER_POST_SUCCESSS = 1,
        FACEBOOK_POST_SUCCESSS = 2,
        UNKNOW = 3,
    }
}

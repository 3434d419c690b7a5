// A popup or panel that androidBackBtnClient closes with the back key.
public interface IAndroidBackBtnHandler
{
    void remove();
}

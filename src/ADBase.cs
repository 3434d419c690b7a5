/*
 * Builds the ad backend by reflection from a tag string, and defines a base class whose virtual ad
 * calls do nothing and return permissive defaults until a subclass overrides them.
 */
using System.Reflection;

public static class SingletonInterfaceExtend
{
    public static void AssemblyCreate<T, V>(this T single, string tag,ref V mInterface) where T : SingletonInterface<T> {
        Assembly assembly = Assembly.GetExecutingAssembly();
        // For tag "AD" this looks up "Wb.ADAndroid" in the executing assembly; CreateInstance
        // returns null when no such type exists, so mInterface can end up null.
        mInterface = (V)assembly.CreateInstance("Wb." +tag + "Android");
    }
}

public abstract class ADBase
{
    public virtual void init()
    {

    }

    public virtual void OpenAd(string adName)
    {

    }

    public virtual void OpenAd(string adName, int width, int height, int x, int y)
    {

    }

    public virtual void CloseAd(string adName)
    {

    }
    /// <summary>
    /// The defaults report every ad as ready, openable and existing, with an empty parameter and a
    /// video limit of zero.
    /// </summary>
    public virtual bool IsAdReady(string adName)
    {
        return true;
    }
    public virtual bool IsAdBeOpenInLevel(string adName, int level)
    {
        return true;
    }

    public virtual string GetAdPositionParam(string adName, string param)
    {
        return "";
    }

    public virtual bool IsAdTypeExist(string adType)
    {
        return true;
    }

    public virtual int GetVideoLimitOpenNum()
    {
        return 0;
    }

}

// Stands in for the ad SDK bridge's MonoSingleton<T,V> and SingletonInterface<T>.
using UnityEngine;

public interface SingletonInterface<T>
{
}

public class MonoSingleton<T, V> : MonoBehaviour where T : MonoSingleton<T, V>
{
    static T instance;

    // The backend object of the singleton; the bridge's subclasses fill it.
    protected V mInterface;

    // The T in the scene, or a new one on its own GameObject named after T that outlives scene loads.
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}

/*
 * Initaraize creates a GameObject named notification, attaches this component and keeps it alive
 * across scene loads.
 */
using UnityEngine;

public class notification : MonoBehaviour {
    public static void Initaraize()
    {
        GameObject obj = new GameObject();
        obj.name = "notification";
        obj.AddComponent<notification>();

        DontDestroyOnLoad(obj);
    }

    public void RegisterNotificationSettings(){
		
    }

    public void SetNotification()
    {
    }

    public void OpenApplicationSettings()
    {
    }
}

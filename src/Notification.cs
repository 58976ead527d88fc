using UnityEngine;

public class Notification : Singleton<Notification>
{
    AndroidJavaObject nativeObj;
    void Awake()
    {
        InitInstance();
    }
    
    void Start()
    {
    }

    void IOSNotify(string name, string title, string label, int millisecond, int notifyID )
    {
    }
    
    public override void AfterInitInstance()
    {
#if UNITY_ANDROID
        if (nativeObj == null)
        {
            nativeObj = new AndroidJavaObject("com.retroplugin.localnotify.Notification");
        }
#endif
    }

    public void RequestForLocalNotify()
    {
        Debug.Log("RequestForLocalNotify");
    }    

    public void MakeNotification(string name, string title, string label, int millisecond, int notifyID )
    {
#if UNITY_ANDROID
        nativeObj.CallStatic("SheduleNotification", name, title, label, millisecond, notifyID);
#endif
    }

    public void ClearNotification()
    {
#if UNITY_ANDROID
        nativeObj.CallStatic("ClearNotification");
#endif
    }
}

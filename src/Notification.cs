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
        if (nativeObj == null)
        {
            nativeObj = new AndroidJavaObject("com.retroplugin.localnotify.Notification");
        }
    }

    public void RequestForLocalNotify()
    {
        Debug.Log("RequestForLocalNotify");
    }    

    public void MakeNotification(string name, string title, string label, int millisecond, int notifyID )
    {
        nativeObj.CallStatic("SheduleNotification", name, title, label, millisecond, notifyID);
    }

    public void ClearNotification()
    {
        nativeObj.CallStatic("ClearNotification");
    }
}

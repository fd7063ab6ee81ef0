/*
 * Static wrappers that call Java methods on the current Unity activity through JNI. Each gets
 * currentActivity from the UnityPlayer class, calls a named method on it with a string argument,
 * and disposes the activity reference afterwards. The named methods must exist on the activity's
 * Java class.
 */
using UnityEngine;

public class NativeBinding : MonoBehaviour
{
    static public void CopyUID(string strId)
    {
        AndroidJavaObject unityActivity;
        // The using block releases only the class wrapper. The activity reference obtained inside
        // stays valid until the explicit Dispose below.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        unityActivity.Call("CopyUID", strId);
        unityActivity.Dispose();
    }

    static public void ExecuteExternalApp(string strPackageName)
    {
        AndroidJavaObject unityActivity;
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        unityActivity.Call("ExecuteInstalledApp", strPackageName);
        unityActivity.Dispose();
    }

    static public bool AppInstalled(string strPackageName)
    {
        AndroidJavaObject unityActivity;
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        bool result = unityActivity.Call<bool>("IsAppInstalled", strPackageName);
        unityActivity.Dispose();
        return result;
    }

    static public bool FileExits(string strFileName)
    {
        return false;
    }

    static public string hashedValueForAccountName(string userAccountName)
    {
        return string.Empty;
    }
}

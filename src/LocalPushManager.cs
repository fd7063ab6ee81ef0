/*
 * Schedules and cancels an Android local notification that tells the player when material energy
 * will be full. The component stores itself as the static instance in Awake and persists across
 * scenes. When the app is paused, OnApplicationPause calls AddPush, which works out the seconds
 * left until energy reaches its maximum and hands them to PlayPush. On resume the notification is
 * cancelled if one was scheduled. ClearPush and PlayPush both reach a Java LocalPush singleton
 * through JNI and pass it the current Unity activity.
 */
using UnityEngine;

public class LocalPushManager : MonoBehaviour
{
    private static LocalPushManager m_instance;
    
    /// <summary>
    /// Set only when AddPush actually schedules a notification, so resume cancels only after a real
    /// schedule.
    /// </summary>
    private bool m_isMakePush;
    public static LocalPushManager Instance
    {
        get
        {
            return LocalPushManager.m_instance;
        }
    }

    void OnApplicationPause(bool isPause)
    {
        if(isPause)
        {
            AddPush(Type.MaterialFull);
        }
        else
        {
            if(m_isMakePush)
            {
                Instance.ClearPush();
                m_isMakePush = false;
            }
        }
    }

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        m_instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    public void AddPush(Type type)
    {
        if (GameDefine.Define._enablealarm == false)
            return;

        // Clearing first means any earlier notification is cancelled even when this call schedules
        // nothing new.
        Instance.ClearPush();

        float remainTime = 0f;
        string message = null;
        int id = 0;

        switch (type)
        {
            case Type.MaterialFull:
                {
                    int current = GameDefine.Define._energyPoint.Int;
                    int maximum = CommonDefine.GetLastMaxEnergyPoint();
                    float oneTime = CommonDefine.GetLastEnergyTime();

                    if (current >= maximum)
                        break;

                    if (GameDefine.Define._materialTime == 0)
                        break;

                    // Example: a maximum of 10, a current value of 7 and 300 seconds per point
                    // give 900 seconds. If DeltaTime reports 120 seconds since the stored material
                    // time, 780 remain.
                    remainTime = (maximum - current) * oneTime;

                    if (GameDefine.Define._materialTime != 0)
                    {
                        float supplyTime = (float)GameDefine.Define.Instance.DeltaTime(GameDefine.Define._materialTime, System.DateTime.Now.ToBinary()).TotalSeconds;
                        remainTime -= supplyTime;
                    }

                    message = Localization.Get("MaterialFull");
                    id = (int)Type.MaterialFull;
                    break;
                }
            default:
                break;
        }

        // A null message means energy was already full, no material time was stored, or the type
        // has no case, so nothing is scheduled.
        if (string.IsNullOrEmpty(message))
            return;
        
        m_isMakePush = true;

        PlayPush(remainTime, message, id);
    }

    public void ClearPush()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass classInstance = new AndroidJavaClass("com.elmeren.bladecrafter.LocalPush");
        AndroidJavaObject objInstance = classInstance.CallStatic<AndroidJavaObject>("GetInstance");
        objInstance.Call("CancelNotification", new object[] { unityActivity });
    }

    void PlayPush(float remainTime, string message, int id)
    {
        string title = Localization.Get("Title");

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass classInstance = new AndroidJavaClass("com.elmeren.bladecrafter.LocalPush");
        AndroidJavaObject objInstance = classInstance.CallStatic<AndroidJavaObject>("GetInstance");
        // remainTime is truncated to whole seconds by the int cast.
        objInstance.Call("LocalNotification", new object[] { unityActivity, (int)remainTime, title, message, id });
    }

    public enum Type
    {
        MaterialFull,
    }
}

/*
 * The game's small types and constants named by its scripts: platform, paid buffs, relic cost and
 * point kinds, mission indexes, store products, cross-promotion entries and the share links.
 */
namespace GameDefine
{
    public enum eTYPE_OS { ANDROID, IOS }
    public enum ePaidBufType { ePaidBufType_MagicPower, ePaidBufType_MagicShield, ePaidBufType_MagicTime }
    public static class eCostType { public const int Gold = 0, Gem = 1; }
    public static class ePointType { public const int Percent = 0, Fixed = 1, Time = 2; }
    public enum eMissionKind { ShareAll = 4 }
    public class iProduct { public string idnr; }
    public class iGameMoreInfo { public string AppID, ImageURL, Title; }
    public static class FacebookKit { public const string FACEBOOK_APP_DOWNLOAD_URL = "https://download.example/app"; }
    public static class TwitterKit { public const string TWITTER_APP_DOWNLOAD_URL = "https://download.example/app"; }
}

public enum eStoreType { GooglePlay }
public static class EventType { public const int RuneUpgrade = 5; }

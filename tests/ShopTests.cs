using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameDefine;
using GoogleMobileAds.Api;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    static UIPanelShopContent Row(int i) { return Field<List<GameObject>>(FindAny<UIPanelShop>(), "m_arrContent")[i].GetComponent<UIPanelShopContent>(); }
    static GameObject Btn(int row, string name) { return Field<GameObject>(Row(row), name); }
    static string Msg() { UIPanelMessagebox b = Find<UIPanelMessagebox>(); return b == null ? null : Text(b, "m_strContent"); }
    static void Answer(string button) { Click(Field<GameObject>(Find<UIPanelMessagebox>(), button)); }
    static bool Loading() { return Engine.Components<UIPanelBasic>().Any(p => p.GetType() == typeof(UIPanelBasic) && p.gameObject.activeSelf); }
    static void Until(Func<bool> done) { for (int i = 0; i < 500 && !done(); i++) { Frames(); System.Threading.Thread.Sleep(5); } }
    static void Tab(UIPanelLobby.eTab tab) { Click(Field<GameObject[]>(GameLobby.Instance.panelLobby, "m_btnTab")[(int)tab]); }
    static void Save(int gems, Action more = null)
    {
        Define._gemCount.Int = gems;
        if (more != null) more();
        Define.Instance.save_information();
    }
    static GameLobby OpenShop()
    {
        GameLobby lobby = EnterLobby();
        Tab(UIPanelLobby.eTab.Shop);
        return lobby;
    }
    // Long waits in one-second frames (the scripts here count on the clock, not on frames).
    static void Minutes(int m) { float f = Engine.FrameTime; Engine.FrameTime = 1f; try { Seconds(m * 60); } finally { Engine.FrameTime = f; } }
    static long Ago(double minutes) { return DateTime.Now.AddMinutes(-minutes).ToBinary(); }
    static void StoreRaises(string evt, params object[] args)
    {
        ((Delegate)typeof(GoogleIABManager).GetField(evt, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.DynamicInvoke(args);
        Frames();
    }

    [Fact]
    public void J38_VideoForGemsAndForGold()
    {
        Save(5);
        GameLobby lobby = OpenShop();
        Assert.Equal("Free", Text(Row(0), "m_strRemainVideoTime"));
        Assert.True(Click(Btn(0, "m_btnFreeVideo"), 2));
        Assert.Equal(Localization.Get("ReceiveVideo"), Msg());
        Assert.InRange(Define._gemCount.Int, 15, 20);
        Assert.Matches("^(10:00|09:5.)$", Text(Row(0), "m_strRemainVideoTime"));
        Assert.False(Click(Btn(0, "m_btnFreeVideo")) || Loading());
        Answer("m_btnCenterOK");
        BigInteger gold = CommonDefine.GetEnemyCoin(1, 1, 0, 0, 0, 0) * (BigInteger)150;
        Assert.True(Click(Btn(1, "m_btnFreeVideo"), 2));
        Assert.Equal(Localization.Get("ReceiveVideo"), Msg());
        Assert.Equal(gold.ToString(), Define._coin.ToString());
        Assert.Equal(Define.Instance.NumberToSpecialUnit(gold), Text(lobby.panelLobby, "m_strCoin"));
        int gems = Define._gemCount.Int;
        Define.Instance.read_information();
        Assert.Equal(gems, Define._gemCount.Int);
        Assert.True(Define._videoLastTime.At(0) != 0 && Define._videoLastTime.At(1) != 0);
        NoScriptExceptions();
    }

    [Fact]
    public void Video_CoolDownNoNetworkNoAdAndLockedNetworks()
    {
        Save(5, () => { Define._videoLastTime.SetAt(0, Ago(11)); Define._videoLastTime.SetAt(1, Ago(5)); });
        OpenShop();
        Assert.Equal("Free", Text(Row(0), "m_strRemainVideoTime"));
        Assert.StartsWith("0", Text(Row(1), "m_strRemainVideoTime"));
        Assert.False(Click(Btn(1, "m_btnFreeVideo")));
        Application.internetReachability = NetworkReachability.NotReachable;
        Click(Btn(0, "m_btnFreeVideo"));
        Assert.Equal(Localization.Get("WarningMsg02"), Msg());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Advertisements.Advertisement.TestFail = ChartboostSDK.Chartboost.TestFail = Vungle.TestFail = AdColony.Ads.TestFail = true;
        Click(Btn(0, "m_btnFreeVideo"), 2);
        Assert.Equal(Localization.Get("VideoNotAds"), Msg());
        Assert.False(Loading());
        Assert.Equal(5, Define._gemCount.Int);
        Assert.Equal(0, Define._videoLastTime.At(0));
        // The networks the code locks (PlayerPrefs), all within six hours: no callback, a message.
        foreach (string k in new[] { "DggA", "DggB", "DggC", "DggD" }) PlayerPrefs.SetString(k, Ago(1).ToString());
        Click(Btn(0, "m_btnFreeVideo"), 2);
        Assert.Equal(Localization.Get("VideoAdsTomorrow"), Msg());
        // Unity Ads' lock is seven hours old: the pool is rebuilt with Unity Ads alone, and it plays.
        UnityEngine.Advertisements.Advertisement.TestFail = false;
        PlayerPrefs.SetString("DggA", Ago(420).ToString());
        Click(Btn(0, "m_btnFreeVideo"), 2);
        Assert.Equal(Localization.Get("ReceiveVideo"), Msg());
        Assert.False(PlayerPrefs.HasKey("DggA"));
        Assert.NotEqual(0, Define._videoLastTime.At(0));
        NoScriptExceptions();
    }
    [Fact]
    public void J40_BuyGoldWithGems()
    {
        Save(25);
        GameLobby lobby = OpenShop();
        BigInteger gold = CommonDefine.GetEnemyCoin(1, 1, 0, 0, 0, 0) * (BigInteger)1000;
        Assert.Equal("10", Text(Row(2), "m_strCostStone"));
        Assert.True(Click(Btn(2, "m_btnBuyStone")));
        Assert.Equal(Localization.Get("BuyConfirm"), Msg());
        Answer("m_btnOK");
        // The "VideoCoinGet" box is shown inside the OK callback, and the closing box then hides it.
        Assert.Null(Msg());
        Assert.Equal("15", Text(lobby.panelLobby, "m_strGem"));
        Assert.Equal(Define.Instance.NumberToSpecialUnit(gold), Text(lobby.panelLobby, "m_strCoin"));
        Define.Instance.read_information();
        Assert.Equal(15, Define._gemCount.Int);
        Assert.Equal(gold.ToString(), Define._coin.ToString());
        NoScriptExceptions();
    }

    [Fact]
    public void J41_BuyTimedBuffWithGems()
    {
        Save(25);
        BigInteger coin = CommonDefine.GetEnemyCoin(1, 1, 0, 0, 0, 0);
        OpenShop();
        Assert.True(Click(Btn(5, "m_btnBuyStone")));
        Answer("m_btnOK");
        Assert.Equal(5, Define._gemCount.Int);
        Assert.False(Click(Btn(5, "m_btnBuyStone")));
        Assert.Equal((coin * (BigInteger)2).ToString(), CommonDefine.GetEnemyCoin(1, 1, 0, 0, 0, 0).ToString());
        Define.Instance.read_information();
        Assert.True(Define._paidBufLastTime.At(1) != 0);
        Assert.Equal(5, Define._gemCount.Int);
        NoScriptExceptions();
    }

    [Fact]
    public void J42_UseBuffItemUntilItEnds()
    {
        Save(0, () => { Define._paidBufCount.SetAt(0, 1); Define._paidBufLastTime.SetAt(0, Ago(61)); });
        OpenShop();
        UIBuff buff = Find<UIBuff>();
        Assert.Equal(0, Define._paidBufLastTime.At(0));
        Assert.False(Field<UILabel>(buff, "m_strTime").gameObject.activeSelf);
        Assert.Equal("x1", Text(Row(4), "m_strUseItemCount"));
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 12).Where(i => Btn(i, "m_btnUseItem").activeSelf));
        Assert.True(Click(Btn(4, "m_btnUseItem")));
        Seconds(1);
        Assert.Matches("^(60:00|59:5.)$", Text(buff, "m_strTime"));
        Assert.False(Btn(4, "m_btnUseItem").activeSelf);
        Assert.False(Click(Btn(4, "m_btnBuyStone")));
        Define.Instance.read_information();
        Assert.Equal(0, Define._paidBufCount.At(0));
        Assert.True(Define._paidBufLastTime.At(0) != 0);
        NoScriptExceptions();
    }

    [Fact]
    public void GemShop_TooFewGemsBuffRunningAndCancel()
    {
        Save(15, () => { Define._paidBufLastTime.SetAt(2, Ago(1)); Define._paidBufCount.SetAt(2, 1); });
        OpenShop();
        Assert.False(Click(Btn(4, "m_btnBuyStone")));
        Assert.False(Click(Btn(3, "m_btnUseItem")));
        Assert.True(Click(Btn(2, "m_btnBuyStone")));
        Answer("m_btbCancel");
        Assert.Null(Msg());
        Assert.Equal(15, Define._gemCount.Int);
        Assert.Equal(1, Define._paidBufCount.At(2));
        NoScriptExceptions();
    }
    [Fact]
    public void J43_BuyGemPack()
    {
        Save(10);
        GameLobby lobby = OpenShop();
        Assert.EndsWith(Localization.Get("RemoveAD"), Text(Row(8), "m_strDesc"));
        Assert.Equal("$1.99", Text(Row(8), "m_strCostDollar"));
        Assert.True(Click(Btn(8, "m_btnBuyDollar"), 2));
        Assert.Equal("230", Text(lobby.panelLobby, "m_strGem"));
        Tab(UIPanelLobby.eTab.Shop);
        Assert.Equal(Localization.Get("ShopDesc09"), Text(Row(9), "m_strDesc"));
        Define.Instance.read_information();
        Assert.Equal(230, Define._gemCount.Int);
        Assert.Equal(1, Define._isPurchase);
        NoScriptExceptions();
    }

    [Fact]
    public void J44_BuyStarterPackages()
    {
        Save(0);
        OpenShop();
        Assert.Equal(Localization.Get("ShowContent"), Text(Row(6), "m_strCostDollar"));
        Click(Btn(7, "m_btnBuyDollar"));
        UIPanelShopPackage pack = Find<UIPanelShopPackage>();
        Assert.Equal(new[] { "+2,800", "+500,000", "$9.99", Localization.Get("ShopName03") + " 1EA", Localization.Get("RemoveAD") },
            new[] { "m_strGemPoint", "m_strCoinPoint", "m_strCost", "m_strAutoAttack", "m_strRemoveAD" }.Select(l => Text(pack, l)));
        Click(Field<GameObject>(pack, "m_btnExit"));
        Click(Btn(6, "m_btnBuyDollar"));
        Assert.Equal(new[] { "+600", "+50,000", Localization.Get("ShopName04") + " 1EA", Localization.Get("ShopName05") + " 1EA", "" },
            new[] { "m_strGemPoint", "m_strCoinPoint", "m_strAtt_x2", "m_strCoin_x2", "m_strAutoAttack" }.Select(l => Text(pack, l)));
        Click(Field<GameObject>(pack, "m_btnBuy"));
        Assert.Null(Find<UIPanelShopPackage>());
        Assert.False(Click(Btn(6, "m_btnBuyDollar")));
        Assert.True(Click(Btn(7, "m_btnBuyDollar")));
        Define.Instance.read_information();
        Assert.Equal(600, Define._gemCount.Int);
        Assert.Equal("50000", Define._coin.ToString());
        Assert.Equal(new[] { 1, 1, 0, 100, 0 }, new[] { Define._paidBufCount.At(0), Define._paidBufCount.At(1), Define._paidBufCount.At(2), Define._buyPackageItem.At(0), Define._buyPackageItem.At(1) });
        Assert.Equal("x1", Text(Row(4), "m_strUseItemCount"));
        NoScriptExceptions();
    }

    [Fact]
    public void J45_RestoreUnconsumedPurchases()
    {
        GameServer server = StartServer();
        Save(10);
        GameLobby lobby = EnterLobby();
        GameObject restore = Field<GameObject>(lobby.panelLobby, "m_btnQueryInventory");
        Assert.False(restore.activeSelf);
        GoogleIAB.TestPurchases.Add(new GooglePurchase { productId = "gem_600", orderId = "GPA.0001" });
        lobby = EnterLobby();
        restore = Field<GameObject>(lobby.panelLobby, "m_btnQueryInventory");
        Assert.True(Click(restore, 2));
        Until(() => server.Purchases.Count > 0);
        Assert.False(restore.activeSelf || Loading());
        Assert.Empty(GoogleIAB.TestPurchases);
        Assert.True(lobby.panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Shop).activeSelf);
        Assert.Equal("610", Text(lobby.panelLobby, "m_strGem"));
        Assert.Equal(new[] { "android gem_600 GPA.0001" }, server.Purchases);
        Define.Instance.read_information();
        Assert.Equal(610, Define._gemCount.Int);
        NoScriptExceptions();
    }

    [Fact]
    public void J46_BillingEventsVerifyRefused()
    {
        GameServer server = StartServer();
        Save(10);
        EnterLobby();
        StoreRaises("purchaseCompleteAwaitingVerificationEvent", "{}", "signature");
        StoreRaises("purchaseSucceededEvent", new GooglePurchase { productId = "gem_220", orderId = "GPA.0002" });
        Until(() => Msg() != null);
        Assert.Contains("verifyinapppurchasenew", server.Requests);
        Assert.Equal(Localization.Get("ConsumeFailed"), Msg());
        Answer("m_btnCenterOK");
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        StoreRaises("purchaseSucceededEvent", new GooglePurchase { productId = "gem_220", purchaseToken = "token" });
        Until(() => Msg() != null);
        Assert.Equal(Localization.Get("ConsumeFailed"), Msg());
        Assert.False(Loading());
        Define.Instance.read_information();
        Assert.Equal(10, Define._gemCount.Int);
        Assert.Equal(0, Define._isPurchase);
        NoScriptExceptions();
    }
    [Fact]
    public void J48_InterstitialByLobbyTimerUnlessPurchasedAndHiddenBanner()
    {
        Save(0, () => Define._tutorialNo = 100 << 24);
        EnterLobby();
        Assert.NotNull(AdMobManager.Instance);
        Assert.False(BannerView.Visible);
        Tab(UIPanelLobby.eTab.Weapon);
        Assert.Equal(0, InterstitialAd.Shown);
        Minutes(20);
        Tab(UIPanelLobby.eTab.Weapon);
        Assert.Equal(1, InterstitialAd.Shown);
        Tab(UIPanelLobby.eTab.Rune);
        Assert.Equal(1, InterstitialAd.Shown);
        Tab(UIPanelLobby.eTab.Shop);
        Click(Btn(8, "m_btnBuyDollar"));
        Minutes(20);
        Tab(UIPanelLobby.eTab.Weapon);
        Assert.Equal(1, InterstitialAd.Shown);
        Assert.False(BannerView.Visible);
        NoScriptExceptions();
    }
}

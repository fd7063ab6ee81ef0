/*
 * Drives the field panel opened from the lobby's main tab: spending energy on material gathering,
 * buying a full refill with gems, and the energy clock with its local notification on pause.
 * OpenField writes material level, energy, gems and a tutorial value, saves them, enters the lobby
 * and clicks the field button, so each test starts from saved state. Results are read from labels
 * and again after read_information.
 */
using System;
using System.Linq;
using GameDefine;
using UnityEngine;
using Xunit;

public class FieldTests : GameTest
{
    static UIPanelField OpenField(int materialLv, int energy, int gems = 0)
    {
        Define._materialLv.Int = materialLv;
        Define._energyPoint.Int = energy;
        Define._gemCount.Int = gems;
        Define._tutorialNo = 100 << 24 | 0x111100;
        // The save comes before EnterLobby because the lobby and field read these values when they
        // open.
        Define.Instance.save_information();
        EnterLobby();
        Click(Field<GameObject>(Find<UIPanelMain>(), "m_btnField"));
        return Find<UIPanelField>();
    }

    [Fact]
    public void J09_CollectMaterialsAndSpeedTheRefill()
    {
        Define._materialCount.SetAt(0, 3);
        UIPanelField field = OpenField(2, 4);
        GameObject[] buttons = Field<GameObject[]>(field, "m_btnGetMaterial");
        Click(buttons[0]);
        Click(buttons[0]);
        Click(buttons[1]);
        Click(buttons[2]);
        // At material level 2 the third button gathers nothing and costs nothing, so four clicks
        // take energy from 4 to 1.
        Assert.Equal(1, Define._energyPoint.Int);
        Click(field.btnExit);
        // Exiting while materials are still being gathered leaves the panel open.
        Assert.True(field.gameObject.activeSelf);
        Seconds(2);
        // Ranges allow for how many gather ticks fit in two seconds.
        Assert.InRange(Define._materialCount.At(0), 4, 5);
        Assert.InRange(Define._materialCount.At(1), 1, 2);
        Assert.Equal(0, Define._materialCount.At(2));
        Click(buttons[1]);
        Seconds(2);
        Assert.Equal("1/10", Text(field, "m_strCanMaterialNum"));
        Assert.Equal(Define._materialCount.At(0).ToString(), Field<UILabel[]>(field, "m_strMaterialNum")[0].text);
        long clock = Define._materialTime;
        Assert.NotEqual(0, clock);
        // Pressing the field screen moves the energy clock back one second, which brings the next
        // point forward. 607 shows the change is saved.
        Field<GameObject[]>(field, "m_obFieldScreen")[0].SendMessage("OnPress", true);
        Assert.Equal(-1, Math.Round(Define.Instance.DeltaTime(clock, Define._materialTime).TotalSeconds));
        Click(field.btnExit);
        Assert.False(field.gameObject.activeSelf);
        Assert.True(GameLobby.Instance.panelLobby.gameObject.activeSelf);
        int[] counts = { Define._materialCount.At(0), Define._materialCount.At(1) };
        Define.Instance.read_information();
        Assert.Equal(1, Define._energyPoint.Int);
        Assert.Equal(counts, new[] { Define._materialCount.At(0), Define._materialCount.At(1) });
        Assert.Equal(clock - TimeSpan.TicksPerSecond, Define._materialTime);
        NoScriptExceptions();
    }

    [Fact]
    public void J11_BuyAFullEnergyRefillWithGems()
    {
        // With 7 gems and a cost of 5, one purchase leaves 2. The refill adds 10 to the current 1,
        // which gives 11/10.
        UIPanelField field = OpenField(2, 1, 7);
        GameObject charge = Field<GameObject>(field, "m_btnChargeEnergy");
        Assert.True(Click(charge));
        UIPanelBuyEnergy buy = Find<UIPanelBuyEnergy>();
        Assert.Equal("5", Text(buy, "m_strCost"));
        Click(Field<GameObject>(buy, "m_btnBuy"));
        Frames(4);
        Assert.False(buy.gameObject.activeSelf);
        Assert.Equal("11/10", Text(field, "m_strCanMaterialNum"));
        // The charge button refuses clicks while energy is at or above the maximum.
        Assert.False(Click(charge));
        Click(Field<GameObject[]>(field, "m_btnGetMaterial")[1]);
        Frames(4);
        Assert.True(Click(charge));
        Click(Field<GameObject>(buy, "m_btnBuy"));
        // After one gather energy is 10, so buying is allowed again. With 2 gems against a cost of
        // 5, the buy fails and closes the buy panel.
        Assert.Equal(Localization.Get("NotEnoughGem"), Text(Find<UIPanelMessagebox>(), "m_strContent"));
        Assert.False(buy.gameObject.activeSelf);
        Seconds(2);
        Click(field.btnExit, 2);
        Assert.Equal("2", Text(GameLobby.Instance.panelLobby, "m_strGem"));
        Define.Instance.read_information();
        Assert.Equal(2, Define._gemCount.Int);
        Assert.Equal(9, Define._energyPoint.Int);
        NoScriptExceptions();
    }

    [Fact]
    public void J12_EnergyRefillsPerPeriodAndSchedulesTheFullPush()
    {
        Define._materialTime = DateTime.Now.AddSeconds(-150).ToBinary();
        UIPanelField field = OpenField(1, 3);
        // 150 s at 60 s a point gives two points (3 to 5), and the 30 s left over starts the next
        // minute.
        Assert.Equal("5/10", Text(field, "m_strCanMaterialNum"));
        Assert.Matches("00:(2[0-9]|30)", Text(field, "m_strTime"));
        Engine.Pause(true);
        var push = AndroidJavaObject.Calls.Last();
        Assert.Equal("LocalNotification", push.Member);
        // Time until full: (10 − 5) × 60 − 30 = 270 s, less the seconds already elapsed in the
        // test.
        Assert.InRange((int)push.Args[1], 260, 270);
        Assert.Equal(Localization.Get("MaterialFull"), push.Args[3]);
        Define.Instance.read_information();
        Assert.Equal(5, Define._energyPoint.Int);
        Assert.InRange(Define.Instance.DeltaTime(Define._materialTime, DateTime.Now.ToBinary()).TotalSeconds, 30, 40);
        NoScriptExceptions();
    }

    [Fact]
    public void EnergyStopsAtTheMaximumAndThenNoPushIsScheduled()
    {
        Define._materialTime = DateTime.Now.AddSeconds(-3600).ToBinary();
        UIPanelField field = OpenField(1, 3);
        Assert.Equal("10/10", Text(field, "m_strCanMaterialNum"));
        // An hour of refill caps at the maximum. The clock is cleared, and pausing then only
        // cancels the pending notification.
        Assert.Equal("MAX", Text(field, "m_strTime"));
        Field<GameObject[]>(field, "m_obFieldScreen")[0].SendMessage("OnPress", true);
        AndroidJavaObject.Calls.Clear();
        Engine.Pause(true);
        Assert.Equal(new[] { "CancelNotification" }, AndroidJavaObject.Calls.Where(c => c.Class.EndsWith("GetInstance")).Select(c => c.Member));
        Define.Instance.read_information();
        Assert.Equal(10, Define._energyPoint.Int);
        Assert.Equal(0, Define._materialTime);
        NoScriptExceptions();
    }
}

using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameDefine;
using StaticData;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    readonly CultureInfo m_culture = CultureInfo.CurrentCulture;
    public override void Dispose() { CultureInfo.CurrentCulture = m_culture; }

    [Fact]
    public void Tables_LoadThroughTheGamesOwnClasses()
    {
        var missions = MissionTable.Instance.GetInfo;
        Assert.Equal(9, missions.Count);
        Assert.All(missions, m => Assert.True(m.ID == missions.IndexOf(m) && m.Count >= 1 && m.Reward > 0));
        Assert.All(RuneTable.Instance.GetInfo, r => Assert.True(r.MaxLv >= 1 && r.RuneCost.At(0) > 0));
        Assert.Equal(8, RuneTable.Instance.GetInfo.Count);
        var weapons = WeaponTable.Instance.GetInfo;
        Assert.Equal(59, weapons.Count);
        Assert.All(weapons, w => Assert.True(WeaponTable.Instance.GetWeapon(w.ID) == w && w.AttPoint.Length >= 10 && w.Material.Count > 0));
        Assert.Equal("0 0 1 1 1 1 2 2 2 2 2 2", string.Join(" ", ShopTable.Instance.GetInfo.Select(s => s.ID == ShopTable.Instance.GetInfo.IndexOf(s) ? s.CostType : -1)));
        Assert.Equal(10, ShopTable.Instance.GetInfo[2].Cost / 100);

        // Rewards sorted by stage, each a gold, gem or rune-piece kind; stage 10 pays 1000 gold, claimed once under ID - 1.
        var rewards = RewardTable.Instance.GetInfo;
        Assert.Equal(rewards.OrderBy(r => (int)r.StageNo).Select(r => r.ID), rewards.Select(r => r.ID));
        Assert.All(rewards, r => Assert.InRange(r.WrdRType, 0, 2));
        iReward reward = null;
        Assert.True(RewardTable.Instance.GetReward(10, ref reward) && reward.ID == 1 && reward.GetRewardCoin().ToString() == "1000");
        RewardTable.Instance.EnableReceived(rewards.Last().ID - 1);
        DefineTests.Relaunch();
        Assert.True(RewardTable.Instance.isReceived(rewards.Last().ID - 1) && !RewardTable.Instance.isReceived(0));

        // Relic points by id and level (clamped at the max), the next level's price; 17 relics.
        Assert.Equal(17, RelicTable.Instance.GetInfo.Count);
        Define._relicLv.SetAt(7, 2);
        Define._relicLv.SetAt(4, 12);
        Assert.Equal((2, 5000, 12), (RelicTable.Instance.GetPoint(7), RelicTable.Instance.GetPoint(4), CommonDefine.GetLastMaxEnergyPoint()));
        Assert.Equal("400", RelicTable.Instance.GetInfo[4].GetReinforceCost(1).ToString());

        // Skills: 6; a new player has skill 0 (its levels from BSSkillDetail0) and the rest locked; skill points by level.
        var skills = SkillTable.Instance.GetInfo;
        Assert.Equal(6, skills.Count);
        Assert.Equal((1, 0, 50, 10), (SkillTable.Instance.GetLv(0), SkillTable.Instance.GetLv(1), skills[0].Point.At(0), skills[0].ManaPoint.At(0)));
        SkillTable.Instance.SetLv(1, 3);
        Assert.Equal("1300", CommonDefine.GetLastAuraBladePoint(1000).ToString());

        // Stage enemy HP and coin: row 0 at stage 1, the boss at 100 on the row before, big-number rows from 2300,
        // the boss at 5000 on the last row (which doubles both) as stage 4999 is.
        StageInfoTable stage = StageInfoTable.Instance;
        Assert.Equal("20 10 10910 5781610 50070004 50090020 20016", string.Join(" ", stage.GetEnemyHP(1), stage.GetEnemyCoin(1), stage.GetEnemyHP(100),
            stage.GetEnemyHP(2400), stage.GetEnemyHP(4999), stage.GetEnemyHP(5000), stage.GetEnemyCoin(5000)));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 100, 101, 102, 103, 104 }, EnemyInfoTable.Instance.GetInfo.Keys.OrderBy(k => k));

        // Mission 3 counted three times (its Count): state GetReward in the high half, the count in the low half, saved.
        for (int i = 0; i < 4; i++) MissionManager.Instance.IncreaseEventCount(3);
        MissionManager.Instance.IncreaseEventCount(7);
        DefineTests.Relaunch();
        Assert.Equal((1 << 16 | 3, iMission.eState.GetReward, 3), (Define._mission.At(3), missions[3].GetState(), missions[3].GetCount()));
        Assert.Equal((1 << 16 | 1, true), (Define._mission.At(7), Define._missionTime.At(7) != 0));

        // A device whose locale writes decimals with a comma reads the tables' dotted decimals as they are:
        // coin x1.5 on stage row 22, boss HP x2.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        foreach (Type table in new[] { typeof(StageInfoTable), typeof(EnemyInfoTable) })
            table.GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Equal(("6762", 2.5), (StageInfoTable.Instance.GetEnemyCoin(2250).ToString(), EnemyInfoTable.Instance.GetInfo[100].HPQuality));
    }
}

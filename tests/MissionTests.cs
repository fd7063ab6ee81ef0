/*
 * Covers claiming mission rewards, daily mission resets and the word mission through the lobby UI.
 * Each test stores mission states, counts and times with Set, saves them, enters the lobby, and
 * taps the mission rows or the rune and word panels. It then checks the shown labels, the lobby's
 * notice dots and the values read back from storage. M looks a mission up in MissionTable to read
 * its state and count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDefine;
using StaticData;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{

    static iMission M(int id) { return MissionTable.Instance.GetInfo[id]; }
    /// <summary>
    /// Packs the state into the bits from 16 up and the count into the low 16 bits; Set(2,
    /// GetReward, 5) stores (int)GetReward &lt;&lt; 16 | 5. The time defaults to now.
    /// </summary>
    static void Set(int id, iMission.eState state, int count, DateTime? time = null)
    {
        Define._mission.SetAt(id, (int)state << 16 | count);
        Define._missionTime.SetAt(id, (time ?? DateTime.Now).ToBinary());
    }
    /// <summary>
    /// Returns Click's accepted flag, so false means the button was inactive or its collider off.
    /// </summary>
    static bool Tap(object owner, string button) { return Click(Field<GameObject>(owner, button)); }
    /// <summary>
    /// Reads a notice object from the lobby panel; its active state is the dot shown to the player.
    /// </summary>
    static GameObject Dot(string name) { return Field<GameObject>(GameLobby.Instance.panelLobby, name); }

    [Fact]
    public void J28_ClaimMissionRewards()
    {
        // Mission 2 is claimable at 5 and mission 7 is running at 0; the claimable mission turns
        // the lobby's notice dot on.
        Set(2, iMission.eState.GetReward, 5);
        Set(7, iMission.eState.Going, 0);
        Define.Instance.save_information();
        GameLobby lobby = EnterLobby();
        Assert.True(Dot("m_obMissionNotic").activeSelf);
        Click(Field<GameObject>(lobby.panelLobby, "m_btnMission"));
        var rows = Field<List<GameObject>>(Find<UIPanelMission>(), "m_arrContent").Select(r => r.GetComponent<UIPanelMissionContent>()).ToList();
        Assert.Equal(Localization.Get("MissionName02") + "(5/5)", Text(rows[2], "m_strName"));
        Assert.Equal(Localization.Get("RewardGet"), Text(rows[2], "m_strReward"));
        Assert.True(Tap(rows[2], "m_btnReward"));
        Assert.True(Tap(rows[7], "m_btnReward"));
        // The first claim of mission 6 opens the RecommendGame message box; only after its OK does
        // the second claim go through.
        Assert.True(Tap(rows[6], "m_btnReward"));
        Assert.Equal(Localization.Get("RecommendGame"), Text(Find<UIPanelMessagebox>(), "m_strContent"));
        Assert.True(Tap(Find<UIPanelMessagebox>(), "m_btnOK"));
        Assert.True(Tap(rows[6], "m_btnReward"));
        // A claimed mission 2 goes back to Going at 0 of 5, so it can be done again.
        Assert.Equal(Localization.Get("MissionName02") + "(0/5)", Text(rows[2], "m_strName"));
        Assert.Equal(new[] { "Going", "RewardComplete", "RewardComplete" }.Select(k => Localization.Get(k)), new[] { 2, 7, 6 }.Select(i => Text(rows[i], "m_strReward")));
        // Claimed rows refuse further taps; the || stops at the first accepted tap.
        Assert.False(Tap(rows[2], "m_btnReward") || Tap(rows[7], "m_btnReward") || Tap(rows[6], "m_btnReward"));
        Assert.Equal("30", Text(lobby.panelLobby, "m_strGem"));
        Assert.False(Dot("m_obMissionNotic").activeSelf);
        Define.Instance.read_information();
        // Storage matches the screen: 30 gems, mission 2 back to Going, and missions 7 and 6
        // Complete.
        Assert.Equal((30, iMission.eState.Going, iMission.eState.Complete, iMission.eState.Complete), (Define._gemCount.Int, M(2).GetState(), M(7).GetState(), M(6).GetState()));
        NoScriptExceptions();
    }

    [Fact]
    public void J29_MissionsCountAndDailyMissionsResetNextDay()
    {
        // Missions 7, 8 and 1 were completed yesterday and 4 today; entering the lobby shows that
        // the day change resets only some of them.
        DateTime yesterday = DateTime.Now.AddDays(-1);
        Set(4, iMission.eState.Complete, 1);
        Set(5, iMission.eState.Going, 2);
        Set(7, iMission.eState.Complete, 1, yesterday);
        Set(8, iMission.eState.Complete, 3, yesterday);
        Set(1, iMission.eState.Complete, 1, yesterday);
        Define._wordMission.SetAt(new[] { 3, 1, 1, 1, 1, 1 });
        Define._runePieceCount.Int = 5;
        Define.Instance.save_information();
        GameLobby lobby = EnterLobby();
        // On the new day, 7 becomes claimable at count 1, 8 restarts at Going 0, and word slots 1
        // to 5 clear to 0.
        Assert.Equal((iMission.eState.GetReward, 1), (M(7).GetState(), M(7).GetCount()));
        Assert.Equal((iMission.eState.Going, 0), (M(8).GetState(), M(8).GetCount()));
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Enumerable.Range(1, 5).Select(Define._wordMission.At));
        // Mission 4, completed today, and mission 1, though completed yesterday, both stay
        // Complete.
        Assert.Equal((iMission.eState.Complete, iMission.eState.Complete), (M(4).GetState(), M(1).GetState()));
        Click(Field<GameObject[]>(lobby.panelLobby, "m_btnTab")[(int)UIPanelLobby.eTab.Rune]);
        // Reinforcing the first rune raises mission 5 from 2 to 3, which makes it claimable.
        Click(Field<GameObject>(Field<List<GameObject>>(Find<UIPanelRune>(), "m_arrContent")[0].GetComponent<UIPanelRuneContent>(), "m_btnReinforce"));
        Assert.Equal((iMission.eState.GetReward, 3), (M(5).GetState(), M(5).GetCount()));
        Define.Instance.read_information();
        Assert.Equal((iMission.eState.GetReward, iMission.eState.Going, 0), (M(5).GetState(), M(8).GetState(), Define._wordMission.At(1)));
        // Mission 7's stored time has moved to today.
        Assert.Equal(DateTime.Now.Date, DateTime.FromBinary(Define._missionTime.At(7)).Date);
        NoScriptExceptions();
    }

    [Fact]
    public void J30_WordMissionPaysItsRewardAndPicksANewWord()
    {
        // The word mission starts with all five letter slots set and 7 coins in hand, so the
        // reward is ready to claim.
        Define._wordMission.SetAt(new[] { 3, 1, 1, 1, 1, 1 });
        Define._coin = 7;
        Define.Instance.save_information();
        GameLobby lobby = EnterLobby();
        Assert.True(Dot("m_obNoticWordQuest").activeSelf);
        Click(Field<GameObject>(lobby.panelLobby, "m_btnWordMission"));
        UIPanelWordMission panel = Find<UIPanelWordMission>();
        // Active letter labels spell the word, and hidden ones would show as _.
        Assert.Equal("BLADE", string.Concat(Field<UILabel[]>(panel, "m_strTodayWordEnable").Take(5).Select(l => l.gameObject.activeSelf ? l.text : "_")));
        Assert.Equal((Localization.Get("RewardGet"), Localization.Get("WordQuestRun", 5, 5)), (Text(panel, "m_strRewardState"), Text(panel, "m_strGoingPoint")));
        // The gold reward is 100 times GetEnemyCoin(1, 1, 0, 0, 0, 0), which must be 1000 and is
        // shown as 1.0A.
        BigInteger gold = CommonDefine.GetEnemyCoin(1, 1, 0, 0, 0, 0) * 100;
        Assert.Equal("1000:1.0A", gold + ":" + Text(panel, "m_strRewardPoint"));
        Assert.True(Tap(panel, "m_btnReward"));
        // Claiming adds the gold to the 7 coins, counts mission 8 once, resets progress to 0 of 5
        // and shows 20 as the next reward.
        Assert.Equal((gold + 7).ToString(), Define._coin.ToString());
        Assert.Equal(1, M(8).GetCount());
        Assert.Equal((Localization.Get("Going"), Localization.Get("WordQuestRun", 0, 5), "20"), (Text(panel, "m_strRewardState"), Text(panel, "m_strGoingPoint"), Text(panel, "m_strRewardPoint")));
        Assert.False(Tap(panel, "m_btnReward"));
        // The lobby's word-quest dot turns off only after two more frames.
        Frames(2);
        Assert.False(Dot("m_obNoticWordQuest").activeSelf);
        Define.Instance.read_information();
        Assert.Equal(((gold + 7).ToString(), 1, 0), (Define._coin.ToString(), M(8).GetCount(), Define._wordMission.At(1)));
        NoScriptExceptions();
    }
}

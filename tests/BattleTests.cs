/*
 * Exercises the battle mode. Player writes a save of weapons, best stage, mana and seen tutorials;
 * each test then reaches the stage select through the lobby's battle button or by loading GamePlay
 * directly, starts a stage and drives it with taps, clicks and simulated time. Small helpers reach
 * the select panel's stage entries, the HUD and the GamePlay clients of one type, and Screen turns
 * HUD-local positions into screen pixels for Input. Results are checked on the live objects and on
 * the save reread with read_information, and every test finishes with NoScriptExceptions.
 */
using System.Collections.Generic;
using System.Linq;
using GameDefine;
using StaticData;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    // A returning player past the tutorial: weapons (idnr, level 1; 0 = empty slot), best stage, mana.
    static void Player(int best, int mana, params int[] idnrs)
    {
        // Slot i gets the idnr at level 1, and an idnr of 0 is an empty slot at level 0; the
        // weapon count includes empty slots, so (3, 0, 1) in J67 gives three slots and two swords.
        for (int i = 0; i < idnrs.Length; i++) { iWeapon.SetIdnr(i, idnrs[i]); iWeapon.SetLv(i, idnrs[i] > 0 ? 1 : 0); }
        Define._weaponCount.Int = idnrs.Length;
        Define._stageNo.Int = best;
        Define._manaPoint.Int = mana;
        // 100 goes into the top byte and the lower bits are set; J71 clears some of them so that
        // one tutorial (step 20) has not been seen, so the remaining tests run without those
        // tutorials.
        Define._tutorialNo = 100 << 24 | 0xFFFF00;
        Define.Instance.save_information();
    }

    /// <summary>
    /// Calls EnterLobby every time, so a second use loads GameLobby again; J66 therefore skips the
    /// first entry of LoadedScenes.
    /// </summary>
    static GameObject Battle() { return EnterLobby().panelLobby.GetTabPanel((int)UIPanelLobby.eTab.Main).GetComponent<UIPanelMain>().btnBattle; }
    /// <summary>
    /// Loads GamePlay directly without the lobby, which is why J72's scene list starts at GamePlay.
    /// </summary>
    static UIPanelSelectStage Select() { LoadScene("GamePlay"); return Find<UIPanelSelectStage>(); }
    static List<UIPanelSelectStageContent> Stages(UIPanelSelectStage s) { return Field<List<UIPanelSelectStageContent>>(s, "m_arrContent"); }
    static GamePlay Start(UIPanelSelectStage s) { Click(s.btnBattle, 3); return GamePlay.Instance; }
    static UIPanelPlay Hud() { return GamePlay.Instance.panelPlay; }
    static IEnumerable<T> Clients<T>() where T : GClient { return GamePlay.Instance.arrClient.OfType<T>(); }
    /// <summary>
    /// Adds half of the 720 by 1280 screen, since HUD-local (0, 0) is the screen centre: a sword at
    /// local (120, 60) is tapped at (480, 700).
    /// </summary>
    static Vector3 Screen(Vector3 local) { return local + new Vector3(360, 640); }

    // The finger down at a screen point for a few frames, then up.
    static void Tap(Vector3 screen) { Input.SetMouse(true, screen); Frames(3); Input.SetMouse(false, screen); Frames(1); }

    [Fact]
    public void J66_BattleButtonLoadsGamePlayAndTheStageSelectShows()
    {
        Click(Battle());                                 // no weapon yet: nothing happens
        Seconds(2);
        Assert.Equal(new[] { "GameLobby" }, Engine.LoadedScenes);

        Player(30, 50, 1, 2);
        Assert.True(Click(Battle()));
        Seconds(2);
        // Skip(1) drops the first GameLobby load; Battle() entered the lobby again, then the
        // button went through GameToChange to GamePlay.
        Assert.Equal(new[] { "GameLobby", "GameToChange", "GamePlay" }, Engine.LoadedScenes.Skip(1));
        UIPanelSelectStage select = Find<UIPanelSelectStage>();
        Assert.Equal("Grassland", Text(select, "m_strFieldName"));
        var shown = Stages(select).Where(c => c.gameObject.activeSelf);
        // Eight entries ten stages apart; with best 30 the focus is on the fourth entry, stage 31,
        // and the four entries up to it are playable.
        Assert.Equal(new[] { "1", "11", "21", "31", "41", "51", "61", "71" }, shown.Select(c => Text(c, "m_strNo")));
        Assert.Equal(new[] { 3 }, shown.Select((c, i) => c.focus.activeSelf ? i : -1).Where(i => i >= 0));
        Assert.Equal(4, shown.Count(c => c.isActivity()));
        Assert.False(GamePlay.Instance.isStarted);
        NoScriptExceptions();
    }

    [Fact]
    public void J67_AStageStartsWithItsSwordsAndEnemies()
    {
        // Slots 0 and 2 hold weapons 3 and 1 and slot 1 is empty, so two swords appear keeping
        // their slot numbers as IdxNo, and each Idnr reads one lower than the saved idnr.
        Player(30, 50, 3, 0, 1);
        UIPanelSelectStage select = Select();
        var stages = Stages(select);
        Click(stages[4].gameObject);                     // stage 41 is locked
        Assert.False(stages[4].focus.activeSelf);
        // Choosing stage 21 moves the focus off 31; the game counts stages from 0, so stageNo 20
        // shows as STAGE 21.
        Click(stages[2].gameObject);
        Assert.True(stages[2].focus.activeSelf && !stages[3].focus.activeSelf);
        GamePlay game = Start(select);

        Assert.False(select.gameObject.activeSelf);
        Assert.True(game.isStarted);
        Assert.Equal(20, game.stageNo);
        Assert.Equal("STAGE 21", Text(Hud(), "m_strStageNo"));
        GSword[] swords = Clients<GSword>().ToArray();
        Assert.Equal(new[] { 0, 2 }, swords.Select(s => s.IdxNo));
        Assert.Equal(new[] { 2, 0 }, swords.Select(s => s.Idnr));
        Assert.Equal(new[] { 371L, 220L }, swords.Select(s => s.defPoint));
        Assert.Equal(new[] { "24", "11" }, swords.Select(s => s.attPoint.ToString()));
        Assert.All(swords, s => Assert.Equal(GSword.eState.Idle, s.GetState));
        GEnemy[] enemies = Clients<GEnemy>().ToArray();
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.True(e.healthPoint.ToString() == "640" && e.defPoint == 22 && e.GetLv() == 21));
        // A second later both enemies have moved into the band y 150 to 400.
        Seconds(1);
        Assert.All(enemies, e => Assert.InRange(e.transform.localPosition.y, 150f, 400f));
        NoScriptExceptions();
    }

    [Fact]
    public void J68_AMilestoneRewardIsPaidOnce()
    {
        // Coins start at 5, so after the stage 11 reward, shown as 1.0A, the save holds 1005, i.e.
        // 1000 more.
        Player(30, 50, 1);
        Define._coin = 5;
        Define.Instance.save_information("Bb");
        var stages = Stages(Select());
        GameObject coinReward = Field<GameObject>(stages[1], "m_btnGet"), gemReward = Field<GameObject>(stages[2], "m_btnGet");
        // Entries 11, 21 and 31 offer 1.0A, 12 and 6; the 21 entry uses the gem sprite, so its 12
        // are gems.
        Assert.Equal(new[] { "1.0A", "12", "6" }, stages.Skip(1).Take(3).Select(c => Text(c, "m_strCoin")));
        Assert.Equal("lobby_small_gem", Field<UISprite>(stages[2], "m_sprCoin").spriteName);
        Assert.False(Click(Field<GameObject>(stages[4], "m_btnGet")));     // stage 41 not reached yet

        // Each reward pays once: the coin and gem claims succeed, and a second coin claim returns
        // false and leaves the completed label shown.
        Assert.True(Click(coinReward));
        Assert.True(Click(gemReward));
        Assert.False(Click(coinReward));
        Assert.True(Field<UILabel>(stages[1], "m_strRewardComplete").gameObject.activeSelf);
        Assert.Equal("1.0A", Text(Hud(), "m_strCoin"));
        Assert.Equal("12", Text(Hud(), "m_strGem"));
        Define.Instance.read_information();
        Assert.Equal("1005", Define._coin.ToString());
        Assert.Equal(12, Define._gemCount.Int);
        // RewardTable counts from 0: the claimed stage 11 and 21 rewards are 0 and 1, and 2, stage
        // 31's, was not claimed.
        Assert.True(RewardTable.Instance.isReceived(0) && RewardTable.Instance.isReceived(1) && !RewardTable.Instance.isReceived(2));
        NoScriptExceptions();
    }

    [Fact]
    public void J69_ATappedSwordHitsKillsPayCoinsAndTheWaveAdvances()
    {
        // Best 0 starts stage 1 (stageNo 0) with two weapon-1 swords; the tap lands 3 pixels off
        // the second sword's position, and only that one switches to Attack.
        Player(0, 50, 1, 1);
        GamePlay game = Start(Select());
        GSword[] swords = Clients<GSword>().ToArray();
        Seconds(1);
        Tap(Screen(swords[1].transform.localPosition) + new Vector3(3, 3));
        Assert.Equal(new[] { GSword.eState.Idle, GSword.eState.Attack }, swords.Select(s => s.GetState));

        // Up to 60 half-second steps, 30 s, for the wave to clear; the loop stops as soon as
        // stageNo reaches 1.
        for (int i = 0; i < 60 && game.stageNo == 0; i++) Seconds(0.5f);
        Assert.Equal(1, game.stageNo);
        Assert.Equal(2, game.GetKillMobCount);
        Assert.Equal("20", game.GetCoin.ToString());
        // A weapon-1 sword starts with 220 defence, as J67 shows, so two of them below 440 in
        // total proves the enemies hit back.
        Assert.True(swords.Sum(s => s.defPoint) < 440);
        Assert.All(swords, s => Assert.Equal(GSword.eState.Idle, s.GetState));
        // Once the wave is cleared the attacking sword is back at its idle spot and the next wave
        // brings three living enemies.
        Assert.Equal(new Vector3(120, 60), swords[1].transform.localPosition);
        Assert.Equal(3, Clients<GEnemy>().Count(e => e.isAlive(GClient.eType.Enemy)));
        // Six more frames let the HUD show the new stage; the save already holds 20 as both
        // current and total coins.
        Frames(6);
        Assert.Equal("STAGE 2", Text(Hud(), "m_strStageNo"));
        Assert.Equal("20", Text(Hud(), "m_strCoin"));
        Define.Instance.read_information();
        Assert.Equal("20", Define._coin.ToString());
        Assert.Equal("20", Define._coinTotal.ToString());
        NoScriptExceptions();
    }

    [Fact]
    public void J70_ASkillSpendsManaAndDamagesTheEnemiesInItsArea()
    {
        // Thirty mana: the meteor leaves 5, so it costs 25, and the HP recovery button then needs
        // 10.
        Player(0, 30, 1);
        // 1L makes this a long shift; an int 1 << 40 would shift by 40 mod 32 = 8 and give 256.
        Define._skillLv = 1 | 1L << 40;                 // HP recovery and meteor learned
        Define.Instance.save_information("Bq");
        Random.InitState(7);                            // the two enemies stand farther apart than the area's 150
        GamePlay game = Start(Select());
        Seconds(1);
        GameObject meteor = Hud().GetAbilityButton(5).gameObject;
        GEnemy target = Clients<GEnemy>().First(), other = Clients<GEnemy>().Last();
        Vector3 at = Screen(target.GetCenter());
        Assert.True(Vector3.Distance(target.GetCenter(), other.GetCenter()) > 150f);

        // Clicking only arms the skill and shows the drag hint; pressing the button with the
        // finger held over the target, holding 0.3 s to show the area, then releasing casts it
        // there.
        Click(meteor);
        Assert.True(Field<GameObject>(Hud(), "m_obDragMessage").activeSelf);
        Input.SetMouse(true, at);
        meteor.SendMessage("OnPress", true);
        Seconds(0.3f);
        Assert.True(game.m_obAbilityArea.activeSelf);
        meteor.SendMessage("OnPress", false);
        Input.SetMouse(false, at);
        Assert.False(game.m_obAbilityArea.activeSelf);
        Assert.Equal(5, Define._manaPoint.Int);
        // The cast pauses the game; a second later the pause is over, the enemy in the area is
        // dead and the one more than 150 away lives.
        Assert.True(Define._isPause);
        Seconds(1);
        Assert.False(Define._isPause);
        Assert.False(target.isAlive(GClient.eType.Enemy));
        Assert.True(other.isAlive(GClient.eType.Enemy));
        Assert.Equal(1, game.GetKillMobCount);
        Define.Instance.read_information();
        Assert.Equal(5, Define._manaPoint.Int);
        // The cooldown of skill 5 is saved together with the reduced mana.
        Assert.NotEqual(0, Define._skillCooltime.At(5));

        Assert.False(Click(Hud().GetAbilityButton(0).gameObject));   // 10 mana needed, 5 left
        Assert.Equal(5, Define._manaPoint.Int);
        NoScriptExceptions();
    }

    [Fact]
    public void J71_AFlyingLetterIsCollected()
    {
        Player(0, 50, 20);
        // B found in slot 1 starts the word progress at 1/5.
        Define._wordMission.SetAt(1, 1);               // "BEAST": B already found
        Define._tutorialNo = 100 << 24 | 0xF0FF00;      // the flying letter's tutorial (step 20) not seen yet
        Define.Instance.save_information();
        Random.InitState(7);
        GamePlay game = Start(Select());
        UIPanelPlay hud = Hud();
        Animation fly = Field<Animation>(hud, "m_animFlyWord");
        Assert.Equal("1/5", Text(hud, "m_strWordQuestProgress"));
        // One-second steps until the flying letter shows, at most 1800 of them; two more let it
        // reach x 560 to 570 and the tutorial appear and pause the game.
        for (int i = 0; i < 1800 && !fly.gameObject.activeSelf; i++) Seconds(1);
        Seconds(2);
        Assert.InRange(fly.transform.localPosition.x, 560f, 570f);
        Assert.Equal("Tap the flying letter to collect it.", Text(UIPanelTutorial.Instance, "m_strContent"));
        Assert.True(Define._isPause);
        Click(Field<GameObject>(UIPanelTutorial.Instance, "m_btnOK"));
        Assert.False(Define._isPause);
        char letter = fly.GetComponentInChildren<UILabel>().text[0];
        Assert.NotEqual('B', letter);                   // seed 7: a letter not found yet

        Assert.True(Click(fly.gameObject));
        Seconds(1);
        Assert.False(fly.gameObject.activeSelf);
        Define.Instance.read_information();
        // Slots are 1-based: IndexOf gives 0 for B, so an A (index 2) is slot 3 and lights label 2
        // of the found-letter row.
        int slot = "BEAST".IndexOf(letter) + 1;
        Assert.Equal(1, Define._wordMission.At(slot));
        Assert.Equal("2/5", Text(hud, "m_strWordQuestProgress"));
        Assert.True(Field<UILabel[]>(hud, "m_strWordEnable")[slot - 1].gameObject.activeSelf);
        NoScriptExceptions();
    }

    [Fact]
    public void J72_LeavingAsksAndReturnsToTheLobby()
    {
        Player(0, 50, 1);
        Start(Select());
        GameObject exit = Field<GameObject>(Hud(), "m_btnExit");
        Click(exit);
        UIPanelMessagebox box = Find<UIPanelMessagebox>();
        Assert.Equal("Leave the battle?", Text(box, "m_strContent"));
        // Cancel only closes the box; a second later the scene is still GamePlay.
        Click(Field<GameObject>(box, "m_btbCancel"));
        Assert.False(box.gameObject.activeSelf);
        Seconds(1);
        Assert.Equal("GamePlay", Engine.LoadedScenes.Last());

        Click(exit);
        Click(Field<GameObject>(box, "m_btnOK"));
        Seconds(3);
        // The list starts at GamePlay because Select loaded it directly; OK then goes through
        // GameToChange to the lobby, leaving GamePlay.Instance null and the pause cleared.
        Assert.Equal(new[] { "GamePlay", "GameToChange", "GameLobby" }, Engine.LoadedScenes);
        Assert.Null(GamePlay.Instance);
        Assert.False(Define._isPause);
        NoScriptExceptions();
    }

    [Fact]
    public void J73_TheResultSavesBestStageAndCoins()
    {
        // The server and the sign-in let the result submit the stage score and send the cloud save
        // the checks below look for.
        GameServer server = StartServer();
        Define.Instance.LoginGameCenter(false);
        // Best 95 starts at stageNo 90, STAGE 91, so reaching 100 enters a new hundred-stage
        // block.
        Player(95, 50, 18, 18);
        Define._coin = 7;
        Define.Instance.save_information("Bb");
        GamePlay game = Start(Select());
        Assert.Equal(90, game.stageNo);
        // Taps at (360, 1000) every half second, up to 2000 times, until the run ends by itself
        // and the result panel shows.
        for (int i = 0; i < 2000 && game.isStarted; i++) { Tap(new Vector3(360, 1000)); Seconds(0.5f); }
        UIPanelResult result = Find<UIPanelResult>();
        Assert.True(game.isPanelEnable("PanelResult"));
        Assert.Equal(game.stageNo.ToString(), Text(result, "m_strLastStage"));
        Assert.Equal(game.GetKillMobCount.ToString(), Text(result, "m_strKillMobCount"));
        Assert.Equal(Define.Instance.NumberToSpecialUnit(game.GetCoin), Text(result, "m_strCoin"));
        Assert.Equal("0", Text(result, "m_strRunePieceCount"));
        Assert.Contains(new KeyValuePair<string, long>("LEADERBOARD_ID_STAGE", game.stageNo), Prime31.PlayGameServices.SubmittedScores);
        Assert.True(game.stageNo >= 100);                // a new hundred-stage block: review prompt and cloud save
        Assert.Equal(1, PlayerPrefs.GetInt("ReviewLobby"));
        Assert.Contains("savegamedata", server.Requests);
        Define.Instance.read_information();
        Assert.Equal(game.stageNo, Define._stageNo.Int);
        // The run's coins are added to the 7 saved before it.
        Assert.Equal((game.GetCoin + 7).ToString(), Define._coin.ToString());

        Click(Field<GameObject>(result, "m_btnExit"));
        Seconds(3);
        Assert.Equal("GameLobby", Engine.LoadedScenes.Last());
        NoScriptExceptions();
    }
}

/*
 * Drives Adventure mode end to end through the lobby UI. Each test writes a save with Save and
 * enters the lobby, then checks labels, scene loads, leaderboard submissions and the save reread
 * with read_information. SignInAndTapAdventure and Run chain the taps that reach the entry panel
 * and then a running scene. Hit stands in for the physics collision that collects a pickup or ends
 * a run. Refill timing is set up by writing a restore time already in the past against
 * DateTime.Now, and every test finishes with NoScriptExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDefine;
using UnityEngine;
using Xunit;

public class AdventureTests : GameTest
{
    /// <summary>
    /// Puts stage, lives, best score and restore time into Define and persists them under four
    /// keys, so the next lobby entry or read_information sees exactly these values; restore is a
    /// DateTime.ToBinary value, and 0 is passed where no countdown should run, the value the refill
    /// test expects once lives are full.
    /// </summary>
    static void Save(int stage, int lives, int best, long restore)
    {
        Define._stageNo.Int = stage; Define._adventureLifeCount.Int = lives; Define._adventureBestScore.Int = best; Define._adventureRestoreTime = restore;
        foreach (string key in new[] { "Bi", "Ck", "Cl", "Cm" }) Define.Instance.save_information(key);
    }

    // The main tab's Adventure button: the sign-in prompt, its OK, then the button again.
    static UIPanelMain SignInAndTapAdventure()
    {
        // The first Adventure tap only raises the sign-in message box; the test checks its text,
        // confirms with OK, and taps Adventure again, which is when the entry panel opens, or only
        // the lock shows below stage 100 as the last test checks.
        EnterLobby();
        UIPanelMain main = Find<UIPanelMain>();
        GameObject button = Field<GameObject>(main, "m_btnAdventureStart");
        Click(button);
        UIPanelMessagebox box = Find<UIPanelMessagebox>();
        Assert.Equal(Localization.Get("LoginGooglePlay"), Text(box, "m_strContent"));
        Click(Field<GameObject>(box, "m_btnOK"), 2);
        Click(button, 0);
        return main;
    }

    [Fact]
    public void J34_AdventureEntryShowsBestRankLivesAndTheRefillCountdown()
    {
        // Two lives and a restore time 60 s ago: a refill takes five minutes, so about four
        // minutes remain, which the countdown shows as 04:00 or 03:5x depending on when it is
        // read, hence the pattern checked below.
        Save(100, 2, 35, DateTime.Now.AddSeconds(-60).ToBinary());
        Prime31.PlayGameServices.SubmittedScores.Add(new KeyValuePair<string, long>("YOUR_LEADERBOARD_ID", 120)); // the board holds a best made on another device
        SignInAndTapAdventure();
        UIPanelAdventureStart panel = FindAny<UIPanelAdventureStart>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(new[] { true, true, true, false, false, false, false, false, false }, Field<GameObject[]>(panel, "m_obRewardCheck").Select(g => g.activeSelf));
        Assert.Equal("????", Text(panel, "m_strRanking"));
        Assert.True(GameLobby.Instance.isPanelEnable("PanelLoading"));
        // The rank arrives only after frames pass; until then the label shows ???? and the loading
        // panel is up, and afterwards the board's 120 beats the saved 35, so best shows 120m at
        // rank 1.
        Frames(2);
        Assert.Equal("1", Text(panel, "m_strRanking"));
        Assert.Equal("120m", Text(panel, "m_strBestScore"));
        Assert.False(GameLobby.Instance.isPanelEnable("PanelLoading"));
        Assert.Equal("x2", Text(panel, "m_strRemainLife"));
        Assert.Matches("^0[34]:[0-5][0-9]$", Text(panel, "m_strRestoreTime"));
        Assert.True(Field<GameObject>(panel, "m_btnStart").GetComponent<Collider>().enabled);
        NoScriptExceptions();
    }

    [Fact]
    public void AdventureLivesRefillOneEveryFiveMinutesUpToFive()
    {
        // 650 s past with two lives: two whole five-minute refills (600 s) raise lives to four,
        // and the restore time moves forward by those 600 s, so only about 50 s of the next refill
        // has passed, checked as 49 to 55 s to allow for slow runs.
        Save(100, 2, 35, DateTime.Now.AddSeconds(-650).ToBinary());
        EnterLobby();
        Assert.Equal("x4", Text(Find<UIPanelMain>(), "m_strRemainLifeCount"));
        // Rereading the save shows the lobby stored the refilled count rather than only displaying
        // it.
        Define.Instance.read_information();
        Assert.Equal(4, Define._adventureLifeCount.Int);
        Assert.InRange(Define.Instance.DeltaTime(Define._adventureRestoreTime, DateTime.Now.ToBinary()).TotalSeconds, 49, 55);

        // With four lives the first refill reaches the cap of five, so no countdown is left: after
        // a second the saved restore time is 0 and the lobby shows 00:00.
        Save(100, 4, 35, DateTime.Now.AddSeconds(-650).ToBinary());
        Seconds(1);
        Define.Instance.read_information();
        Assert.Equal((5, 0L), (Define._adventureLifeCount.Int, Define._adventureRestoreTime));
        Assert.Equal("00:00", Text(Find<UIPanelMain>(), "m_strRestoreTime"));
        NoScriptExceptions();
    }

    // From the lobby: sign in, the entry screen's Start, the scene's start button.
    static UIPanelAdventure Run()
    {
        SignInAndTapAdventure();
        Click(Field<GameObject>(FindAny<UIPanelAdventureStart>(), "m_btnStart"));
        Seconds(1);
        UIPanelAdventure panel = Find<UIPanelAdventure>();
        Click(Field<GameObject>(panel, "m_btnGameStart"));
        return panel;
    }

    // The engine's collision of the weapon with an obstacle on screen (or the pickup just collected).
    static void Hit(string name = "Obstacle")
    {
        // OrderBy on !activeInHierarchy puts active objects first, because false sorts before
        // true, so an object on screen wins over inactive ones sharing the name prefix; First
        // throws if no name matches.
        GameObject other = Engine.AllObjects().Where(g => g.name.StartsWith(name)).OrderBy(g => !g.activeInHierarchy).First();
        GAdventurePlayer.Instance.SendMessage("OnCollisionEnter", new Collision(other));
    }

    [Fact]
    public void J35_StartingARunSpendsALifeAndLoadsTheAdventure()
    {
        // One life at stage 120 with no countdown: the new-mode badge shows, and starting spends
        // the life, so the save holds 0 lives, a nonzero restore time and the AdventureNew
        // preference set to 1.
        Save(120, 1, 0, 0);
        Assert.True(Field<GameObject>(SignInAndTapAdventure(), "m_obAdventureNew").activeSelf);
        Click(Field<GameObject>(FindAny<UIPanelAdventureStart>(), "m_btnStart"));
        Seconds(1);
        Assert.Equal("GameAdventure", Engine.LoadedScenes.Last());
        Assert.True(Field<GameObject>(Find<UIPanelAdventure>(), "m_btnGameStart").activeSelf);
        Define.Instance.read_information();
        Assert.Equal(0, Define._adventureLifeCount.Int);
        Assert.NotEqual(0L, Define._adventureRestoreTime);
        Assert.Equal(1, PlayerPrefs.GetInt("AdventureNew"));
        NoScriptExceptions();
    }

    [Fact]
    public void J36_ARunLiftsOnTapsCountsMetresPicksUpAGemAndARuneAndEndsOnAHit()
    {
        Save(100, 1, 0, 0);
        Define._gemCount.Int = 5; Define._runePieceCount.Int = 3;
        Define.Instance.save_information("Bd"); Define.Instance.save_information("Cf");
        UIPanelAdventure panel = Run();
        // Finger down for one frame, then up: the tap gives the player upward velocity and a
        // 25-degree tilt.
        Input.SetMouse(true, Vector3.zero); Frames(); Input.SetMouse(false, Vector3.zero);
        Assert.True(GAdventurePlayer.Instance.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.Equal(25f, GAdventurePlayer.Instance.transform.eulerAngles.z);
        // Seventeen seconds of running reach 10 m and pick up one gem and one rune piece, saved at
        // once, as the reread 6 and 4 show.
        Seconds(17);
        Assert.Equal("10m", Text(panel, "m_strMeter"));
        Assert.Equal("6", Text(panel, "m_strGem"));
        Define.Instance.read_information();
        Assert.Equal((6, 4), (Define._gemCount.Int, Define._runePieceCount.Int));

        // A collision with a gem leaves the run going; only the obstacle hit stops it, and a
        // second later the player has dropped to y -300 and the game-over panel shows the 10 m.
        Hit("ObjectGem");
        Assert.True(GameAdventure.Instance.isGameRunning);
        Hit();
        Assert.False(GameAdventure.Instance.isGameRunning);
        Seconds(1);
        Assert.Equal(-300f, GAdventurePlayer.Instance.transform.localPosition.y);
        Assert.Equal("10m", Text(Find<UIPanelAdventureGameOver>(), "m_strCurrentScore"));
        NoScriptExceptions();
    }

    [Fact]
    public void J37_GameOverPaysMilestonesSavesAndSubmitsTheBestThenRetriesOrGoesBack()
    {
        // Two lives and a best of 5: the run spends one life, its 10 m beats 5 so the best marker
        // shows and 10 is submitted, and the saved gems are the reward of 10 plus the one gem a
        // 17-second run collects, as J36 shows.
        Save(100, 2, 5, 0);
        Run();
        Seconds(17);
        Hit();
        Seconds(1.5f);
        UIPanelAdventureGameOver over = Find<UIPanelAdventureGameOver>();
        UILabel reward = Field<UILabel>(over, "m_strRewardGemCount");
        Assert.Equal(("10m", "10", "10m", "1", "x1"), (Text(over, "m_strCurrentScore"), reward.text, Text(over, "m_strBestScore"), Text(over, "m_strRanking"), Text(over, "m_strRemainLife")));
        Assert.True(reward.transform.parent.gameObject.activeSelf && Field<GameObject>(over, "m_obBestScore").activeSelf);
        Assert.Contains(new KeyValuePair<string, long>("YOUR_LEADERBOARD_ID", 10), Prime31.PlayGameServices.SubmittedScores);
        Define.Instance.read_information();
        Assert.Equal((10, 11), (Define._adventureBestScore.Int, Define._gemCount.Int));

        // Retry spends the last life and starts again in place; that run ends at 0 m with no reward and no retry left.
        Click(Field<GameObject>(over, "m_btnStart"));
        Assert.False(over.gameObject.activeSelf);
        UIPanelAdventure panel = Find<UIPanelAdventure>();
        // The retry resets the distance to 0 in the same scene, and the start button must be
        // tapped again before the run moves.
        Assert.Equal(0, GAdventurePlayer.Instance.runMeter);
        Click(Field<GameObject>(panel, "m_btnGameStart"));
        // An immediate hit ends this run at 0 m: no reward row and no best marker, the retry
        // refuses the click with no life left, and the saved best stays 10.
        Hit();
        Seconds(1.5f);
        Assert.Equal("0m", Text(over, "m_strCurrentScore"));
        Assert.False(reward.transform.parent.gameObject.activeSelf || Field<GameObject>(over, "m_obBestScore").activeSelf);
        Assert.False(Click(Field<GameObject>(over, "m_btnStart")));
        Define.Instance.read_information();
        Assert.Equal((0, 10), (Define._adventureLifeCount.Int, Define._adventureBestScore.Int));

        // Close returns to the lobby, where the new-mode badge no longer shows after a run has
        // been played.
        Click(Field<GameObject>(over, "m_btnClose"));
        Seconds(1);
        Assert.Equal("GameLobby", Engine.LoadedScenes.Last());
        Assert.False(Field<GameObject>(Find<UIPanelMain>(), "m_obAdventureNew").activeSelf);
        NoScriptExceptions();
    }

    [Fact]
    public void AdventureStaysLockedBelowStage100AndRefusesARunWithNoLife()
    {
        // Stage 99 is below the unlock: the tap shows the lock marker and no entry panel exists.
        Save(99, 0, 0, 0);
        UIPanelMain main = SignInAndTapAdventure();
        Assert.True(Field<GameObject>(main, "m_obLock").activeSelf);
        Assert.Null(FindAny<UIPanelAdventureStart>());

        // Only the stage is rewritten, keeping zero lives; sign-in already happened earlier in
        // this test, so the new lobby's Adventure tap opens the entry panel directly.
        Define._stageNo.Int = 100;
        Define.Instance.save_information("Bi");
        EnterLobby();
        Click(Field<GameObject>(Find<UIPanelMain>(), "m_btnAdventureStart"));
        UIPanelAdventureStart panel = Find<UIPanelAdventureStart>();
        Assert.Equal("x0", Text(panel, "m_strRemainLife"));
        // With x0 lives Start refuses the click, and a second later the scene is still the lobby.
        Assert.False(Click(Field<GameObject>(panel, "m_btnStart")));
        Seconds(1);
        Assert.Equal("GameLobby", Engine.LoadedScenes.Last());
        NoScriptExceptions();
    }
}

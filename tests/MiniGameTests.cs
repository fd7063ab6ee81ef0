/*
 * Drives the two lobby mini-games end to end with simulated taps and frame stepping. Each test
 * saves cool-down start times and daily play counts through Define, opens the chooser from the
 * lobby, then starts, plays and closes a game. It then checks labels, paid rewards, submitted
 * leaderboard scores and the values read back from storage. Card matching (type 0) is solved by
 * grouping the 30 cards by their shown sprite. The monster game (type 1) is played by touching
 * monsters at their screen point through the lobby's 2D camera.
 */
using System;
using System.Linq;
using GameDefine;
using UnityEngine;
using Xunit;

public class MiniGameTests : GameTest
{
    /// <summary>
    /// Turns a moment s seconds before now into DateTime's binary form, the form stored in
    /// _minigameTime; Ago(60) is one minute back.
    /// </summary>
    static long Ago(int s) { return DateTime.Now.AddSeconds(-s).ToBinary(); }

    /// <summary>
    /// Index 0 is the card game and index 1 the monster game, matching the chooser's button order
    /// and the StartGame types used below.
    /// </summary>
    static void Save(long time0, long time1, int count0, int count1)
    {
        Define._minigameTime.SetAt(0, time0); Define._minigameTime.SetAt(1, time1);
        Define._minigameCount.SetAt(0, count0); Define._minigameCount.SetAt(1, count1);
        // Both keys are written to storage, so the read_information calls made later in each test
        // return these values.
        Define.Instance.save_information("Ch"); Define.Instance.save_information("Ci");
    }

    // The lobby's Minigame button, then the chooser's label update.
    static UIPanelMiniGameSelect OpenChooser()
    {
        GameLobby lobby = EnterLobby();
        Click(Field<GameObject>(lobby.panelLobby, "m_btnMinigame"), 2);
        // Find returns only an active chooser, so a null here means the Minigame button did not
        // open it.
        return Find<UIPanelMiniGameSelect>();
    }

    /// <summary>
    /// Reads entry i of a label array field; i is the mini-game index, as in Save.
    /// </summary>
    static string Label(object panel, string field, int i) { return Field<UILabel[]>(panel, field)[i].text; }

    [Fact]
    public void J31_MiniGameChooserEndsTheCoolDownAndOpensTheGame()
    {
        // A start 1300 s ago with 4 plays: the cool-down counts as over, the stored time is
        // cleared to 0, and 10 - 4 = 6 plays remain.
        Save(Ago(1300), 0, 4, 0);
        UIPanelMiniGameSelect chooser = OpenChooser();
        // Rereading storage shows the cleared time was saved, not only changed in memory.
        Define.Instance.read_information();
        Assert.Equal(0L, Define._minigameTime.At(0));
        Assert.Equal("6/10", Label(chooser, "m_strRemainCount", 0));
        Assert.Equal("", Label(chooser, "m_strRemainTime", 0));

        // Click returns true only when the button was active with its collider on.
        Assert.True(Click(Field<GameObject[]>(chooser, "m_btnMiniGame")[0]));
        Assert.False(chooser.gameObject.activeSelf);
        UIPanelMiniGameStart start = Find<UIPanelMiniGameStart>();
        Assert.True(Find<UIPanelMiniGame00>() != null && Field<GameObject[]>(start, "m_obContent")[0].activeSelf);

        // Leaving from the start panel before Start closes the game and keeps the stored count at
        // 4, so only a played game is counted.
        Click(Field<GameObject>(start, "m_btnExit"));
        Assert.Null(Find<UIPanelMiniGame00>());
        Define.Instance.read_information();
        Assert.Equal(4, Define._minigameCount.At(0));
        NoScriptExceptions();
    }

    [Fact]
    public void MiniGameChooserRefusesDuringTheCoolDownAndAtTheDailyLimit()
    {
        // Game 0 started a minute ago, so its label must read between 18:00 and 19:59; game 1 has
        // a stale start but has used all 10 daily plays.
        long started = Ago(60), stale = Ago(1300);
        Save(started, stale, 0, 10);
        UIPanelMiniGameSelect chooser = OpenChooser();
        Assert.Matches("^1[89]:[0-5][0-9]$", Label(chooser, "m_strRemainTime", 0));
        Assert.Equal("0/10", Label(chooser, "m_strRemainCount", 1));
        Assert.Equal("", Label(chooser, "m_strRemainTime", 1));
        GameObject[] buttons = Field<GameObject[]>(chooser, "m_btnMiniGame");
        // Both taps must be refused; the || stops at the first accepted tap.
        Assert.False(Click(buttons[0]) || Click(buttons[1]));
        Assert.True(chooser.gameObject.activeSelf);
        // At the daily limit the stale start time stays as saved, unlike J31, where an ended
        // cool-down below the limit is cleared to 0.
        Assert.Equal(stale, Define._minigameTime.At(1));
        NoScriptExceptions();
    }

    // The chooser's game button, then the start panel's Start.
    static T StartGame<T>(int type) where T : Component
    {
        // The button at index type opens that game's start panel; Start then shows the game, which
        // Find returns only if active.
        Click(Field<GameObject[]>(OpenChooser(), "m_btnMiniGame")[type]);
        Click(Field<GameObject>(Find<UIPanelMiniGameStart>(), "m_btnStart"));
        return Find<T>();
    }

    static void Tap(UIPanelMiniGame00Content card) { Click(card.gameObject); }
    /// <summary>
    /// A card counts as face up while its weapon sprite's object is active.
    /// </summary>
    static bool FaceUp(UIPanelMiniGame00Content card) { return Field<UISprite>(card, "m_weapon").gameObject.activeSelf; }

    [Fact]
    public void J32_CardMatchingPaysAGemPerPairAndShowsTheResult()
    {
        // Starting from 5 saved gems, the 15 pairs at one gem each bring the stored total to 20.
        Define._gemCount.Int = 5;
        Define.Instance.save_information("Bd");
        UIPanelMiniGame00 game = StartGame<UIPanelMiniGame00>(0);
        UIPanelMiniGame00Content[] cards = Field<UIPanelMiniGame00Content[]>(game, "m_cards");
        string[] shown = cards.Select(c => Field<UISprite>(c, "m_weapon").spriteName).ToArray();
        // The cards are grouped by the sprite shown during the preview; 15 groups are expected,
        // one per pair.
        var pairs = Enumerable.Range(0, 30).GroupBy(i => shown[i]).Select(g => g.Select(i => cards[i]).ToArray()).ToArray();
        Assert.Equal(15, pairs.Length);
        Assert.True(cards.All(FaceUp));
        Tap(pairs[0][0]);
        Seconds(5);
        Assert.DoesNotContain(cards, FaceUp);

        // The tap in the preview did not count (else pair 0 would match); a mismatch turns back after 1 s, taps wait.
        Tap(pairs[0][1]); Tap(pairs[1][0]); Tap(pairs[2][0]);
        // pairs[0][1] and pairs[1][0] differ, so they form a mismatch; pairs[2][0] must stay face
        // down while they are shown.
        Assert.True(FaceUp(pairs[1][0]) && !FaceUp(pairs[2][0]));
        Seconds(1.1f);
        Assert.DoesNotContain(cards, FaceUp);
        // Each pair is matched in turn, 0.6 s apart; the final second lets the result panel open.
        foreach (var pair in pairs) { Tap(pair[0]); Tap(pair[1]); Seconds(0.6f); }
        Seconds(1);

        UIPanelResultMiniGame result = Find<UIPanelResultMiniGame>();
        Assert.Equal("15", Field<UILabel>(result, "m_strGemCount").text);
        // The pattern accepts 10:00 to 19:99; a game that runs out of time shows 60:00 in this
        // label, as the last test checks.
        Assert.Matches("^1[0-9]:[0-9]{2}$", Field<UILabel>(result, "m_strClearTime").text);
        Assert.Equal("LEADERBOARD_ID_MINIGAME0", Prime31.PlayGameServices.SubmittedScores.Single().Key);
        Define.Instance.read_information();
        Assert.Equal(20, Define._gemCount.Int);
        Assert.Equal(1, Define._minigameCount.At(0));
        // A non-zero start time is stored when the game is played, which starts the chooser's
        // cool-down.
        Assert.NotEqual(0L, Define._minigameTime.At(0));

        Click(Field<GameObject>(result, "m_btnExit"), 2);
        Assert.Null(Find<UIPanelMiniGame00>());
        Assert.Null(Find<UIPanelResultMiniGame>());
        // After the two-frame exit, the lobby's gem label shows the stored 20.
        Assert.Equal("20", Field<UILabel>(GameLobby.Instance.panelLobby, "m_strGem").text);
        NoScriptExceptions();
    }

    // A finger put down on a monster as the lobby's 2D camera sees it, for one frame.
    static void Touch(GClientMiniGame m)
    {
        // The mouse is held down for one frame and then released, so the game sees a single press
        // at the monster.
        Input.SetMouse(true, GameLobby.Instance.Camera2d.WorldToScreenPoint(m.transform.localPosition));
        Frames();
        Input.SetMouse(false, Vector3.zero);
    }

    // The next monster of a kind on screen, 140 units clear of the others so that one touch finds only it.
    static GClientMiniGame Next(int idnr)
    {
        // Only active monsters less than 400 units from the centre on x count as live.
        var live = Engine.Components<GClientMiniGame>().Where(m => m.gameObject.activeInHierarchy && Mathf.Abs(m.transform.localPosition.x) < 400).ToList();
        // A monster of kind idnr qualifies only when every other live monster is more than 140
        // units away; otherwise null, and the caller steps another frame.
        return live.FirstOrDefault(m => m.Idnr == idnr && live.All(o => o == m || (o.transform.localPosition - m.transform.localPosition).magnitude > 140));
    }

    [Fact]
    public void J33_TapTheMonstersPaysRunePiecesUntilAWrongOneIsTouched()
    {
        UIPanelMiniGame01 game = StartGame<UIPanelMiniGame01>(1);
        // While the monster game runs, the lobby panel sits at (10000, 10000); the exit restores
        // it to zero, as checked at the end.
        Assert.Equal(new Vector3(10000, 10000), GameLobby.Instance.panelLobby.transform.localPosition);
        for (int i = 0, kills = 0; kills < 20; i++, Frames())
        {
            // The 3000-frame cap makes the test fail instead of looping forever if no suitable
            // monster appears.
            Assert.True(i < 3000);
            if (Next(0) is GClientMiniGame m) { Touch(m); kills++; Assert.False(m.gameObject.activeSelf); }
        }
        GClientMiniGame wrong = null;
        for (int i = 0; wrong == null; i++, Frames()) { Assert.True(i < 3000); wrong = Next(1); }
        Touch(wrong);
        // Touching the wrong kind ends the game, but the result panel opens only after a delay.
        Assert.Null(Find<UIPanelResultMiniGame>());
        Seconds(1.1f);

        UIPanelResultMiniGame result = Find<UIPanelResultMiniGame>();
        Assert.Equal("20", Field<UILabel>(result, "m_strKillCount").text);
        // Twenty kills pay 2 rune pieces, and the kill count 20 is the only score submitted.
        Assert.Equal("2", Field<UILabel>(result, "m_strRuneCount").text);
        Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<string, long>("LEADERBOARD_ID_MINIGAME1", 20) }, Prime31.PlayGameServices.SubmittedScores);
        Define.Instance.read_information();
        Assert.Equal(2, Define._runePieceCount.Int);
        Assert.Equal(1, Define._minigameCount.At(1));

        Click(Field<GameObject>(result, "m_btnExit"), 2);
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, GameLobby.Instance.panelLobby.transform.localPosition);
        Assert.Empty(Engine.Components<GClientMiniGame>());
        NoScriptExceptions();
    }

    [Fact]
    public void J33_ATapInTheFrameTheTimeRunsOutDoesNotPayASecondTime()
    {
        UIPanelMiniGame01 game = StartGame<UIPanelMiniGame01>(1);
        while (Field<float>(game, "m_timerGame") > Time.deltaTime) Frames();
        Touch(Engine.Components<GClientMiniGame>().First(m => m.gameObject.activeInHierarchy && m.Idnr == 1));
        Seconds(1.1f);
        Define.Instance.read_information();
        // The end is paid once: 1 rune piece and a single score, although both the timeout and the
        // wrong touch end the game.
        Assert.Equal(1, Define._runePieceCount.Int);
        Assert.Single(Prime31.PlayGameServices.SubmittedScores);
        NoScriptExceptions();
    }

    [Fact]
    public void CardMatchingIgnoresTheBackKeyAndEndsWhenTheTimeRunsOut()
    {
        UIPanelMiniGame00 game = StartGame<UIPanelMiniGame00>(0);
        // Escape is pressed during play; the game panel must stay active, so the key is ignored.
        Input.PressKey(KeyCode.Escape);
        Seconds(66);
        Assert.True(game.gameObject.activeSelf);
        UIPanelResultMiniGame result = Find<UIPanelResultMiniGame>();
        Assert.Equal("0", Field<UILabel>(result, "m_strGemCount").text);
        // After 66 s the game has ended by time with no pairs: 0 gems and a clear time of 60:00.
        Assert.Equal("60:00", Field<UILabel>(result, "m_strClearTime").text);
        NoScriptExceptions();
    }
}

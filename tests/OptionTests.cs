/*
 * Exercises the lobby's option panel: sound, alarm and battery toggles, the bug-report mail,
 * achievements, cloud save and load against GameServer, the language panel, and the more-games
 * list. Helpers open the panel, tap buttons while asserting that each tap was accepted, and read
 * the message box's text, which is null while the box is closed. Until steps up to 300 frames for
 * a condition and fails with the box text otherwise. Cloud tests steer the outcome through
 * GAME_SERVER, internetReachability and PLAY_GAMES_PLAYER_ID, and Dispose clears the player id
 * after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameDefine;
using Prime31;
using UnityEngine;
using Xunit;

public class OptionTests : GameTest
{
    static UIPanelOption OpenOption()
    {
        Assert.True(Click(Field<GameObject>(EnterLobby().panelLobby, "m_btnOption")));
        return GameLobby.Instance.GetPanel<UIPanelOption>("PanelOption", false);
    }

    static void Tap(object panel, string button, int frames = 1) { Assert.True(Click(Field<GameObject>(panel, button), frames)); }
    /// <summary>
    /// True when the marker object for that setting is shown.
    /// </summary>
    static bool Off(UIPanelOption option, string marker) { return Field<GameObject>(option, marker).activeSelf; }
    static List<AudioSource> Sources(string pool) { return Field<List<AudioSource>>(AudioManager.Instance, pool); }
    /// <summary>
    /// Distinct volumes across a pool; a single entry means every source in it shares that volume.
    /// </summary>
    static float[] Volumes(string pool) { return Sources(pool).Select(s => s.volume).Distinct().ToArray(); }
    static UIPanelMessagebox Box { get { return GameLobby.Instance.GetPanel<UIPanelMessagebox>("PanelMessagebox", false); } }
    static string BoxText { get { return GameLobby.Instance.isPanelEnable("PanelMessagebox") ? Field<UILabel>(Box, "m_strContent").text : null; } }
    static void Until(Func<bool> done) { for (int i = 0; i < 300 && !done(); i++) Frames(); Assert.True(done(), BoxText); }

    // A server on a free loopback port that answers its first request with an empty 200 reply.
    static string EmptyReplyServer()
    {
        // Binding to port 0 makes the system pick a free loopback port, and releasing it lets
        // HttpListener take the same address.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string host = probe.LocalEndpoint.ToString();
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://" + host + "/");
        listener.Start();
        // Closing the response unsent replies with the default 200 status and no body; the
        // listener then stops after this one request.
        listener.GetContextAsync().ContinueWith(t => { t.Result.Response.Close(); listener.Close(); });
        return host;
    }

    public override void Dispose() { Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER_ID", null); }

    // Save to the cloud as the player does: the first tap signs in, and the sign-in repeats the tap.
    static void CloudSave(UIPanelOption option)
    {
        // The two frames let the sign-in repeat the tap and open the confirmation box.
        Tap(option, "m_btnDataSave", 2);
        Assert.Equal("[FFFF00]local-player[FFFFFF]\n\n\nSave your data to the server?", BoxText);
        Tap(Box, "m_btnOK");
        Until(() => BoxText == "Saved.");
        Assert.False(GameLobby.Instance.isPanelEnable("PanelLoading"));
        Tap(Box, "m_btnCenterOK");
    }

    [Fact]
    public void J49_OptionTogglesAreSavedAndApplied()
    {
        UIPanelOption option = OpenOption();
        Assert.True(option.gameObject.activeSelf);
        // With the battery marker shown the game runs at 40 frames per second; after the Battery
        // tap, the reopened panel applies 35.
        Assert.Equal(40, Application.targetFrameRate);
        Assert.False(Off(option, "m_offBGM") || Off(option, "m_offEffectSnd") || Off(option, "m_offAlarm"));
        Assert.True(Off(option, "m_offBattery"));
        AudioSource music = Sources("m_vBgaAudioSource").Single(s => s.isPlaying);
        Assert.Equal(("bgm_lobby", 1f), (music.clip.name, music.volume));

        Tap(option, "m_btnBGM");
        // The BGM tap plays button02 at full volume, because effect sounds are still on at that
        // moment.
        Assert.Contains(Sources("m_vEffectAudioSources"), s => s.isPlaying && s.clip.name == "button02" && s.volume == 1f);
        Tap(option, "m_btnEffectSnd");
        Tap(option, "m_btnAlarm");
        Tap(option, "m_btnBattery");
        Assert.True(Off(option, "m_offBGM") && Off(option, "m_offEffectSnd") && Off(option, "m_offAlarm"));
        Assert.False(Off(option, "m_offBattery"));
        // Turning BGM and effects off sets every source in both pools to volume 0.
        Assert.Equal(new[] { 0f }, Volumes("m_vBgaAudioSource"));
        Assert.Equal(new[] { 0f }, Volumes("m_vEffectAudioSources"));
        Assert.False(AudioManager.Instance.IsEffect);

        Tap(option, "m_btnExit");
        Assert.False(option.gameObject.activeSelf);
        Assert.True(Click(Field<GameObject>(GameLobby.Instance.panelLobby, "m_btnOption")));
        Assert.Equal(35, Application.targetFrameRate);

        Tap(option, "m_btnBGM");
        Assert.Equal(new[] { 1f }, Volumes("m_vBgaAudioSource"));
        // read_option shows music saved on and sound, alarm and quality saved off.
        Define.Instance.read_option();
        Assert.True(Define._enablemusic);
        Assert.False(Define._enablesound || Define._enablealarm || Define._enablequality);
        NoScriptExceptions();
    }

    [Fact]
    public void J57_BugReportOpensAMailToTheReportAddress()
    {
        UIPanelOption option = OpenOption();
        Tap(option, "m_btnBugReport");
        // Before sign-in, the body holds the device model and name followed by an empty player id.
        Assert.Matches(@"^mailto:bugreport@mail\.example\?subject=\w+%3A%20aos-v%202\.42&body=Stub%20Model_stub-device_%0A%0A%0A$", Application.LastURL);

        Tap(option, "m_btnBugAchievement", 2);
        Tap(option, "m_btnBugReport");
        // After the achievements button signs in, the body carries the player id local-player.
        Assert.EndsWith("&body=Stub%20Model_stub-device_local-player%0A%0A%0A", Application.LastURL);
        Assert.Equal(2, Application.OpenedURLs.Count);
        NoScriptExceptions();
    }

    [Fact]
    public void J07_AchievementsButtonSignsInThenShowsTheAchievements()
    {
        UIPanelOption option = OpenOption();
        Assert.False(PlayGameServices.isSignedIn());
        Tap(option, "m_btnBugAchievement", 2);
        Assert.Equal(new[] { "achievements" }, PlayGameServices.Shown);
        // The first tap signs in and stores LoginGameCenter as 2 before showing achievements.
        Assert.Equal(2, PlayerPrefs.GetInt("LoginGameCenter"));
        Tap(option, "m_btnBugAchievement");
        Assert.Equal(new[] { "achievements", "achievements" }, PlayGameServices.Shown);
        NoScriptExceptions();
    }

    [Fact]
    public void J53_CloudSaveSendsTheDataUnderThePlayersId()
    {
        GameServer server = StartServer();
        // Values saved locally before the upload, so they can be found in the server's copy.
        Define._gemCount.Int = 77;
        Define._coin = new BigInteger("123456789");
        Define.Instance.save_information();
        UIPanelOption option = OpenOption();

        // With the server out of reach, or an empty reply from it, the save fails, and the next save still goes out.
        foreach (string host in new[] { null, EmptyReplyServer() })
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", host);
            Tap(option, "m_btnDataSave", 2);
            Tap(Box, "m_btnOK");
            // Each failure must close the loading panel and leave the message box open for the
            // next attempt.
            Until(() => BoxText == "Saving failed.");
            Assert.False(GameLobby.Instance.isPanelEnable("PanelLoading"));
            Tap(Box, "m_btnCenterOK");
        }
        // Points GAME_SERVER back at the shared server after the two failing hosts.
        StartServer();
        CloudSave(option);
        Assert.Contains("savegamedata", server.Requests);
        // The server keeps one entry per player id; it is decompressed with Define.GetUnCompressed
        // and parsed as JSON, where Bd holds the 77 gems and Bb the coins as a string.
        string data = Field<Dictionary<string, string>>(server, "m_gameData")["local-player"];
        var saved = System.Text.Json.JsonDocument.Parse(Define.GetUnCompressed(data)).RootElement;
        Assert.Equal(77, saved.GetProperty("Bd").GetInt32());
        Assert.Equal("123456789", saved.GetProperty("Bb").GetString());
        NoScriptExceptions();
    }

    [Fact]
    public void J54_CloudLoadAppliesTheServersCopyAndReloadsTheLobby()
    {
        StartServer();
        Define._gemCount.Int = 77;
        Define._stageNo.Int = 12;
        Define.Instance.save_information();
        UIPanelOption option = OpenOption();
        CloudSave(option);
        // Local gems drop to 5 after the upload, so a load that works must bring back 77.
        Define._gemCount.Int = 5;
        Define.Instance.save_information("Bd");

        Tap(option, "m_btnDataLoad");
        Assert.Equal("[FFFF00]local-player[FFFFFF]\n\n\nLoad your data from the server?", BoxText);
        Tap(Box, "m_btnOK");
        // A successful load reloads the lobby, so the test waits for its second load and then
        // gives its scripts 2 s.
        Until(() => Engine.LoadedScenes.Count(s => s == "GameLobby") == 2);
        Seconds(2);
        Assert.Equal("77", Field<UILabel>(GameLobby.Instance.panelLobby, "m_strGem").text);
        Define.Instance.read_information();
        Assert.Equal(77, Define._gemCount.Int);
        Assert.Equal(12, Define._stageNo.Int);
        NoScriptExceptions();
    }

    [Fact]
    public void CloudSaveAndLoadNeedNetworkALongIdAndACopyOnTheServer()
    {
        StartServer();
        UIPanelOption option = OpenOption();
        // Without a network, save shows the no-network box and load opens no box at all.
        Application.internetReachability = NetworkReachability.NotReachable;
        Tap(option, "m_btnDataSave");
        Assert.Equal("No network connection.", BoxText);
        Tap(Box, "m_btnExit");
        Tap(option, "m_btnDataLoad", 2);
        Assert.Null(BoxText);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // A fresh id with no copy on the server: the load fails, closes the loading panel and does
        // not reload the lobby.
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER_ID", "new-" + Guid.NewGuid());
        Tap(option, "m_btnDataLoad", 2);
        Tap(Box, "m_btnOK");
        Until(() => BoxText == "Loading failed.");
        Assert.False(GameLobby.Instance.isPanelEnable("PanelLoading"));
        Assert.Equal(new[] { "GameLobby" }, Engine.LoadedScenes);
        Tap(Box, "m_btnCenterOK");

        // With the short id abcde, both save and load stop before any box opens.
        Environment.SetEnvironmentVariable("PLAY_GAMES_PLAYER_ID", "abcde");
        Tap(option, "m_btnDataSave");
        Tap(option, "m_btnDataLoad");
        Assert.Null(BoxText);
        NoScriptExceptions();
    }

    [Fact]
    public void J55_LanguageChangeIsSavedAndReloadsTheLobbyInTheNewLanguage()
    {
        Tap(OpenOption(), "m_btnLanguage");
        UIPanelLanguage panel = GameLobby.Instance.GetPanel<UIPanelLanguage>("PanelLanguage", false);
        GameObject[] buttons = Field<GameObject[]>(panel, "m_btnLanguage");
        // The check mark starts under button 0 and moves under whichever language button is
        // tapped.
        Assert.Same(buttons[0].transform, Field<GameObject>(panel, "m_obCheck").transform.parent);
        Assert.True(Click(buttons[2]));
        Assert.Same(buttons[2].transform, Field<GameObject>(panel, "m_obCheck").transform.parent);
        Tap(panel, "m_btnOK");
        Assert.Equal("Change the language? The lobby will reload.", BoxText);
        Tap(Box, "m_btnOK");
        Until(() => Engine.LoadedScenes.Count(s => s == "GameLobby") == 2);
        Seconds(2);
        UIPanelMain main = FindAny<UIPanelMain>();
        // After the confirmed change and the lobby reload, the main panel's labels are in
        // Japanese.
        Assert.StartsWith("エネルギー ", Field<UILabel[]>(main, "m_strPoint")[5].text);
        Define.Instance.read_option();
        Assert.Equal(2, Define._language);
        Assert.Equal("Japanese", Localization.language);
        NoScriptExceptions();
    }

    [Fact]
    public void LanguagePanelKeepsTheLanguageOnTheSameChoiceOrCancel()
    {
        UIPanelOption option = OpenOption();
        Tap(option, "m_btnLanguage");
        UIPanelLanguage panel = GameLobby.Instance.GetPanel<UIPanelLanguage>("PanelLanguage", false);
        // OK with the current language unchanged closes the panel without asking.
        Tap(panel, "m_btnOK");
        Assert.False(panel.gameObject.activeSelf);
        Assert.Null(BoxText);
        Tap(option, "m_btnLanguage");
        Assert.True(Click(Field<GameObject[]>(panel, "m_btnLanguage")[2]));
        Tap(panel, "m_btnOK");
        // Cancelling the confirmation closes the panel; 60 frames later the lobby has not
        // reloaded, Ae is still 0 and the language is still English.
        Tap(Box, "m_btbCancel");
        Assert.False(panel.gameObject.activeSelf);
        Frames(60);
        Assert.Equal(new[] { "GameLobby" }, Engine.LoadedScenes);
        Assert.Equal(0, PlayerPrefs.GetInt("Ae", 0));
        Assert.Equal("English", Localization.language);
        NoScriptExceptions();
    }

    [Fact]
    public void J56_MoreGamesListsTheResourceChecksGamesAndOpensTheirStorePage()
    {
        StartServer();
        // Unlike the other tests, this one runs from scene 0 up to the lobby, then waits 2 s for
        // the lobby's scripts.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Until(() => Engine.LoadedScenes.Contains("GameLobby"));
        Seconds(2);
        Assert.True(Click(Field<GameObject>(GameLobby.Instance.panelLobby, "m_btnOption")));
        Tap(GameLobby.Instance.GetPanel<UIPanelOption>("PanelOption", false), "m_btnMoreGame", 2);
        UIPanelMoreGameContents[] tiles = Engine.Components<UIPanelMoreGameContents>().Where(c => c.gameObject.activeInHierarchy).ToArray();
        // Two active tiles, each with a loaded texture.
        Assert.Equal(2, tiles.Length);
        Assert.All(tiles, t => Assert.NotNull(t.m_tex.mainTexture));
        // Tapping the second tile opens its store page.
        Assert.True(Click(tiles[1].gameObject));
        Assert.Equal("market://details?id=com.example.skyfisher", Application.LastURL);
        NoScriptExceptions();
    }
}

/*
 * Drives startup and the lobby through the game's own scene scripts in the test engine: the boot
 * chain of scenes, the logo's server check, the AutoFade helper, and the lobby's panels, tabs,
 * back key and message boxes. Each test first seeds Define's static save fields or PlayerPrefs,
 * then boots or enters the lobby, steps frames and clicks, and reads labels and private fields
 * through reflection helpers. Saved results are checked by calling read_information again, which
 * reloads Define from what the game wrote. Each test ends with NoScriptExceptions.
 */
using System.Linq;
using GameDefine;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    /// <summary>
    /// The order a full boot records in Engine.LoadedScenes: build index 0 is GameToChange, and
    /// GameToChange appears again as the hop between the logo and the lobby.
    /// </summary>
    static readonly string[] BootScenes = { "GameToChange", "GameLogo", "GameToChange", "GameLobby" };

    // A fresh start: GameToChange.m_to_idx holds its first value again, as in a new process.
    static void Boot(string until = "GameLobby")
    {
        // Without this reset, the static target left by an earlier test would send the first
        // GameToChange somewhere other than the logo.
        GameToChange.m_to_idx = "GameLogo";
        SceneManager.LoadScene(0);
        RunUntil(until);
    }
    /// <summary>
    /// Steps one frame at a time until the scene shows up in Engine.LoadedScenes, and stops quietly
    /// after 300 frames, so a stuck boot surfaces in the caller's assertions instead of looping for
    /// ever.
    /// </summary>
    static void RunUntil(string scene) { for (int i = 0; i < 300 && !Engine.LoadedScenes.Contains(scene); i++) Frames(); }

    // A returning player who has finished the first-run tutorial.
    internal static void Returning() { Define._tutorialNo = 100 << 24; Define.Instance.save_information(); }

    /// <summary>
    /// The private m_panel array is indexed by UIPanelLobby.eTab. J05 expects eight entries, with
    /// Main at 0 and Rune at 1.
    /// </summary>
    static GameObject[] Panels(GameLobby lobby) { return Field<GameObject[]>(lobby.panelLobby, "m_panel"); }

    [Fact]
    public void J01_BootReachesTheLobbyWithTheServersMoreGamesListAndFlags()
    {
        // The server must be running before Boot, because the logo sends its resource check during
        // the boot.
        GameServer server = StartServer();
        // The minigame count is 2 and the last connection was yesterday, and only keys Ay and Ci
        // are saved. After the boot the count reads 0 and the date reads today, so crossing a day
        // resets the count.
        Define._minigameCount.SetAt(0, 2);
        Define._lastConnectedTime = System.DateTime.Now.AddDays(-1).ToBinary();
        Define.Instance.save_information("Ay");
        Define.Instance.save_information("Ci");
        Boot();
        Assert.Equal(BootScenes, Engine.LoadedScenes);
        Assert.Contains("resourceversioncheck", server.Requests);
        // The more-games titles come from the server's reply. In the no-server test the same list
        // stays empty.
        Assert.Equal(new[] { "Tiny Miner", "Sky Fisher" }, GameLogo._arrGameMoreInfos.Select(g => g.Title));
        Assert.True(Define._isEnableBanner && Define._isEnableVideo);
        Define.Instance.read_information();
        Assert.Equal(0, Define._minigameCount.At(0));
        Assert.Equal(System.DateTime.Now.Date, System.DateTime.FromBinary(Define._lastConnectedTime).Date);
        Assert.Equal("2.42", PlayerPrefs.GetString("Az"));
        // Two more seconds let the lobby's delayed start-up work run before the exception check.
        Seconds(2);
        NoScriptExceptions();
    }

    [Fact]
    public void BootWithNoServerOrNoNetworkStillReachesTheLobby()
    {
        // No server: the resource check ends with a network error; the logo still fills and moves on.
        Boot("GameLogo");
        // 2.8 s in, the logo has shown its version and filled its progress bar even though the
        // request failed.
        Seconds(2.8f);
        GameLogo logo = Find<GameLogo>();
        Assert.Equal("Ver 2.42", Text(logo, "m_strVersion"));
        Assert.Equal(1f, Field<UISprite>(logo, "m_progress").fillAmount);
        RunUntil("GameLobby");
        Assert.Equal(BootScenes, Engine.LoadedScenes);
        Assert.Empty(GameLogo._arrGameMoreInfos);
        Seconds(2);
        NoScriptExceptions();

        // No network: no request at all; the silent sign-in still runs and is remembered.
        GameServer server = StartServer();
        int requests = server.Requests.Count;
        Engine.Reset();
        Application.internetReachability = NetworkReachability.NotReachable;
        Boot();
        Seconds(2);
        Assert.Equal(BootScenes, Engine.LoadedScenes);
        Assert.Equal(requests, server.Requests.Count);
        // 2 is the same value J07 reads after the ranking button signs in.
        Assert.Equal(2, PlayerPrefs.GetInt("LoginGameCenter"));
        NoScriptExceptions();
    }

    [Fact]
    public void J02_TitleSceneNextButtonMovesToTheLobby()
    {
        SceneManager.LoadScene("GameTitle");
        // Two frames let the title scene's scripts start before the button is looked up.
        Frames(2);
        Assert.True(Click(Field<GameObject>(Find<UIPanelTitle>(), "m_btnNext")));
        Seconds(0.7f);
        Assert.Equal(new[] { "GameTitle" }, Engine.LoadedScenes);   // the tap's 1 s fade runs; the scene's own 0.5 s change is dropped
        // At 1.7 s the 1 s fade is over, and it has passed through GameToChange to the lobby.
        Seconds(1f);
        Assert.Equal(new[] { "GameTitle", "GameToChange", "GameLobby" }, Engine.LoadedScenes);
        Assert.NotNull(GameLobby.Instance);
        NoScriptExceptions();
    }

    [Fact]
    public void J03_FadeGoesThroughGameToChangeAndDropsASecondCall()
    {
        // A returning player gets no first-run tutorial flow on entering the lobby.
        Returning();
        EnterLobby();
        GameLobby first = GameLobby.Instance;
        AutoFade.LoadLevel("GameLobby", 0.3f, 0.3f, Color.black);
        Frames(3);
        // This second call comes while the first fade is still running. It has to be ignored:
        // GamePlay never appears in the scenes, and m_to_idx keeps the first target.
        AutoFade.LoadLevel("GamePlay", 0.1f, 0.1f, Color.black);
        // Three frames into a 0.3 s fade-out, the alpha is partway between clear and black.
        Assert.InRange(AutoFade.Instance.m_alpha, 0.1f, 0.9f);
        Seconds(0.3f);
        Assert.Equal(new[] { "GameLobby", "GameToChange" }, Engine.LoadedScenes);
        Assert.Equal("GameLobby", GameToChange.m_to_idx);
        Seconds(1f);
        Assert.Equal(new[] { "GameLobby", "GameToChange", "GameLobby" }, Engine.LoadedScenes);
        Assert.False(AutoFade.Fading);
        Assert.Equal(0f, AutoFade.Instance.m_alpha);
        // Reloading the lobby builds a new GameLobby, so Instance no longer points at the one
        // captured before the fade.
        Assert.True(GameLobby.Instance != null && GameLobby.Instance != first);
        NoScriptExceptions();
    }

    [Fact]
    public void J04_EnteringTheLobbyShowsTheSavedGoodsAndCountsMission7()
    {
        // With 1000 per unit letter and one decimal truncated, 12345 is shown as 12.345A, which
        // becomes "12.3A".
        Define._coin = new BigInteger("12345");
        Define._gemCount.Int = 77;
        // Weapon slots are packed longs. J08 shows that this same value reads as "Sword 3 +2", so
        // the top byte gives the weapon and the next byte the enhancement.
        Define._weapon.SetAt(0, 3L << 56 | 2L << 48);
        Define._weapon.SetAt(1, 1L << 56);
        // 4 is the slot total shown as "2/4", with two slots filled.
        Define._weaponCount.Int = 4;
        // At material level 2 only the first two counts are shown, and the third label stays empty
        // even though its count is 9.
        Define._materialLv.Int = 2;
        Define._materialCount.SetAt(0, 5);
        Define._materialCount.SetAt(1, 7);
        Define._materialCount.SetAt(2, 9);
        Returning();
        // This one-shot flag raises the new-weapon message and is deleted once that message has
        // been shown.
        PlayerPrefs.SetInt("NewWeaponGet", 1);
        UIPanelLobby lobby = EnterLobby().panelLobby;
        Assert.Equal("12.3A", Text(lobby, "m_strCoin"));
        Assert.Equal("77", Text(lobby, "m_strGem"));
        Assert.Equal("2/4", Text(lobby, "m_strWeaponNum"));
        UILabel[] mats = Field<UILabel[]>(lobby, "m_strMaterial");
        UISprite[] matSprites = Field<UISprite[]>(lobby, "m_sprMaterial");
        Assert.Equal(new[] { "5", "7", "" }, mats.Take(3).Select(l => l.text));
        Assert.Equal(new[] { "lobby_material01_00", "lobby_material02_01" }, matSprites.Skip(1).Take(2).Select(s => s.spriteName));
        Assert.Equal("CP: 36", Text(lobby, "m_strCombatPoint"));   // ATK 26 (weapon 3 +2) + 10 (weapon 1)
        Assert.False(Field<UILabel>(lobby, "m_strEmpty").gameObject.activeSelf);
        Assert.True(Field<GameObject>(lobby, "m_obMissionNotic").activeSelf);
        UIPanelMessagebox box = Find<UIPanelMessagebox>();
        Assert.Equal("You got a new weapon!", Text(box, "m_strContent"));
        Assert.False(PlayerPrefs.HasKey("NewWeaponGet"));
        Define.Instance.read_information();
        // Entering the lobby counts mission 7 once, and that count is enough to move it to
        // GetReward.
        Assert.Equal(StaticData.iMission.eState.GetReward, StaticData.MissionTable.Instance.GetInfo[7].GetState());
        Assert.Equal(1, StaticData.MissionTable.Instance.GetInfo[7].GetCount());
        NoScriptExceptions();
    }

    [Fact]
    public void J04_Stage50BonusGivesOneAutoAttackItemOnce()
    {
        Returning();
        // The Stage 50 bonus is keyed only by this PlayerPrefs flag.
        PlayerPrefs.SetInt("BonusAutoItem", 1);
        UIPanelLobby lobby = EnterLobby().panelLobby;
        UIPanelMessagebox box = Find<UIPanelMessagebox>();
        Assert.Equal("Stage 50 cleared! Here is an auto attack item.", Text(box, "m_strContent"));
        Assert.True(Field<GameObject>(lobby, "m_obShopNotic").activeSelf);
        Assert.True(Click(Field<GameObject>(box, "m_btnCenterOK")));
        Define.Instance.read_information();
        Assert.Equal(1, Define._paidBufCount.At(2));
        // On a second entry the bonus box is not shown and the item count stays at 1, so the bonus
        // is paid once.
        EnterLobby();
        Assert.Null(Find<UIPanelMessagebox>());
        Assert.Equal(1, Define._paidBufCount.At(2));
        NoScriptExceptions();
    }

    [Fact]
    public void J04_RatePromptWaitsForTheBonusThenPaysFiftyGemsOnce()
    {
        Returning();
        PlayerPrefs.SetInt("BonusAutoItem", 1);
        // Both prompts are pending. The bonus wins on this entry, and the review flag survives for
        // the next one.
        PlayerPrefs.SetInt("ReviewLobby", 1);
        EnterLobby();
        Assert.True(Click(Field<GameObject>(Find<UIPanelMessagebox>(), "m_btnCenterOK")));
        Assert.True(PlayerPrefs.HasKey("ReviewLobby"));

        // The rate prompt is delayed: there is no box right after the load, and it appears within
        // 0.2 s.
        LoadScene("GameLobby", 0.1f);
        Assert.Null(Find<UIPanelMessagebox>());
        Seconds(0.2f);
        UIPanelMessagebox box = Find<UIPanelMessagebox>();
        Assert.Equal("Rate the game and get 50 gems!", Text(box, "m_strContent"));
        Assert.True(Click(Field<GameObject>(box, "m_btnOK")));
        Assert.StartsWith("market://details?id=", Application.LastURL);
        Assert.Equal("50", Text(GameLobby.Instance.panelLobby, "m_strGem"));
        Define.Instance.read_information();
        // After the review is paid, _isReview holds 100 and the 50 gems are saved.
        Assert.Equal((50, 100), (Define._gemCount.Int, Define._isReview));

        // With the review already paid, a new request flag is removed without a prompt, and no
        // second store URL is opened.
        PlayerPrefs.SetInt("ReviewLobby", 1);
        EnterLobby();
        Assert.False(Find<UIPanelMessagebox>() != null || PlayerPrefs.HasKey("ReviewLobby"));
        Assert.Single(Application.OpenedURLs);
        NoScriptExceptions();
    }

    [Fact]
    public void J05_TabsOpenTheirPanelsBackKeyClosesTheTopAndExitQuits()
    {
        Returning();
        PlayerPrefs.SetInt("NewRuneGet", 1);
        GameLobby game = EnterLobby();
        UIPanelLobby lobby = game.panelLobby;
        GameObject[] panels = Panels(game);
        GameObject[] tabs = Field<GameObject[]>(lobby, "m_btnTab");
        Assert.True(panels[(int)UIPanelLobby.eTab.Main].activeSelf);
        // The exit button is hidden on the Main tab and shown on other tabs.
        Assert.False(lobby.btnExit.activeSelf);

        Click(tabs[(int)UIPanelLobby.eTab.Rune]);
        Assert.Equal(new[] { false, true, false, false, false, false, false, false }, panels.Select(p => p.activeSelf));
        Assert.Equal("lobby_menu01_01", tabs[1].GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal("lobby_menu00_00", tabs[0].GetComponentInChildren<UISprite>().spriteName);
        // Opening the Rune tab clears both the new-rune flag and its notice dot.
        Assert.False(PlayerPrefs.HasKey("NewRuneGet") || Field<GameObject>(lobby, "m_obRuneNotic").activeSelf);
        Assert.True(lobby.btnExit.activeSelf);
        Click(Field<GameObject>(lobby, "m_btnBook"));
        Assert.True(panels[(int)UIPanelLobby.eTab.Book].activeSelf);
        // The panels went Main, then Rune, then Book. Back returns to Main, not to the previous
        // tab.
        Input.PressKey(KeyCode.Escape);
        Frames(2);
        Assert.True(panels[(int)UIPanelLobby.eTab.Main].activeSelf);

        // Back on Main opens the quit prompt instead of closing a panel.
        Input.PressKey(KeyCode.Escape);
        Frames(2);
        UIPanelMessagebox box = Find<UIPanelMessagebox>();
        Assert.Equal("Quit the game?", Text(box, "m_strContent"));
        Click(Field<GameObject>(box, "m_btbCancel"));
        Assert.False(Application.HasQuit || game.isPanelEnable("PanelMessagebox"));

        Click(Field<GameObject>(lobby, "m_btnOption"));
        Click(Field<GameObject>(game.GetPanel<UIPanelOption>("PanelOption", false), "m_btnDataSave"), 2);
        // The same message box object is reused, now holding the save prompt with the player name
        // in color tags.
        Assert.Equal("[FFFF00]local-player[FFFFFF]\n\n\nSave your data to the server?", Text(box, "m_strContent"));
        Input.PressKey(KeyCode.Escape);                   // the box is on top of the option
        Frames(2);
        Assert.False(game.isPanelEnable("PanelMessagebox"));
        Assert.True(game.isPanelEnable("PanelOption"));
        Input.PressKey(KeyCode.Escape);
        Frames(2);
        Assert.False(game.isPanelEnable("PanelOption"));

        // The box's content is not checked here. Its OK is what quits the app.
        Input.PressKey(KeyCode.Escape);
        Frames(2);
        Click(Field<GameObject>(box, "m_btnOK"));
        Assert.True(Application.HasQuit);
        NoScriptExceptions();
    }

    [Fact]
    public void J07_RankingButtonSignsInThenShowsTheBoard()
    {
        Returning();
        UIPanelLobby lobby = EnterLobby().panelLobby;
        GameObject ranking = Field<GameObject>(lobby, "m_btnRanking");
        // The first press only signs in and sets LoginGameCenter, with no board shown. The second
        // press opens the leaderboards.
        Click(ranking, 2);
        Assert.Empty(PlayGameServices.Shown);
        Assert.True(PlayGameServices.isSignedIn());
        Assert.Equal(2, PlayerPrefs.GetInt("LoginGameCenter"));
        Click(ranking);
        Assert.Equal(new[] { "leaderboards" }, PlayGameServices.Shown);
        NoScriptExceptions();
    }

    [Fact]
    public void J08_MainTabWeaponInfoShowsTheChosenWeapon()
    {
        Define._weapon.SetAt(0, 3L << 56 | 2L << 48);
        // Slot 1 adds packed magic fields. The assertions below tie 5 << 32 to "ATK +5%" and 45 <<
        // 8 to a stamina fill of 0.45.
        Define._weapon.SetAt(1, 1L << 56 | 1L << 40 | 5L << 32 | 45L << 8);
        Define._energyPoint.Int = 6;
        Returning();
        GameLobby game = EnterLobby();
        UIPanelMain main = Panels(game)[(int)UIPanelLobby.eTab.Main].GetComponent<UIPanelMain>();
        Assert.StartsWith("Energy 6/", Field<UILabel[]>(main, "m_strPoint")[5].text);
        var contents = Field<System.Collections.Generic.List<GameObject>>(main, "m_arrContent");
        // One content entry per filled weapon slot, in slot order.
        Assert.Equal(2, contents.Count);

        Click(contents[1]);
        UIPanelWeaponInfo info = Find<UIPanelWeaponInfo>();
        Assert.Equal(new[] { "Sword 1", "ATK 10", "DEF 200", "ATK +5%", "" },
            new[] { "m_strName", "m_strAttPoint", "m_strDefPoint", "m_strMagicPoint1", "m_strMagicPoint2" }.Select(f => Text(info, f)));
        Assert.Equal("weapon_00_00", Field<UISprite>(info, "m_portrait").spriteName);
        UISprite stamina = Field<UISprite>(info, "m_sprMagicStamina");
        Assert.True(stamina.transform.parent.gameObject.activeSelf);
        Assert.Equal(0.45f, stamina.fillAmount, 3);

        Click(Field<GameObject>(info, "m_btnOK"));
        Assert.False(info.gameObject.activeSelf);
        Click(contents[0]);
        Assert.Equal(new[] { "Sword 3 +2", "ATK 26", "DEF 405" }, new[] { "m_strName", "m_strAttPoint", "m_strDefPoint" }.Select(f => Text(info, f)));
        // A weapon with no magic fields hides the stamina row, even though the panel is reused
        // from slot 1.
        Assert.False(stamina.transform.parent.gameObject.activeSelf);
        NoScriptExceptions();
    }
}

using System.Collections;
using System.Linq;
using System.Reflection;
using GameDefine;
using UnityEngine;
using Xunit;

public class SystemTests : GameTest
{
    static UIPanelTutorial Tutorial { get { return UIPanelTutorial.Instance; } }
    static string TutorialText { get { return Field<GameObject>(Tutorial, "m_obMsgBox").activeSelf ? Field<UILabel>(Tutorial, "m_strContent").text : null; } }
    static int SavedStep() { Define.Instance.read_information(); return Define._tutorialNo >> 24; }
    static void OK() { Assert.True(Click(Field<GameObject>(Tutorial, "m_btnOK"))); }

    // The player taps where the finger points: the one button the tutorial hooked.
    static void Finger(GameObject expected = null)
    {
        GameObject hooked = UIEventListener._HookObject;
        Assert.NotNull(hooked);
        if (expected != null) Assert.Same(expected, hooked);
        Assert.True(Click(hooked));
    }

    static UIPanelMessagebox Box { get { return GameLobby.Instance.GetPanel<UIPanelMessagebox>("PanelMessagebox", false); } }
    static string BoxText { get { return GameLobby.Instance.isPanelEnable("PanelMessagebox") ? Field<UILabel>(Box, "m_strContent").text : null; } }

    [Fact]
    public void J60_FirstRunTutorialStepsAdvanceAndAreSaved()
    {
        UIPanelLobby lobby = EnterLobby().panelLobby;
        Assert.Equal("Welcome! Choose a stage to fight.", TutorialText);
        OK();
        Finger(lobby.GetTabMenu(0));
        Assert.Equal("Make your first weapon here.", TutorialText);
        OK();
        Finger(lobby.btnExit);
        UIPanelMain main = lobby.GetTabPanel(5).GetComponent<UIPanelMain>();
        Finger(main.btnField);
        Assert.Equal("Tap the field to collect materials.", TutorialText);
        OK();
        UIPanelField field = GameLobby.Instance.GetPanel<UIPanelField>("PanelField", false);
        Finger(field.GetMaterialButton(0));
        Finger(field.GetMaterialButton(1));
        Seconds(2);
        Assert.Equal(15, SavedStep());
        Finger(Field<GameObject>(field, "m_btnExit"));
        Finger(lobby.GetTabMenu(0));
        Finger(lobby.GetTabPanel(0).GetComponent<UIPanelWeapon>().GetContent(0).btnProduction);
        Seconds(3.5f);
        Assert.Equal(1, StaticData.iWeapon.GetIdnr(0));
        Assert.Equal("Well done! Go back to the lobby.", TutorialText);
        OK();
        Finger(GameLobby.Instance.GetPanel<UIPanelMakingDone>("PanelMakingDone", false).btnExit);
        Finger(lobby.btnExit);
        Finger(main.btnBattle);
        Assert.Equal(16, SavedStep());
        Seconds(2);
        Assert.Contains("GamePlay", Engine.LoadedScenes);
        Assert.Same(GamePlay.Instance.GetPanel<UIPanelSelectStage>("PanelSelectStage", false).btnBattle, UIEventListener._HookObject);
        NoScriptExceptions();
    }

    [Fact]
    public void TutorialTakesOnlyTheHookedButtonAndSkipsAheadForAWeaponOwner()
    {
        UIPanelLobby lobby = EnterLobby().panelLobby;
        OK();
        Assert.True(Click(Field<GameObject>(lobby, "m_btnOption")));
        Assert.False(GameLobby.Instance.isPanelEnable("PanelOption"));
        Input.PressKey(KeyCode.Escape);
        Frames(2);
        Assert.Null(BoxText);

        Define._weapon.SetAt(0, 1L << 56);
        Define.Instance.save_information("Be");
        UIPanelMain main = EnterLobby().panelLobby.GetTabPanel(5).GetComponent<UIPanelMain>();
        Assert.Equal(15, SavedStep());
        Assert.Same(main.btnBattle, UIEventListener._HookObject);
        NoScriptExceptions();
    }

    [Fact]
    public void J62_TwitterPostIsBuiltWithTheEscapedCredentialsAndItsErrorIsShown()
    {
        TwitterManager.Instance.TwitterSend("alice", "s3cret", "Hello");
        var coroutines = (IList)typeof(Engine).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        WWW post = Field<WWW>(coroutines.Cast<object>().Single(), "wait");
        Assert.Equal("https://alice:s3cret@twitter.com/statuses/update.json", post.url);
        Assert.NotNull(post.error);
        Frames(2);
        Assert.Empty(coroutines);
        LoadScene("GameLobby");
        Assert.Same(TwitterManager.Instance, FindAny<TwitterManager>());
        // A password with reserved characters stays in the credentials, and the failed post is told to the player.
        TwitterManager.Instance.TwitterSend("alice", "p@ss/w:rd", "Hello");
        post = Field<WWW>(coroutines.Cast<object>().Single(c => Field<MonoBehaviour>(c, "owner") == TwitterManager.Instance), "wait");
        Assert.Equal("https://alice:p%40ss%2Fw%3Ard@twitter.com/statuses/update.json", post.url);
        Assert.Null(BoxText);
        Frames(2);
        Assert.Equal("Sharing failed.", BoxText);
        NoScriptExceptions();
    }

    [Fact]
    public void J63_GemCapAndCheatDetectionWipeTheWalletAndQuit()
    {
        Define._gemCount.Int = 500000;
        Define._coin = 123456;
        Define.Instance.save_information();
        EnterLobby();
        Assert.Equal("A cheating tool was found. Your data will be reset.", BoxText);
        Assert.Equal("0", Field<UILabel>(GameLobby.Instance.panelLobby, "m_strGem").text);
        Define.Instance.read_information();
        Assert.Equal(0, Define._gemCount.Int);
        Assert.Equal("0", Define._coin.ToString());
        Assert.True(Click(Field<GameObject>(Box, "m_btnCenterOK")));
        Assert.True(Application.HasQuit);

        Application.HasQuit = false;
        Define._gemCount.Int = 499999;
        Define.Instance.save_information("Bd");
        EnterLobby();
        Assert.Null(BoxText);
        CodeStage.AntiCheat.Detectors.CheatDetector.CheatRunning = true;
        Frames(2);
        Assert.Equal("A cheating tool was found. Your data will be reset.", BoxText);
        Assert.True(Click(Field<GameObject>(Box, "m_btnCenterOK")));
        Assert.True(Application.HasQuit);
        Assert.Equal(499999, Define._gemCount.Int);
        NoScriptExceptions();
    }
}

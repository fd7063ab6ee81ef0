using System.Linq;
using GameDefine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine's behaviour the jobs rest on, seen through the first-commit scripts that use it.
public class EngineTests : GameTest
{
    [Fact]
    public void CoroutineAndSceneLoadThroughGameToChange()
    {
        BootTests.Returning();
        GameLobby old = EnterLobby();
        GameToChange.m_to_idx = "GameTitle";
        SceneManager.LoadScene(0);
        Frames();
        // The old scene is gone at the load (OnDestroy ran); the new root is tagged GameState.
        Assert.True(old == null && GameLobby.Instance == null);
        Assert.NotNull(GameObject.FindWithTag("GameState").GetComponent<GameToChange>());
        // LoadGameLevel, started by name, waits 0.2 s twice before it loads the target.
        Seconds(0.35f);
        Assert.Equal(new[] { "GameLobby", "GameToChange" }, Engine.LoadedScenes);
        Seconds(0.1f);
        Assert.Equal(new[] { "GameLobby", "GameToChange", "GameTitle" }, Engine.LoadedScenes);
        Assert.Null(FindAny<GameToChange>());
        NoScriptExceptions();
    }

    [Fact]
    public void InvokeAndDontDestroyOnLoadThroughGameTitle()
    {
        SceneManager.LoadScene("GameTitle");
        Frames();
        // NextScene runs by name 0.5 s after Start, not before.
        Seconds(0.45f);
        Assert.Empty(Engine.Components<AutoFade>());
        Seconds(0.1f);
        AutoFade fade = Engine.Components<AutoFade>().Single();
        Assert.True(fade.m_Fading);
        // AutoFade's coroutine survives the two loads it makes.
        Seconds(1f);
        Assert.Equal(new[] { "GameTitle", "GameToChange", "GameLobby" }, Engine.LoadedScenes);
        Assert.Same(fade, Engine.Components<AutoFade>().Single());
        Assert.False(fade.m_Fading);
        NoScriptExceptions();
    }

    [Fact]
    public void SendMessageReachesPrivateReceivers()
    {
        BootTests.Returning();
        GameLobby game = EnterLobby();
        GameObject[] panels = Field<GameObject[]>(game.panelLobby, "m_panel");
        GameObject book = panels[(int)UIPanelLobby.eTab.Book];
        // EnablePanel's SendMessage("Show") reaches UIPanelBook's private Show, which fills the catalogue.
        Click(Field<GameObject>(game.panelLobby, "m_btnBook"));
        Assert.Equal(StaticData.WeaponTable.Instance.GetInfo.Count, book.GetComponentsInChildren<UIPanelBookContent>().Length);
        // A clip event the engine raises reaches OnceAnimation's private EndAnimation; its next Update hides the effect.
        game.panelLobby.ActiveReinforceFailed();
        GameObject fx = Field<GameObject>(game.panelLobby, "m_obReinforceFailed");
        Frames();
        Assert.True(fx.activeSelf);
        fx.SendMessage("EndAnimation", new EasyMotion2D.SpriteAnimationEvent());
        Frames();
        Assert.False(fx.activeSelf);
        NoScriptExceptions();
    }

    [Fact]
    public void PlayerPrefsAreKeptInTheFileAcrossAReload()
    {
        Define._gemCount.Int = 321;
        Define._coin = new BigInteger("9876543");
        Define._weapon.SetAt(0, 7L << 56 | 3L << 48);
        BootTests.Returning();
        Define._enablesound = false;
        Define._language = 1;
        Define.Instance.save_option();
        // A new process: the stand-in forgets what it holds in memory and reads the file again.
        typeof(PlayerPrefs).GetField("data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Define._gemCount.Int = 0;
        Define._coin = 0;
        Define._weapon.SetAt(0, 0);
        Define._enablesound = true;
        Define._language = 0;
        GameLobby game = EnterLobby();
        Assert.Equal("321", Field<UILabel>(game.panelLobby, "m_strGem").text);
        Assert.Equal("9.8B", Field<UILabel>(game.panelLobby, "m_strCoin").text);
        Assert.Equal(7, StaticData.iWeapon.GetIdnr(0));
        Assert.Equal(3, StaticData.iWeapon.GetLv(0));
        Assert.False(Define._enablesound);
        Assert.Equal("Korean", Localization.language);
        NoScriptExceptions();
    }
}

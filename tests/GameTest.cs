using System;
using System.IO;
using System.Linq;
using GameDefine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh stand-in world: no objects, empty PlayerPrefs, time 0, Define's statics read afresh.
public abstract class GameTest : IDisposable
{
    static GameServer s_server;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "tests-playerprefs-" + Environment.ProcessId + ".json"));
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Engine.Log = s => { };
        Engine.Reset();
        // The game's own singletons and statics start afresh, as on a new launch.
        typeof(Server).GetField("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(MissionManager).GetField("m_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        UIPanelAdventureStart._Ranking = new AntiHackInt(int.MaxValue);
        UIPanelSelectStage._LastSelectIndex = UIPanelSelectStage._LastSelectStage = -1;
        GamePlay._SelectWorld = 0;
        GameToChange.m_to_idx = "GameLogo";
        Define.m_timerAdMobShow = 0f;
        UnityEngine.Random.InitState(0);
        GameLogo._arrGameMoreInfos.Clear();
        Define.Instance.read_option();
        Define.Instance.read_information();
    }

    public virtual void Dispose() { }

    // The game's server stand-in, started once on a free loopback port; GAME_SERVER points the code's hosts at it.
    protected static GameServer StartServer()
    {
        if (s_server == null) s_server = GameServer.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER", s_server.Host);
        return s_server;
    }

    protected static void Frames(int n = 1) { Engine.Step(n); }
    protected static void Seconds(float s) { Engine.RunSeconds(s); }

    // Loads a scene as SceneManager does at the end of a frame, then runs frames until its scripts have started.
    protected static void LoadScene(string name, float seconds = 1f)
    {
        SceneManager.LoadScene(name);
        Engine.Step(1);
        Engine.RunSeconds(seconds);
    }

    // The lobby as a player reaches it (the scene's Awake, Start and first per-second update).
    protected static GameLobby EnterLobby()
    {
        LoadScene("GameLobby", 2f);
        return GameLobby.Instance;
    }

    protected static T Find<T>() where T : Component { return Engine.Components<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy); }
    protected static T FindAny<T>() where T : Component { return Engine.Components<T>().FirstOrDefault(); }

    // A tap as NGUI's camera delivers it: only to an active object whose collider is on, as the OnClick message.
    protected static bool Click(GameObject go, int frames = 1)
    {
        Collider collider = go.GetComponent<Collider>();
        bool accepted = go.activeInHierarchy && (collider == null || collider.enabled);
        if (accepted) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Step(frames);
        return accepted;
    }

    protected static T Field<T>(object owner, string name)
    {
        for (Type t = owner.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(owner);
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    protected static string Text(object owner, string label) { return Field<UILabel>(owner, label).text; }

    protected static void NoScriptExceptions() { Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions)); }
}

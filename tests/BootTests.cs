using System.Linq;
using GameDefine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void J01_BootReachesTheLobbyWithTheServersMoreGamesListAndFlags()
    {
        GameServer server = StartServer();
        Define._minigameCount.SetAt(0, 2);
        Define._lastConnectedTime = System.DateTime.Now.AddDays(-1).ToBinary();
        Define.Instance.save_information("Ay");
        Define.Instance.save_information("Ci");
        SceneManager.LoadScene(0);
        for (int i = 0; i < 300 && !Engine.LoadedScenes.Contains("GameLobby"); i++) Frames();
        Assert.Equal(new[] { "GameToChange", "GameLogo", "GameToChange", "GameLobby" }, Engine.LoadedScenes);
        Assert.Contains("resourceversioncheck", server.Requests);
        Assert.Equal(new[] { "Tiny Miner", "Sky Fisher" }, GameLogo._arrGameMoreInfos.Select(g => g.Title));
        Assert.True(Define._isEnableBanner && Define._isEnableVideo);
        Assert.Equal(0, Define._minigameCount.At(0));
        Assert.Equal("2.42", PlayerPrefs.GetString("Az"));
        Seconds(2);
        NoScriptExceptions();
    }
}

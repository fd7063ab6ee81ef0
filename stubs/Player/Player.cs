// Stand-in for the Unity player (not rebuilt): starts the game's server stand-in on a free loopback port,
// loads build scene 0 and runs frames until the lobby has run for a while, printing each scene loaded and
// each script exception, then the texts of the active labels.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Player
{
    static int Main(string[] args)
    {
        using (GameServer server = GameServer.Start())
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Host);
            float seconds = args.Length > 0 ? float.Parse(args[0]) : 5f;
            SceneManager.LoadScene(0);
            for (int i = 0; i < 60 * 30 && !Engine.LoadedScenes.Contains("GameLobby"); i++)
                Engine.Step();
            Engine.RunSeconds(seconds);
            Console.WriteLine("Active labels:");
            foreach (UILabel label in Engine.Components<UILabel>().Where(l => l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text)))
                Console.WriteLine("  " + label.name + ": " + label.text);
            Console.WriteLine(Engine.Exceptions.Count + " script exceptions");
        }
        return 0;
    }
}

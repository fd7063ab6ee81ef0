// Stand-in for the game's server (not rebuilt): the resource check, game data save and load kept per
// PlayerGameID, the purchase record, and a purchase verify that always refuses. Plain HTTP on 127.0.0.1;
// requests and replies go through the game's own AES (Define.AES_Encrypt / AES_Decrypt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using GameDefine;

public class GameServer : IDisposable
{
    readonly HttpListener m_listener = new HttpListener();
    readonly Dictionary<string, string> m_gameData = new Dictionary<string, string>();
    public int Port { get; private set; }
    public string Host { get { return "127.0.0.1:" + Port; } }
    public List<string> Requests = new List<string>();
    public List<string> Purchases = new List<string>();  // "os productid receipt" of each recorded purchase

    public static GameServer Start(int port = 0)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        GameServer server = new GameServer { Port = port };
        server.m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.m_listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
        return server;
    }

    void Serve()
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = m_listener.GetContext(); } catch { return; }
            string reply;
            try { reply = Define.AES_Encrypt(Answer(ctx.Request)); }
            catch (Exception e) { reply = ""; ctx.Response.StatusCode = 500; Console.Error.WriteLine("GameServer: " + e.Message); }
            byte[] body = System.Text.Encoding.UTF8.GetBytes(reply);
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }

    string Answer(HttpListenerRequest request)
    {
        string path = request.Url.AbsolutePath.Trim('/');
        var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
        lock (Requests) Requests.Add(path);
        switch (path)
        {
            case "resourceversioncheck":
                string games = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameLinker.json"));
                return "{\"result\":\"true\",\"banner\":\"true\",\"video\":\"true\",\"GameLinker\":" + games + "}";
            case "savegamedata":
            case "loadgamedata":
                JsonElement msg = JsonDocument.Parse(Define.AES_Decrypt(form["MSG"].Replace(" ", "+"))).RootElement;
                string id = msg.GetProperty("PlayerGameID").GetString();
                lock (m_gameData)
                {
                    if (path == "savegamedata")
                    {
                        m_gameData[id] = msg.GetProperty("GameData").GetString();
                        return "{\"result\":1}";
                    }
                    string data;
                    if (!m_gameData.TryGetValue(id, out data)) return "{\"result\":0}";
                    return JsonSerializer.Serialize(new Dictionary<string, object> { { "result", 1 }, { "GameData", data } });
                }
            case "recordpurchase":
                lock (Purchases) Purchases.Add(string.Join(" ", form["os"], form["productid"], form["receipt"]));
                return "{\"result\":\"true\"}";
            case "verifyinapppurchasenew":
                return "{\"result\":\"false\"}";
        }
        return "{\"result\":0}";
    }

    public void Dispose() { m_listener.Close(); }

    static void Main(string[] args)
    {
        using (GameServer server = Start(args.Length > 0 ? int.Parse(args[0]) : 0))
        {
            Console.WriteLine("GameServer on " + server.Host + " (set GAME_SERVER=" + server.Host + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

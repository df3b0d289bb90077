// Points every server address the client names at the servers' stand-in on this machine, as
// written in data/settings.json, e.g. {"host":"127.0.0.1","httpPort":18080,"tcpPort":18081}.
using System;
using System.IO;
using System.Text.Json;

public static class ServerSettings
{
    /// <summary>
    /// Defaults that hold until Apply runs; Apply replaces all three with the values from the
    /// settings file.
    /// </summary>
    public static string Host = "127.0.0.1";
    public static int HttpPort = 18080;
    public static int TcpPort = 18081;

    public static string HttpRoot
    {
        get { return "http://" + Host + ":" + HttpPort; }
    }

    /// <summary>
    /// Must run before the client reads any of the addresses set here. A missing file, a missing
    /// property or a port that is not an integer throws, and every assignment after that point is
    /// skipped.
    /// </summary>
    public static void Apply()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "data", "settings.json");
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
        {
            JsonElement root = doc.RootElement;
            Host = root.GetProperty("host").GetString();
            HttpPort = root.GetProperty("httpPort").GetInt32();
            TcpPort = root.GetProperty("tcpPort").GetInt32();
        }

        // Each address is built after parsing, so the file's values reach all of them; the game
        // server's default address takes the host and TCP port as they are.
        DataDef.CenterUrl = HttpRoot + "/center";
        LogonWelleVel.AccountUrl = HttpRoot;
        SdkDataBase data = Singleton<SdkInterface>.Instance().Data;
        data.ServerListUrl = HttpRoot + "/info.php";
        data.WanGameServerDefaultIp = Host;
        data.WanGameServerDefaultPort = TcpPort;
    }
}

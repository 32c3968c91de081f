using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>The visitor server stand-in, started once on a free loopback port for all tests.</summary>
public sealed class VisitorServerFixture : IDisposable
{
    readonly IDisposable m_Server;

    public VisitorServerFixture()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Server = VisitorServer.Start(Port);
    }

    public int Port { get; }
    public string ConfigUrl { get { return "http://127.0.0.1:" + Port + "/config"; } }

    public void Dispose()
    {
        m_Server.Dispose();
    }
}

[CollectionDefinition("server")]
public sealed class ServerCollection : ICollectionFixture<VisitorServerFixture> { }

/// <summary>
/// Runs the start program as a user does: the commands go to its input, its console is returned.
/// Each run is a fresh start of the game on the given persistent data folder.
/// </summary>
public static class Player
{
    public static string NewDataFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static string Run(VisitorServerFixture server, string dataFolder, string commands, string language = "C.UTF-8")
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["PERSISTENT_DATA_PATH"] = dataFolder;
        info.Environment["SDK_CONFIG_URL"] = server.ConfigUrl;
        info.Environment["LANG"] = language;
        info.Environment["LC_ALL"] = language;
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(180000), "the game did not end");
            return output;
        }
    }

    /// <summary>The last printed screen (each begins with the loading scene, which stays loaded).</summary>
    public static string LastScreen(string output)
    {
        int at = output.LastIndexOf("== SC_LoadScreen ==", StringComparison.Ordinal);
        return at < 0 ? "" : output.Substring(at);
    }
}

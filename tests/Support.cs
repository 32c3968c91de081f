using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The visitor server stand-in, started once on a free loopback port for all tests.</summary>
public static class Server
{
    static readonly Lazy<int> s_Port = new Lazy<int>(() =>
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        VisitorServer.Start(port);
        return port;
    });

    public static string ConfigUrl { get { return "http://127.0.0.1:" + s_Port.Value + "/config"; } }
}

/// <summary>
/// Runs the start program as a user does: the commands (lines, or separated by "; ") go to its
/// input, and its console is returned. Each run is a fresh start of the game on the data folder.
/// </summary>
public static class Player
{
    public static string NewDataFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static string Run(string dataFolder, string commands, string language = "C.UTF-8")
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["PERSISTENT_DATA_PATH"] = dataFolder;
        info.Environment["SDK_CONFIG_URL"] = Server.ConfigUrl;
        info.Environment["LANG"] = language;
        info.Environment["LC_ALL"] = language;
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(300000), "the game did not end");
            Assert.DoesNotContain("Exception:", output);
            return output;
        }
    }

    /// <summary>The last printed screen and what came after it (each screen begins with the loading scene, which stays loaded).</summary>
    public static string LastScreen(string output)
    {
        int at = output.LastIndexOf("== SC_LoadScreen ==", StringComparison.Ordinal);
        return at < 0 ? "" : output.Substring(at);
    }
}

/// <summary>
/// The game started in this process, once, through the start program's own scenes, for the tests
/// that call the game's classes directly. The engine is one per process, so these tests share it.
/// </summary>
public sealed class GameFixture
{
    public readonly string DataFolder = Player.NewDataFolder();

    public GameFixture()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataFolder);
        Environment.SetEnvironmentVariable("SDK_CONFIG_URL", Server.ConfigUrl);
        Scenes.Register();
        Application.LoadLevel(0);
        Engine.Run(5f);
    }

    /// <summary>Runs start program commands (separated by "; ") in this process.</summary>
    public void Do(string commands)
    {
        foreach (string line in commands.Split("; "))
            Program.Execute(line.Trim());
    }
}

[CollectionDefinition("game")]
public sealed class GameCollection : ICollectionFixture<GameFixture> { }

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as a player does: the host in its own process, fed commands, its output returned.
public static class HostRun
{
    // The game server's address as the game knows it: the lobbyServerAddress of ProjectConfig, read as the host reads it.
    public static readonly string Lobby = new Uri((string)JToken.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "ProjectConfig*.json").First())).SelectToken("$..lobbyServerAddress")).GetLeftPart(UriPartial.Authority) + "/";

    // The game's server for a test: held on the address the game knows (the host's own then fails to bind and the game talks to this one).
    public static T WithServer<T>(Func<GameServer.Server, T> run)
    {
        GameServer.Server server = null;
        // Start throws HttpListenerException while the address is still taken; each try waits 200
        // ms, and the 101st failure gets past the filter and fails the test, after about 20 s in
        // all.
        for (int i = 0; server == null; i++)
        {
            try
            {
                server = GameServer.Server.Start(Lobby);
            }
            catch (HttpListenerException) when (i < 100)
            {
                Thread.Sleep(200);
            }
        }
        try
        {
            return run(server);
        }
        finally
        {
            // Stopped in finally so the address is free for the next test even when run throws.
            server.Stop();
        }
    }

    public static string CheatsPrefs()
    {
        string prefs = NewPrefsDir();
        File.WriteAllText(Path.Combine(prefs, "prefs.json"), "{\"Cheats\":1}");
        return prefs;
    }

    public static string NewPrefsDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Play(string commands, string prefsDir = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory
        };
        // A fresh directory per run unless one is given, so saves never carry over between runs by
        // accident.
        info.Environment["UNITY_PREFS_DIR"] = prefsDir ?? NewPrefsDir();
        using (Process process = Process.Start(info))
        {
            // Stderr is read in the background before stdin is written, because reading both pipes
            // one after the other can hang once the unread pipe's buffer fills.
            System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
            // ";" separates commands, and "quit" is appended so the host ends after the last one.
            process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(120000), "the host did not end");
            // Stderr is appended after all of stdout, so a check can find text from either but not
            // their order.
            return output + error.Result;
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the host (the game's scene, as the program itself joins it) on a script of commands and
/// returns what it printed. Each run gets its own persistent folder unless one is passed.
/// </summary>
public static class HostRun
{
    public static readonly string Root = FindRoot();
    static readonly string Config = AppContext.BaseDirectory.Contains("Release") ? "Release" : "Debug";

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.csproj")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static string NewFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "wordgame-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>The built program of a project the tests reference (host, stubs/server).</summary>
    public static string Built(string project)
    {
        return Path.Combine(Root, project, "bin", Config, "net10.0", Path.GetFileName(project) + ".dll");
    }

    public static string Run(string scene, string script, string folder = null, string server = null, string locale = null)
    {
        var psi = new ProcessStartInfo("dotnet", "\"" + Built("host") + "\" " + scene)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        psi.Environment["UNITY_PERSISTENT_DATA"] = folder ?? NewFolder();
        if (server != null)
            psi.Environment["GAME_SERVER"] = server;
        else
            psi.Environment.Remove("GAME_SERVER");
        if (locale != null)
            psi.Environment["LC_ALL"] = locale;
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
        p.StandardInput.Close();
        if (!p.WaitForExit(120000))
            p.Kill(true);
        return output.Result + err.Result;
    }
}

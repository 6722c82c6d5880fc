using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the start (play/) as a child process and types commands into it, as a person would, with
/// its own save folder and a fixed seed.
/// </summary>
public sealed class PlaySession : IDisposable
{
    readonly Process process;
    public readonly string SaveFolder;
    public readonly string Opening;

    public PlaySession(string scene = "main", string saveFolder = null, int seed = 1)
    {
        SaveFolder = saveFolder ?? TestSetup.NewSaveFolder();
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Play.dll") + "\" --seed " + seed + " " + scene)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        info.Environment[UnityEngine.Application.DataPathSetting] = SaveFolder;
        process = Process.Start(info);
        Opening = Do();
    }

    /// <summary>
    /// A save as a returning player would have it; each value is "key=value" in DMSave's keys.
    /// </summary>
    public static string SaveWith(params string[] values)
    {
        string folder = TestSetup.NewSaveFolder();
        DMSave.SaveBool(DMGameManager.HasDataKey, true);
        DMSave.SaveBool(DMGameManager.PlayedTutorialKey, true);
        foreach (string value in values)
        {
            string[] pair = value.Split('=');
            DMSave.SaveString(pair[0], pair[1]);
        }
        return folder;
    }

    /// <summary>
    /// Types the commands and returns what they printed.
    /// </summary>
    public string Do(params string[] commands)
    {
        foreach (string command in commands) process.StandardInput.WriteLine(command);
        process.StandardInput.WriteLine("wait 0");
        StringBuilder output = new StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "> wait 0") output.AppendLine(line);
        return output.ToString();
    }

    public string Show() { return Do("show"); }

    /// <summary>
    /// Waits in steps until the screen shows the pattern; returns the screens seen, or fails.
    /// </summary>
    public string WaitFor(string pattern, float seconds, float step = 0.5f)
    {
        StringBuilder seen = new StringBuilder();
        for (float waited = 0f; waited <= seconds; waited += step)
        {
            string screen = Do("wait " + step.ToString(CultureInfo.InvariantCulture), "show");
            seen.Append(screen);
            if (Regex.IsMatch(screen, pattern)) return screen;
        }
        throw new Exception("Not seen: " + pattern + "\n" + seen);
    }

    public static float Number(string screen, string pattern)
    {
        return float.Parse(Regex.Match(screen, pattern).Groups[1].Value, CultureInfo.InvariantCulture);
    }

    public static int Gold(string screen) { return (int)Number(screen, @"gold (\d+) \|"); }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(10000)) process.Kill();
        }
        process.Dispose();
    }
}

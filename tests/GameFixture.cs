// Test fixtures: one game started through the host's scene and shared by the "game" collection, and the host run as a
// child process for what needs a fresh start (save and load across starts, --testing).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

public class GameFixture : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "aquarium-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>Errors and exceptions the game logged since the last Run.</summary>
    public readonly List<string> Errors = new List<string>();
    readonly StringWriter output = new StringWriter();
    readonly Commands commands;

    public GameFixture()
    {
        EngineDriver.Reset();
        EngineDriver.EchoLog = false;
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(type + ": " + message + "\n" + stack);
        };
        Program.Start(DataDir, false);
        commands = new Commands(output);
        EngineDriver.Frames(120);
    }

    /// <summary>Runs host commands (as typed at the start) and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        Errors.Clear();
        foreach (var line in lines) commands.Execute(line);
        return output.ToString();
    }

    /// <summary>
    /// Lets the game's own timed popups come (the server's notification after 60 s, the first interstitial or teaser
    /// after 120 s; the next ones come many minutes later) and closes whatever is open, so that none lands inside a test;
    /// then folds a menu group left open, as the game starts.
    /// </summary>
    public void Settle()
    {
        for (int i = 0; i < 300 && (Time.time < 130 || !Run("screen").Contains("windows: none")); i++)
            Run("click CloseButton", "click Close", "frames 60");
        var group = Regex.Match(Run("screen"), @"(Group\w+) \[\w+\] \(opened\)");
        if (group.Success) Run("click " + group.Groups[1].Value, "frames 30");
    }

    /// <summary>Clicks a bubble-menu option, opening its group first if the option's bubble is folded away.</summary>
    public string Menu(string group, string option)
    {
        if (Run("click " + option).StartsWith("can't press")) Run("click Group" + group, "frames 30", "click " + option);
        return Run("frames 60", "screen");
    }

    public void Dispose()
    {
        EngineDriver.Quit();
        Program.Stop();
        EngineDriver.EchoLog = true;
    }
}

/// <summary>The start as a user runs it: the host program, fed commands on standard input.</summary>
public static class HostProcess
{
    public static string Run(string dataDir, string input, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(dataDir);
        foreach (var a in args) info.ArgumentList.Add(a);
        using (var p = Process.Start(info))
        {
            var stderr = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(input);
            p.StandardInput.Close();
            var stdout = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the host did not end");
            Assert.Equal(0, p.ExitCode);
            return stdout + stderr.Result;
        }
    }
}

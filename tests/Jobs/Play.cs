using System;
using System.IO;
using UnityEngine;
using Xunit;

// Drives the game as a player does: the host's scenes, frames and typed commands, each test on its own data folder.
public static class Play
{
    public static string DataFolder;

    // What the frames print to standard error: an [Exception] there fails the test.
    static readonly StringWriter sErrors = new StringWriter();

    // A new start of the program on a fresh data folder (or the same one, to resume a save).
    public static void Start(bool pSameFolder = false)
    {
        // The first call in a run always makes a folder, even when asked to resume.
        if (!pSameFolder || DataFolder == null)
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "idleshop-" + Guid.NewGuid().ToString("N"));
        }
        Engine.PersistentDataPath = DataFolder;
        Engine.Reset();
        // Errors from an earlier start are dropped, so they cannot fail this one.
        sErrors.GetStringBuilder().Clear();
        Console.SetError(sErrors);
        Program.Start();
        // Any "[Exception]" the frames printed fails the test, with the whole error log as its
        // message.
        Assert.False(sErrors.ToString().Contains("[Exception]"), sErrors.ToString());
    }

    // A new player: the intro, the privacy consent and the login, until the mall scene runs.
    public static void ToMall(bool pTutorialFinished = false)
    {
        Start();
        if (pTutorialFinished)
        {
            // Set before the first frame, so the mall starts past the tutorial.
            PlayerPrefs.SetString("TutorialFinished", "true");
        }
        // A 3 s intro, the consent, then 8 s of login until the mall runs.
        Do("wait 3", "click AcceptAndContinue", "wait 8");
    }

    // Runs the commands in order; returns what the last one printed.
    public static string Do(params string[] pCommands)
    {
        // With no commands, returns an empty string.
        string tResult = string.Empty;
        foreach (string tCommand in pCommands)
        {
            tResult = Commands.Run(tCommand);
        }
        Assert.False(sErrors.ToString().Contains("[Exception]"), sErrors.ToString());
        return tResult;
    }
}

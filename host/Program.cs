// The start: Unity's part and no more. Builds the two scenes in code, starts scene 0, then runs the player's
// commands from standard input, one a line, printing what each shows.
// Settings (environment): IDLESHOP_DATA = the persistent data folder (PlayerPrefs, the server's saved player data);
// IDLESHOP_SERVER_OFFLINE=1 and IDLESHOP_ADS_FAIL=1 are read by the stand-ins themselves.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] pArguments)
    {
        string tData = Environment.GetEnvironmentVariable("IDLESHOP_DATA");
        if (!string.IsNullOrEmpty(tData))
        {
            Engine.PersistentDataPath = Path.GetFullPath(tData);
        }
        Debug.Quiet = true;

        Start();
        Console.WriteLine("Idle Shop Empire (data: " + Engine.PersistentDataPath + ")");
        Console.WriteLine(Commands.Help);

        string tLine;
        while (!Engine.QuitRequested && (tLine = Console.ReadLine()) != null)
        {
            string tResult;
            try
            {
                tResult = Commands.Run(tLine);
            }
            catch (Exception tException)
            {
                tResult = "[Exception] " + tException;
            }
            if (!string.IsNullOrEmpty(tResult))
            {
                Console.WriteLine(tResult);
            }
        }
        if (Engine.QuitRequested)
        {
            Console.WriteLine("the game quit");
        }
        return 0;
    }

    // Registers both scenes and loads the intro (tests call this after Engine.Reset()).
    public static void Start()
    {
        Engine.RegisterScene(0, Scene0.Build);
        Engine.RegisterScene(1, Scene1.Build);
        Engine.LoadScene(0);
        Engine.Frame();
    }
}

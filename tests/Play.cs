using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game in this process the way the start program does: the scenes from Scenes.Build,
/// input fed to the engine stand-in one frame at a time, and what the last frame drew.
/// </summary>
public static class Play
{
    static Play()
    {
        string masterServer = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("MASTER_SERVER_DIR", masterServer);
        Engine.SceneBuilder = Scenes.Build;
        UnityEngine.Screen.SetResolution(1280, 720, false);
    }

    /// <summary>A fresh program: nothing left of an earlier test, the title screen drawn.</summary>
    public static void Start()
    {
        Network.Disconnect();
        foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            UnityEngine.Object.Destroy(found);
        UnityEngine.Random.InitState(1);
        Engine.LoadLevel(0);
        Engine.Frame();
    }

    public static void Click(float x, float y) { Engine.Click(x, y); Engine.Frame(); }
    public static void Move(float x, float y) { Engine.MoveMouse(x, y); Engine.Frame(); }
    public static void Key(string key) { Engine.PressKey(key); Engine.Frame(); }
    public static void Type(string text) { Engine.Type(text); Engine.Frame(); }
    public static void RightDown(float x, float y) { Engine.PressButton(1, x, y); Engine.Frame(); }
    public static void RightUp() { Engine.ReleaseButton(1); Engine.Frame(); }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }

    public static string Screen() { return Engine.DescribeScreen(); }

    /// <summary>From the title screen: a character of that class, then a hosted game on stage 1.</summary>
    public static void Host(string name, string className)
    {
        Start();
        ToServerList(name, className);
        Click(640, 455);            // Start New Server
        Wait(1);
        Click(690, 172);            // server name field
        Type("Duo");
        Click(865, 285);            // Start Server
        Wait(0.5f);
    }

    /// <summary>From the title screen, a character of that class, on to the server list.</summary>
    public static void ToServerList(string name, string className)
    {
        Click(640, 390);            // Start Game
        Wait(1);
        Click(460, 425);            // Create Character
        Wait(1);
        Click(690, 132);            // name field
        Type(name);
        Click(465, ClassButtonY(className));
        Click(865, 425);            // Create
        Wait(1);
        Click(865, 425);            // Play
        Wait(1);
    }

    private static float ClassButtonY(string className)
    {
        switch (className)
        {
            case "Reaper": return 190;
            case "Assassin": return 240;
            case "Guardian": return 290;
            default: return 340;
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds scene 0, runs frames of a fixed 1/60 s and feeds them the
/// commands read from standard input, one line each. Only `screen` writes to standard output.
/// </summary>
public static class Program
{
    private static readonly TimeSpan FrameTime = TimeSpan.FromSeconds(1.0 / 60.0);

    /// <summary>With EXAMPLE_REALTIME=1 frames keep running in real time while no command is waiting.</summary>
    private static readonly bool realtime = Environment.GetEnvironmentVariable("EXAMPLE_REALTIME") == "1";

    /// <summary>In real time a frame is due every FrameTime of this clock, whatever the frames cost.</summary>
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static TimeSpan nextFrame;

    public static int Main()
    {
        Engine.SceneBuilder = Scenes.Build;
        Screen.SetResolution(1280, 720, false);
        Engine.LoadLevel(0);
        // The engine has drawn a frame before anyone can type, so a first `screen` shows the title.
        RunFrame();

        if (realtime)
        {
            RunInRealTime();
        }
        else
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) Run(line);
        }
        Exit();
        return 0;
    }

    /// <summary>Standard input is read on its own thread so that frames go on while it blocks.</summary>
    private static void RunInRealTime()
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();

        while (!lines.IsCompleted)
        {
            string line;
            if (lines.TryTake(out line, UntilNextFrame())) Run(line);
            else if (!lines.IsCompleted) RunFrame();
        }
    }

    private static void RunFrame()
    {
        Engine.Frame();
        if (Engine.QuitRequested) Exit();
        // After a stall of more than a quarter second the clock moves on rather than rushing frames.
        nextFrame += FrameTime;
        if (clock.Elapsed - nextFrame > TimeSpan.FromSeconds(0.25)) nextFrame = clock.Elapsed;
    }

    private static TimeSpan UntilNextFrame()
    {
        TimeSpan wait = nextFrame - clock.Elapsed;
        return wait > TimeSpan.Zero ? wait : TimeSpan.Zero;
    }

    private static void Exit()
    {
        Console.Out.Flush();
        Environment.Exit(0);
    }

    /// <summary>One command: its input goes into the next frame, which runs at once.</summary>
    private static void Run(string line)
    {
        line = line.TrimEnd('\r', '\n').TrimStart();
        if (line.Trim().Length == 0) return;
        int frames;
        bool waiting;
        try
        {
            frames = Feed(line, out waiting);
        }
        catch (FormatException e)
        {
            Console.Error.WriteLine(e.Message + ": " + line);
            return;
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message + ": " + line);
            return;
        }
        for (int i = 0; i < frames; i++)
        {
            if (realtime && waiting) Thread.Sleep(UntilNextFrame());
            RunFrame();
        }
    }

    /// <summary>Hands the command's input to the engine; returns how many frames to run then.</summary>
    private static int Feed(string line, out bool waiting)
    {
        waiting = false;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? string.Empty : line.Substring(space + 1);
        string[] words = argument.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

        switch (command)
        {
            case "click":
                Expect(words, 2, "click X Y");
                Engine.Click(Number(words[0]), Number(words[1]));
                return 1;
            case "rdown":
                Expect(words, 2, "rdown X Y");
                Engine.PressButton(1, Number(words[0]), Number(words[1]));
                return 1;
            case "rup":
                Expect(words, 0, "rup");
                Engine.ReleaseButton(1);
                return 1;
            case "move":
                Expect(words, 2, "move X Y");
                Engine.MoveMouse(Number(words[0]), Number(words[1]));
                return 1;
            case "key":
                Expect(words, 1, "key K");
                Engine.PressKey(words[0]);
                return 1;
            case "type":
                Engine.Type(argument);
                return 1;
            case "wait":
                Expect(words, 1, "wait S");
                waiting = true;
                return Math.Max(0, (int)Math.Round(Number(words[0]) * 60.0, MidpointRounding.AwayFromZero));
            case "screen":
                Expect(words, 0, "screen");
                Console.Out.Write(Engine.DescribeScreen());
                Console.Out.Flush();
                return 0;
        }
        throw new FormatException("unknown command");
    }

    private static void Expect(string[] words, int count, string usage)
    {
        if (words.Length != count) throw new FormatException("usage: " + usage);
    }

    private static float Number(string word)
    {
        return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}

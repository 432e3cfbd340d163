/*
 * These xUnit tests drive the title menu through the in-process Play helper: they click at screen
 * coordinates, wait game time and search Play.Screen()'s text dump for button and label entries.
 * The exit test instead runs Example.dll as its own process and sends it a click command on
 * standard input. The server-list test writes host files into the MASTER_SERVER_DIR folder before
 * a refresh and deletes them in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartGameFadesToTheCharacterScreen()
    {
        Play.Start();
        Assert.Contains("button \"Start Game\"", Play.Screen());
        Assert.Contains("button \"Exit\"", Play.Screen());

        Play.Click(640, 390);
        Play.Wait(0.25f);
        // A quarter second after the click, the dump shows alpha 0.5; by one second in total, the
        // title buttons are gone and the character screen is up.
        Assert.Contains("alpha 0.5", Play.Screen());
        Play.Wait(0.75f);
        Assert.DoesNotContain("Start Game", Play.Screen());
        Assert.Contains("button \"Create Character\"", Play.Screen());
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        // The dll path is quoted so that a base directory containing spaces stays a single
        // argument.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        using (Process program = Process.Start(start))
        {
            program.StandardInput.WriteLine("click 640 462");
            program.StandardInput.Flush();
            // The program gets ten seconds to exit. It is killed before the assert so that a hung
            // program does not outlive a failed test.
            bool ended = program.WaitForExit(10000);
            if (!ended) program.Kill();
            Assert.True(ended);
        }
    }

    [Fact]
    public void OptionsBackAndCloseReturnToTheTitle()
    {
        Play.Start();
        Play.Click(640, 534);       // Options
        Play.Wait(1);
        Assert.DoesNotContain("Start Game", Play.Screen());
        Assert.Contains("button \"Back\"", Play.Screen());

        Play.Click(640, 673);       // Back
        Play.Wait(1);
        Assert.Contains("button \"Start Game\"", Play.Screen());

        Play.Click(640, 534);
        Play.Wait(1);
        Play.Click(1270, 10);       // the small close button
        Play.Wait(1);
        Assert.Contains("button \"Start Game\"", Play.Screen());
        Assert.DoesNotContain("button \"Back\"", Play.Screen());
    }

    [Fact]
    public void ACreatedCharacterIsShownAndHostedWithItsBuild()
    {
        Play.Start();
        Play.Click(640, 390);       // Start Game
        Play.Wait(1);
        Play.Click(460, 425);       // Create Character
        Play.Wait(1);
        Play.Click(465, 240);       // Assassin
        // Create with the name still empty must leave the Create button on screen, so nothing is
        // made without a name.
        Play.Click(865, 425);       // Create, with no name
        Play.Wait(1);
        Assert.Contains("button \"Create\"", Play.Screen());

        Play.Click(690, 132);
        Play.Type("Ayla");
        Play.Click(865, 425);
        Play.Wait(1);
        string selection = Play.Screen();
        foreach (string label in new[] { "Ayla", "Assassin", "Str 5", "Dex 40", "Agi 20", "Vit 1", "Luk 20" })
            Assert.Contains("label \"" + label + "\"", selection);

        Play.Click(865, 425);       // Play
        Play.Wait(1);
        Assert.Contains("button \"Join Game\"", Play.Screen());

        Play.Click(640, 455);       // Start New Server
        Play.Wait(1);
        Play.Click(690, 172);
        Play.Type("Duo");
        Play.Click(865, 285);
        Play.Wait(0.5f);
        StatHolder player = LumiaCore.Player.GetComponent<StatHolder>();
        Assert.Equal("Ayla", player.Name);
        // The expected numbers follow the Str, Dex, Agi, Vit, Luk labels checked on the selection
        // screen: 5, 40, 20, 1, 20.
        Assert.Equal(new[] { 5, 40, 20, 1, 20 }, new[] { player.Strength, player.Dexterity, player.Agility, player.Vitality, player.Luck });
        Assert.IsType<Shadowstep>(PlayerHandler.PlayerClassSkill);
        Assert.Contains("texture ShadowSurge (770, 620, 128, 128)", Play.Screen());
    }

    [Fact]
    public void TheServerListShowsRunningHostsThatAreNotFull()
    {
        Play.Start();
        string folder = Environment.GetEnvironmentVariable("MASTER_SERVER_DIR");
        // The test's own process id is live, so the Open and Full hosts count as running, while
        // int.MaxValue is not expected to be a process id, so Gone should be dropped.
        int running = Process.GetCurrentProcess().Id;
        try
        {
            WriteHost(folder, 1, "Open", 2, running);
            // Full has 4 players against a limit of 4, so it must not be listed, while Open shows
            // as 2/4.
            WriteHost(folder, 2, "Full", 4, running);
            WriteHost(folder, 3, "Gone", 1, int.MaxValue);
            Play.ToServerList("Ayla", "Reaper");
            Play.Click(327, 455);   // Refresh
            Play.Wait(0.6f);
            string list = Play.Screen();
            Assert.Contains("button \"Open (selected)\"", list);
            Assert.Contains("button \"2/4 (selected)\"", list);
            Assert.DoesNotContain("Full", list);
            Assert.DoesNotContain("Gone", list);
            foreach (string button in new[] { "Refresh", "Join Game", "Start New Server", "Back" })
                Assert.Contains("button \"" + button + "\"", list);

            WriteHost(folder, 4, "Second", 1, running);
            Play.Click(327, 455);   // Refresh
            Play.Wait(0.6f);
            // After the second refresh, the Second host takes this row, and selecting it shows
            // 1/4.
            Play.Click(400, 95);    // its row
            Assert.Contains("button \"1/4 (selected)\"", Play.Screen());
            File.Delete(Path.Combine(folder, "4.host"));
            Play.Click(327, 455);
            Play.Wait(0.6f);
            // The selected host's file was deleted and the list refreshed, so Join Game must leave
            // the list screen up.
            Play.Click(952, 455);   // Join Game, with the selected row gone
            Play.Wait(1);
            Assert.Contains("button \"Join Game\"", Play.Screen());

            Play.Click(640, 455);   // Start New Server
            Play.Wait(1);
            Assert.Contains("label \"Server Name:\"", Play.Screen());
            Play.Click(865, 347);   // its Back
            Play.Wait(1);
            Play.Click(952, 510);   // the list's Back
            Play.Wait(1);
            Assert.Contains("button \"Create Character\"", Play.Screen());
        }
        finally
        {
            // All four files are deleted even if an assert failed midway; File.Delete does not
            // throw when the file is already gone.
            foreach (int port in new[] { 1, 2, 3, 4 }) File.Delete(Path.Combine(folder, port + ".host"));
        }
    }

    /// <summary>A host entry as a program registers it: type, name, players, limit, address, process.</summary>
    private static void WriteHost(string folder, int port, string name, int players, int processId)
    {
        Directory.CreateDirectory(folder);
        // The port names the file and ends the address. The fixed 4 is the player limit, so a host
        // holding 4 players counts as full.
        File.WriteAllLines(Path.Combine(folder, port + ".host"),
            new[] { "AccessLumia", name, players.ToString(), "4", "127.0.0.1:" + port, processId.ToString() });
    }
}

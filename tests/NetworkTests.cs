using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Hosting in this process, and joining with start programs run beside it (one peer per
/// process, since the engine's state is static).
/// </summary>
public class NetworkTests
{
    [Fact]
    public void HostingNeedsANameThenStartsStage1()
    {
        Play.Start();
        Play.ToServerList("Ayla", "Reaper");
        Play.Click(640, 455);       // Start New Server
        Play.Wait(1);
        Play.Click(865, 285);       // Start Server, with no name
        Play.Wait(0.5f);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.Contains("label \"Server Name:\"", Play.Screen());

        Play.Click(690, 172);
        Play.Type("Duo");
        Play.Click(865, 285);
        Play.Wait(0.5f);
        Assert.Equal(NetworkPeerType.Server, Network.peerType);
        MasterServer.RequestHostList("AccessLumia");
        Assert.Contains(MasterServer.PollHostList(), host => host.gameName == "Duo" && host.connectedPlayers == 1);
        string game = Play.Screen();
        Assert.Contains("label \"Entering Stage 1\"", game);
        Assert.Contains("label \"Ayla\"", game);
        Assert.Contains("object Player(Clone) at (640, 360)", game);
        Assert.Contains("object Room", game);
        Assert.Contains("object Blubb(Clone)", game);
        Assert.Contains("label \"Blubbs defeated 0/10\"", game);
        Assert.Contains("label \"Blub the Almighty defeated 0/1\"", game);
    }

    /// <summary>
    /// Two start programs: the second lists and joins the first one's game, both see each other,
    /// chat reaches the other, and when the host quits the joiner is sent back to the title.
    /// </summary>
    [Fact]
    public void TwoProgramsJoinChatAndPart()
    {
        Play.Start();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-duo-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            using (Peer ayla = new Peer(folder, Sleep))
            using (Peer bren = new Peer(folder, Sleep))
            {
                ayla.Send(ToServerList("Ayla", 240));
                ayla.Send("click 640 455", "wait 0.6", "click 690 172", "type Duo", "click 865 285", "wait 0.5");
                bren.Send(ToServerList("Bren", 290));
                string list = bren.Refresh("Duo");
                Assert.Contains("button \"1/4 (selected)\"", list);

                bren.Send("click 952 455");
                string joined = bren.WaitFor("label \"Ayla\"");
                Assert.Contains("object Player(Clone)Remote", joined);
                Assert.Contains("object Room", joined);
                Assert.Matches(@"object (?:Blubb|Scorpcrab|Battlerawr)\(Clone\)", joined);
                Assert.Contains("texture partyhpbar", joined);
                string host = ayla.WaitFor("label \"Bren has entered the game. Monsters have grown stronger.\"");
                Assert.Contains("label \"Bren\"", host);
                Assert.Contains("texture partyhpbar", host);
                Assert.Contains("object Player(Clone)Remote", host);

                Match enemy = Regex.Match(joined, @"object (?:Blubb|Scorpcrab|Battlerawr)\(Clone\) at \((\d+), (\d+)\)");
                bren.Send("move " + enemy.Groups[1].Value + " " + (int.Parse(enemy.Groups[2].Value) - 20));
                string hovered = bren.WaitFor("texture HostileTarget (608, 101, 64, 32)");
                Assert.Matches("label \"[^\"]+\" \\(540, 100", hovered);

                bren.Send("key return", "type hello from Bren", "key return");
                ayla.WaitFor("label \"Bren: hello from Bren\"");
                ayla.Send("key return", "type hi Bren", "key return");
                bren.WaitFor("label \"Ayla: hi Bren\"");

                ayla.Send("key escape", "wait 0.2", "click 640 292");     // System window, Quit
                bren.WaitFor("label \"Disconnected from Server.\"");
                Stopwatch away = Stopwatch.StartNew();
                bren.WaitFor("button \"Start Game\"");
                Assert.InRange(away.Elapsed.TotalSeconds, 4, 8);
            }
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// A player who joins late gets what was kept for him in the order it was sent (the stage,
    /// the host's player and then its stats, a kill and its quest count) before anything newer
    /// (the killed enemy's state, the stronger monsters); leaving undoes the join on the host.
    /// </summary>
    [Fact]
    public void AJoinerGetsTheBufferedPastFirstAndLeavesCleanly()
    {
        Play.Host("Ayla", "Assassin");
        Play.Wait(1.5f);
        GameObject blubb = InSight(EnemyName.Blubb);
        blubb.GetComponent<StatHolder>().CurrentHP = 0;
        Play.Wait(0.1f);
        string before = Play.Screen();
        Assert.Contains("label \"Blubbs defeated 1/10\"", before);
        StatHolder scorpcrab = LumiaCore.EnemyList.Find(e => e.GetComponent<AIControllerScript>().EnemyName == EnemyName.Scorpcrab).GetComponent<StatHolder>();
        int hitPoints = scorpcrab.HP;

        using (Peer bren = new Peer(Environment.GetEnvironmentVariable("MASTER_SERVER_DIR"), Pump))
        {
            bren.Join("Bren", 290);
            bren.WaitFor("label \"Ayla\"");
            string joined = bren.WaitFor("label \"Blubbs defeated 1/10\"");
            Assert.DoesNotContain("texture ExpBar (185, 616, 0, 16)", joined);
            Assert.Equal(Count(before, "object Blubb(Clone)"), Count(joined, "object Blubb(Clone)"));
            Assert.DoesNotContain("not found during lookup", bren.Errors);
            PumpUntil(() => Play.Screen().Contains("label \"Bren has entered the game. Monsters have grown stronger.\""));
            Assert.True(scorpcrab.HP > hitPoints);

            bren.Send("key escape", "wait 0.2", "click 640 292");
            PumpUntil(() => LumiaCore.PlayerList.Count == 1);
            Play.Wait(0.1f);
            Assert.DoesNotContain("Remote", Play.Screen());
            Assert.DoesNotContain("label \"Bren\"", Play.Screen());
            Assert.Equal(hitPoints, scorpcrab.HP);
        }
    }

    /// <summary>
    /// The joiner's spawn flash shows here too (All); he asks the server for the host's stage
    /// (Server) and is sent there alone (a NetworkPlayer target); the host's kill falls at once
    /// here and there (All), its quest count and experience are counted here once and reach the
    /// joiner (OthersBuffered); the host's chat line reaches the other player only (Others).
    /// </summary>
    [Fact]
    public void RpcModesReachTheRightPeers()
    {
        Play.Host("Ayla", "Assassin");
        PlayerHandler.TransportPlayerToLevelStart(1);
        Play.Wait(3);
        GameObject prey = InSight(EnemyName.Blablubb);
        Vector3 point = Camera.main.WorldToScreenPoint(prey.transform.position);
        string preyOnScreen = string.Format("object {0} at ({1:0}, {2:0})", prey.name, point.x, Screen.height - point.y);
        Assert.Contains(preyOnScreen, Play.Screen());
        Assert.Null(GameObject.Find("Flash(Clone)"));

        using (Peer bren = new Peer(Environment.GetEnvironmentVariable("MASTER_SERVER_DIR"), Pump))
        {
            bren.Join("Bren", 290);
            PumpUntil(() => GameObject.Find("Flash(Clone)") != null);
            bren.WaitFor("label \"Entering Stage 2\"");
            bren.WaitFor(preyOnScreen);

            prey.GetComponent<StatHolder>().CurrentHP = 0;
            Play.Wait(0.1f);
            Assert.DoesNotContain(preyOnScreen, Play.Screen());
            Assert.Contains("label \"Blablubbs defeated 1/9\"", Play.Screen());
            Assert.Equal(prey.GetComponent<StatHolder>().BaseExperience, PlayerHandler.Experience);
            string seen = bren.WaitFor("label \"Blablubbs defeated 1/9\"");
            Assert.DoesNotContain(preyOnScreen, seen);
            Assert.DoesNotContain("texture ExpBar (185, 616, 0, 16)", seen);

            Play.Key("return");
            Play.Type("hi Bren");
            Play.Key("return");
            Assert.Equal(1, Count(bren.WaitFor("label \"Ayla: hi Bren\""), "hi Bren"));
            Assert.Equal(1, Count(Play.Screen(), "hi Bren"));
        }
    }

    /// <summary>
    /// A player who joins while the host fights gets the hits and moves of the fight together with
    /// the characters they are for, and logs no error.
    /// </summary>
    [Fact]
    public void APlayerWhoJoinsDuringAFightLogsNoError()
    {
        Play.Host("Ayla", "Reaper");
        Play.Wait(1.5f);
        GameObject foe = InSight(EnemyName.Blubb);
        foe.GetComponent<StatHolder>().HP = 100000;
        Vector3 point = Camera.main.WorldToScreenPoint(foe.transform.position + Vector3.up);
        Play.Click(point.x, Screen.height - point.y);
        // Half a second of the fight at a time, so it comes in the same breath as the buffered past.
        using (Peer bren = new Peer(Environment.GetEnvironmentVariable("MASTER_SERVER_DIR"), () => { Play.Wait(0.5f); Thread.Sleep(50); }))
        {
            bren.Join("Bren", 290);
            bren.WaitFor("label \"Ayla\"");
            Assert.True(foe.GetComponent<StatHolder>().CurrentHP < foe.GetComponent<StatHolder>().HP);
            Assert.DoesNotContain("Exception", bren.Errors);
        }
    }

    /// <summary>A joined Assassin's Shadowstep puts her beside her target on the host too, and she stays there.</summary>
    [Fact]
    public void AJoinersShadowstepIsSeenByTheHost()
    {
        Play.Host("Ayla", "Reaper");
        GameObject foe = LumiaCore.EnemyList[0];
        foe.GetComponent<AIControllerScript>().enabled = false;
        Vector3 spawn = LevelHandler.GetLevel(0).PlayerSpawnPosition;
        foe.GetComponent<CharacterControllerScript>().TeleportToTargetLocation(new Vector3(spawn.x, foe.transform.position.y, spawn.z + 6), 0);
        Vector3 point = Camera.main.WorldToScreenPoint(foe.transform.position + Vector3.up);
        using (Peer bren = new Peer(Environment.GetEnvironmentVariable("MASTER_SERVER_DIR"), Pump))
        {
            bren.Join("Bren", 240);
            PumpUntil(() => LumiaCore.PlayerList.Count == 2);
            GameObject body = LumiaCore.PlayerList[1];
            bren.WaitFor("label \"Ayla\"");
            Assert.True(LumiaMath.DistanceSquared(body.transform.position, foe.transform.position) > 25);

            bren.Send(string.Format("rdown {0:0} {1:0}", point.x, Screen.height - point.y), "rup");
            PumpUntil(() => LumiaMath.DistanceSquared(body.transform.position, foe.transform.position) < 4);
            Play.Wait(1);
            Assert.True(LumiaMath.DistanceSquared(body.transform.position, foe.transform.position) < 4);
        }
    }

    /// <summary>
    /// Bren joins and quits while Dora looks on; Cora, who joins next, never saw him, yet she, Dora
    /// and the host number the characters alike: the host's deadly hit takes her down on her own
    /// screen. Her body leaves and comes back to the spawn on the host as on her screen.
    /// </summary>
    [Fact]
    public void ALeaversCharacterIsDroppedAndATakenDownJoinerComesBackAtTheSpawn()
    {
        Play.Host("Ayla", "Assassin");
        using (Peer dora = new Peer(Environment.GetEnvironmentVariable("MASTER_SERVER_DIR"), Pump))
        {
            dora.Join("Dora", 240);
            PumpUntil(() => LumiaCore.PlayerList.Count == 2);
            using (Peer bren = new Peer(Environment.GetEnvironmentVariable("MASTER_SERVER_DIR"), Pump))
            {
                bren.Join("Bren", 290);
                PumpUntil(() => LumiaCore.PlayerList.Count == 3);
                dora.WaitFor("label \"Bren\"");
                bren.Send("key escape", "wait 0.2", "click 640 292");
                PumpUntil(() => LumiaCore.PlayerList.Count == 2);
            }
            using (Peer cora = new Peer(Environment.GetEnvironmentVariable("MASTER_SERVER_DIR"), Pump))
            {
                cora.Join("Cora", 340);
                PumpUntil(() => LumiaCore.PlayerList.Count == 3);
                GameObject body = LumiaCore.PlayerList[2];
                cora.WaitFor("label \"Ayla\"");
                CombatHandler.ResolveAttack(1000000, DamageType.Physical, LumiaCore.EnemyList[0], body, CombatFlag.AlwaysHits);
                cora.WaitFor("label \"Cora was taken down.\"");
                dora.WaitFor("label \"Cora was taken down.\"");
                PumpUntil(() => body.transform.position.x == -500);
                Vector3 spawn = LevelHandler.GetLevel(0).PlayerSpawnPosition;
                PumpUntil(() => body.transform.position.x == spawn.x && body.transform.position.z == spawn.z);
                Play.Wait(1);
                Assert.Equal(body.GetComponent<StatHolder>().HP, body.GetComponent<StatHolder>().CurrentHP);
                Assert.DoesNotContain("Exception", cora.Errors);
                Assert.DoesNotContain("Exception", dora.Errors);
            }
        }
    }

    /// <summary>An enemy of that kind near the local player (so its AI runs) that the mouse can point at.</summary>
    private static GameObject InSight(EnemyName kind)
    {
        foreach (GameObject enemy in LumiaCore.EnemyList)
        {
            if (enemy.GetComponent<AIControllerScript>().EnemyName != kind || !enemy.GetComponent<AIControllerScript>().Active) continue;
            Vector3 point = Camera.main.WorldToScreenPoint(enemy.transform.position + Vector3.up);
            RaycastHit hit;
            if (point.x > 0 && point.x < Screen.width && point.y > 150 && point.y < Screen.height
                && Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit, 1000f, 1 << 9) && hit.collider.gameObject == enemy)
                return enemy;
        }
        throw new InvalidOperationException("no " + kind + " in sight");
    }

    private static string[] ToServerList(string name, int classButtonY)
    {
        return new[]
        {
            "click 640 390", "wait 0.6", "click 460 425", "wait 0.6", "click 690 132", "type " + name,
            "click 465 " + classButtonY, "click 865 425", "wait 0.6", "click 865 425", "wait 0.6",
        };
    }

    private static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    private static void Sleep() { Thread.Sleep(20); }

    /// <summary>Runs this process's game for a moment in real time, as the start program does.</summary>
    private static void Pump()
    {
        Play.Wait(0.05f);
        Thread.Sleep(50);
    }

    private static void PumpUntil(Func<bool> condition)
    {
        Stopwatch time = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(time.Elapsed.TotalSeconds < 15, "timed out; the host shows:\n" + Play.Screen());
            Pump();
        }
    }

    /// <summary>A start program in real time, sharing a host list folder: commands in, screens out.</summary>
    private sealed class Peer : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();
        private readonly StringBuilder errors = new StringBuilder();
        private readonly Action idle;

        public Peer(string masterServerFolder, Action idle)
        {
            this.idle = idle;
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            start.Environment["EXAMPLE_REALTIME"] = "1";
            start.Environment["MASTER_SERVER_DIR"] = masterServerFolder;
            process = Process.Start(start);
            process.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
            process.ErrorDataReceived += (sender, line) => { lock (errors) errors.AppendLine(line.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>What the program logged: script errors and calls for objects it does not have.</summary>
        public string Errors { get { lock (errors) return errors.ToString(); } }

        public void Send(params string[] commands)
        {
            foreach (string command in commands) process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        /// <summary>What the program's last frame drew, once the commands sent before have run.</summary>
        public string Screen()
        {
            int start;
            lock (output) start = output.Length;
            Send("screen");
            int length = start;
            Stopwatch sinceChange = Stopwatch.StartNew();
            while ((length == start || sinceChange.ElapsedMilliseconds < 100) && sinceChange.Elapsed.TotalSeconds < 15 && !process.HasExited)
            {
                idle();
                int now;
                lock (output) now = output.Length;
                if (now == length) continue;
                length = now;
                sinceChange.Restart();
            }
            lock (output) return output.ToString(start, output.Length - start);
        }

        public string WaitFor(string text)
        {
            Stopwatch time = Stopwatch.StartNew();
            string screen = Screen();
            while (!screen.Contains(text))
            {
                Assert.True(time.Elapsed.TotalSeconds < 15, "no " + text + " on the screen:\n" + screen);
                screen = Screen();
            }
            return screen;
        }

        /// <summary>On the server list: Refresh until the host of that name is listed.</summary>
        public string Refresh(string hostName)
        {
            Stopwatch time = Stopwatch.StartNew();
            while (true)
            {
                Send("click 327 455", "wait 0.6");
                string screen = Screen();
                if (screen.Contains("button \"" + hostName + " (selected)\"")) return screen;
                Assert.True(time.Elapsed.TotalSeconds < 15, "no " + hostName + " listed:\n" + screen);
            }
        }

        /// <summary>From the title screen, a character of that class joins the game "Duo".</summary>
        public void Join(string name, int classButtonY)
        {
            Send(ToServerList(name, classButtonY));
            Refresh("Duo");
            Send("click 952 455");
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }
}

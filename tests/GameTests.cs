/*
 * Plays the game through Play on one hosted session, clicking, pressing keys and waiting in
 * frames, then checks the outcome in the Play.Screen() text dump and in character and handler
 * state. The later tests call handlers such as ChainHandler, QuestHandler and ComboSequences
 * directly. The helpers isolate one Blubb by killing the rest, map world points to top-left GUI
 * points, poll a condition once per 1/60 s frame up to a time limit, and walk the player up to the
 * Blubb to fight. ProgramEnds starts the built program as its own process and feeds commands to
 * its standard input. Each test calls Play.Host before using LumiaCore.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's jobs played on one host the way the start program runs them (Play.Host, then
/// input), then the rules they rest on: chain, combo sequences, skill delays, quests, respawn.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Both read LumiaCore.Player on every access instead of holding an object, so they follow
    /// whatever it refers to at the time.
    /// </summary>
    private static GameObject Player { get { return LumiaCore.Player; } }
    private static CharacterControllerScript Controller { get { return Player.GetComponent<CharacterControllerScript>(); } }

    /// <summary>A Blubb of stage 1 put that far in front of the player; the stage's other enemies are put down.</summary>
    private static GameObject LoneBlubb(float distance)
    {
        // First throws when the stage has no Blubb. Killing every other enemy leaves this one the
        // only one to wake or fight; it keeps its own y and moves only along z.
        GameObject blubb = LumiaCore.EnemyList.First(e => e.GetComponent<StatHolder>().Name == "Blubb");
        foreach (GameObject enemy in LumiaCore.EnemyList)
            if (enemy != blubb) enemy.GetComponent<CharacterControllerScript>().Kill();
        Vector3 at = Player.transform.position;
        blubb.transform.position = new Vector3(at.x, blubb.transform.position.y, at.z + distance);
        return blubb;
    }

    /// <summary>GUI point (origin top left) of the middle of a character's body.</summary>
    private static Vector2 ScreenPoint(Vector3 position)
    {
        // WorldToScreenPoint counts y from the bottom of the screen, so y is flipped against
        // Screen.height.
        Vector3 point = Camera.main.WorldToScreenPoint(position);
        return new Vector2(point.x, UnityEngine.Screen.height - point.y);
    }

    private static void ClickOn(GameObject character)
    {
        // One unit above the position aims at the body rather than the feet.
        Vector2 point = ScreenPoint(character.transform.position + new Vector3(0, 1, 0));
        Play.Click(point.x, point.y);
    }

    private static void MoveOver(Vector3 position)
    {
        Vector2 point = ScreenPoint(position);
        Play.Move(point.x, point.y);
    }

    /// <summary>The cosine of the angle between the two directions.</summary>
    private static float Along(Vector3 a, Vector3 b)
    {
        // Normalize gives zero for near-zero vectors, so Along is 0 then. The 0.9998 threshold
        // used below allows about 1.1° between the directions.
        return Vector3.Dot(Vector3.Normalize(a), Vector3.Normalize(b));
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // The message prints each vector with one decimal, so a miss smaller than 0.05 can show
        // two equal-looking vectors.
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " is not " + actual);
    }

    private static Transform NewestCombatText()
    {
        // Takes the last CombatTextScript found; Last throws when none exists, so this is called
        // only after a hit has put text up.
        return ((CombatTextScript)UnityEngine.Object.FindObjectsOfType(typeof(CombatTextScript)).Last()).transform;
    }

    private static bool WaitUntil(Func<bool> done, float seconds)
    {
        // At most seconds × 60 frames of 1/60 s each, stopping once done is true; for 2 s that is
        // up to 120 frames. done is checked again at the end, so a condition met on the last frame
        // still counts.
        for (int frame = 0; frame < seconds * 60 && !done(); frame++) Play.Wait(1 / 60f);
        return done();
    }

    /// <summary>The player has walked up to the target and stopped there to fight.</summary>
    private static bool AtTarget(GameObject target)
    {
        // Being in range is not enough: a player still walking fails the state check.
        return Controller.MoveState == CharacterMoveState.WaitingBetweenAttacks &&
               Vector3.Distance(Player.transform.position, target.transform.position) <= Player.GetComponent<StatHolder>().Range;
    }

    /// <summary>The lone Blubb clicked and the player at it, auto-attacking.</summary>
    private static GameObject FightLoneBlubb()
    {
        // The Blubb starts 3 units ahead, out of reach, and the player is given 2 s to close in.
        Play.Host("Tess", "Reaper");
        GameObject blubb = LoneBlubb(3);
        ClickOn(blubb);
        Assert.True(WaitUntil(() => AtTarget(blubb), 2));
        return blubb;
    }

    /// <summary>Runs the start program on these commands; true when it ends by itself.</summary>
    private static bool ProgramEnds(params string[] commands)
    {
        // Runs Example.dll beside the tests with dotnet; only standard input is redirected.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true,
        };
        using (Process program = Process.Start(start))
        {
            // One command per line, flushed before waiting.
            foreach (string command in commands) program.StandardInput.WriteLine(command);
            program.StandardInput.Flush();
            // The program has ten seconds to exit on its own; otherwise it is killed so no process
            // outlives the test, and false is returned.
            bool ended = program.WaitForExit(10000);
            if (!ended) program.Kill();
            return ended;
        }
    }

    [Fact]
    public void ClickingAnEnemyWalksIntoRangeFightsAndItsDeathCounts()
    {
        Play.Host("Tess", "Reaper");
        GameObject blubb = LoneBlubb(3);
        // With HP set to 1, a single hit is expected to finish the Blubb.
        blubb.GetComponent<StatHolder>().HP = 1;
        ClickOn(blubb);
        // Clicking selects the Blubb at once: its name and the hostile-target texture show before
        // the player moves.
        Assert.Contains("label \"Blubb\" (540, 100", Play.Screen());
        Assert.Contains("texture HostileTarget (608, 101, 64, 32)", Play.Screen());
        Assert.Contains("texture ExpBar (185, 616, 0, 16)", Play.Screen());

        Assert.True(WaitUntil(() => AtTarget(blubb), 2));
        // Waits for any combat text line, which must then lie within half a unit of the Blubb
        // along z.
        Assert.True(WaitUntil(() => Play.Screen().Contains("text \""), 3));
        Assert.InRange(NewestCombatText().position.z - blubb.transform.position.z, -0.5f, 0.5f);

        Assert.True(WaitUntil(() => !blubb.GetComponent<StatHolder>().Alive, 10));
        Play.Wait(0.1f);
        // The bar widens from 0 to 3 and the kill advances the Blubb quest; with its target dead,
        // the hostile marker is gone.
        Assert.Contains("texture ExpBar (185, 616, 3, 16)", Play.Screen());
        Assert.Contains("label \"Blubbs defeated 1/10\"", Play.Screen());
        Assert.DoesNotContain("HostileTarget", Play.Screen());
    }

    [Fact]
    public void NearbyEnemiesWakeChaseAndTakeThePlayerDownWhoComesBackAtTheSpawn()
    {
        Play.Host("Tess", "Reaper");
        Vector3 spawn = Player.transform.position;
        GameObject blubb = LoneBlubb(3);
        // 150 HP lets the Blubb's hits take the player down within the 20 s below.
        Player.GetComponent<StatHolder>().CurrentHP = 150;
        Assert.True(WaitUntil(() => blubb.GetComponent<StatHolder>().MovementSpeedModifier < 0.9f, 3));   // its aggro sets its pace

        // The Blubb closes within 2 units of the spawn, where the player still stands.
        Assert.True(WaitUntil(() => Vector3.Distance(blubb.transform.position, spawn) < 2, 10));
        Assert.True(WaitUntil(() => Play.Screen().Contains("Tess was taken down."), 20));
        // While taken down, the player object is not in the dump.
        Assert.DoesNotContain("object Player(Clone)", Play.Screen());

        // Still absent at 4.9 s and back by 5.1 s, drawn at (640, 360), with full HP and at the
        // spawn.
        Play.Wait(4.9f);
        Assert.DoesNotContain("object Player(Clone)", Play.Screen());
        Play.Wait(0.2f);
        Assert.Contains("object Player(Clone) at (640, 360)", Play.Screen());
        int hp = Player.GetComponent<StatHolder>().HP;
        Assert.Contains("label \"" + hp + " / " + hp + "\"", Play.Screen());
        Near(spawn, Player.transform.position);
    }

    [Fact]
    public void SkillKeysHitTheTargetInRangeWaitOutTheirDelayAndChainIntoACombo()
    {
        Play.Host("Tess", "Reaper");
        GameObject blubb = LoneBlubb(3);
        // Without a target, q only gives a message; right after the click the Blubb is still 3
        // units off, out of range.
        Play.Key("q");
        Assert.Contains("label \"You don't have a target.\"", Play.Screen());
        ClickOn(blubb);
        Play.Key("q");
        Assert.Contains("label \"Target is too far away.\"", Play.Screen());
        Assert.True(WaitUntil(() => AtTarget(blubb), 2));

        Play.Key("q");
        Assert.Contains("sound sparkattack", Play.Screen());
        // Right after use, all of the delay is left; 0.2 s in, the fraction has dropped but not
        // reached zero.
        Assert.Equal(1f, Controller.DelayLeft / Controller.TotalDelay);
        Play.Wait(0.2f);
        Assert.InRange(Controller.DelayLeft / Controller.TotalDelay, 0.1f, 0.9f);
        // A key pressed during the delay plays no sparkattack sound.
        Play.Key("q");
        Assert.DoesNotContain("sound sparkattack", Play.Screen());

        // AllowedToAddSkill turns true within 1 s, and a further q is then played.
        Assert.True(WaitUntil(() => Controller.AllowedToAddSkill, 1));
        Play.Key("q");
        Assert.Contains("sound sparkattack", Play.Screen());
        Assert.True(WaitUntil(() => Controller.AllowedToAddSkill, 1));
        // q, q, w completes Shadow Crescendo, and at that point SkillList holds 5 entries.
        Play.Key("w");
        Assert.Contains("label \"Shadow Crescendo !!\"", Play.Screen());
        Assert.Equal(5, Controller.SkillList.Count);

        ClickOn(blubb);                                     // the move drops the queue
        // The player must be back at the Blubb and free to queue before the key counts again.
        Assert.True(WaitUntil(() => AtTarget(blubb) && Controller.AllowedToAddSkill, 2));
        Play.Key("q");
        Assert.Contains("sound sparkattack", Play.Screen());
    }

    [Fact]
    public void SkillHitsBuildAChainThatGivesCritChanceAndLapsesAfterSixSeconds()
    {
        // FightLoneBlubb leaves the player at the Blubb, attacking.
        FightLoneBlubb();
        StatHolder stats = Player.GetComponent<StatHolder>();
        int critChance = stats.ChainCrit;
        // The first q shows Chain 2 and leaves ChainCrit as it was; e then reaches Chain 6, and
        // ChainCrit rises by 2, one for every three chain points.
        Play.Key("q");
        Assert.Contains("label \"Chain 2!\"", Play.Screen());
        Assert.Equal(critChance, stats.ChainCrit);
        Assert.True(WaitUntil(() => Controller.AllowedToAddSkill, 1));
        Play.Key("e");
        Assert.Contains("label \"Chain 6!\"", Play.Screen());
        Assert.Equal(critChance + 2, stats.ChainCrit);

        // Still shown 5.9 s after the last increase and gone by 6.1 s, with the crit bonus taken
        // back.
        Play.Wait(5.9f);
        Assert.Contains("label \"Chain 6!\"", Play.Screen());
        Play.Wait(0.2f);
        Assert.DoesNotContain("Chain", Play.Screen());
        Assert.Equal(critChance, stats.ChainCrit);
    }

    [Fact]
    public void OTogglesTheBossArrowAndAFinishedQuestPanelIsClaimedOnceForItsExperience()
    {
        Play.Host("Tess", "Reaper");
        // The arrow is looked up by its object name, and only the horizontal parts of the two
        // directions are compared, within about 1.1°.
        GameObject arrow = GameObject.Find("PointerArrow");
        Vector3 toBoss = LumiaCore.GetBoss(EnemyName.BlubTheAlmighty).transform.position - arrow.transform.position;
        Vector3 pointing = arrow.transform.forward;
        Assert.True(Along(new Vector3(toBoss.x, 0, toBoss.z), new Vector3(pointing.x, 0, pointing.z)) > 0.9998f);
        Assert.Contains("object PointerArrow", Play.Screen());
        // o hides the arrow, and a second o shows it again.
        Play.Key("o");
        Assert.DoesNotContain("object PointerArrow", Play.Screen());
        Play.Key("o");
        Assert.Contains("object PointerArrow", Play.Screen());

        // Ten Blubb kills reported straight to QuestHandler fill the quest's count of 10.
        for (int kill = 0; kill < 10; kill++) QuestHandler.CheckQuestProgress(EnemyName.Blubb);
        Play.Wait(0.1f);
        Assert.Contains("label \"Blubbs defeated 10/10\"", Play.Screen());
        // After a further 5.5 s, the reward panel is drawn with its 150-experience text.
        Play.Wait(5.5f);
        Assert.Contains("label \"Reward: 150 experience\" (1015, 381", Play.Screen());

        // A click at (1000, 480) leaves the bar at 0, while one at (1000, 350) claims the reward
        // and widens it to 32. A second click there adds nothing, and 2 s later the quest's title
        // is gone.
        Play.Click(1000, 480);
        Assert.Contains("texture ExpBar (185, 616, 0, 16)", Play.Screen());
        Play.Click(1000, 350);
        Assert.Contains("texture ExpBar (185, 616, 32, 16)", Play.Screen());
        Play.Click(1000, 350);
        Play.Wait(2);
        Assert.Contains("texture ExpBar (185, 616, 32, 16)", Play.Screen());
        Assert.DoesNotContain("Blubbies Are Everywhere!", Play.Screen());
    }

    [Fact]
    public void ReturnOpensTheChatSendsTheLineAndTheLogFadesAfterSixSeconds()
    {
        Play.Host("Tess", "Reaper");
        // Return opens an input field and typing fills it; a second Return sends the line and
        // closes the field.
        Play.Key("return");
        Play.Type("hello all");
        Assert.Contains("field* \"hello all\"", Play.Screen());
        Play.Key("return");
        // Ending the expected text with a new line makes the position and size the whole rest of
        // that dump line.
        Assert.Contains("label \"Tess: hello all\" (572, 565, 596, 25)" + Environment.NewLine, Play.Screen());
        Assert.DoesNotContain("field", Play.Screen());

        // The line still shows at 5.9 s and is gone by 6.5 s.
        Play.Wait(5.9f);
        Assert.Contains("label \"Tess: hello all\" (572, 565, 596, 25)" + Environment.NewLine, Play.Screen());
        Play.Wait(0.6f);
        Assert.DoesNotContain("hello all", Play.Screen());
    }

    [Fact]
    public void TheMenuBarOpensTheWindowsAndTheSystemWindowResumesQuitsAndExits()
    {
        Play.Host("Tess", "Reaper");
        // Each menu-bar click at y 704 gets one frame to draw: x 994 opens the stat window, whose
        // title ends in " Reaper", 1062 the skill window and 1130 the system window.
        Play.Click(994, 704);
        Play.Wait(1 / 60f);
        Assert.Contains(" Reaper\" (275, 185", Play.Screen());
        Play.Click(1062, 704);
        Play.Wait(1 / 60f);
        Assert.Contains("window \"Skill Window\"", Play.Screen());
        Play.Click(1130, 704);
        Play.Wait(1 / 60f);
        Assert.Contains("button \"Resume Game\"", Play.Screen());
        // The button at (640, 237) closes the system window.
        Play.Click(640, 237);
        Play.Wait(1 / 60f);
        Assert.DoesNotContain("Resume Game", Play.Screen());

        // Hovering shows a box: a skill at (541, 674) and the stat-window button at (994, 704).
        Play.Move(541, 674);
        Assert.Contains("box \"Lightning Claw", Play.Screen());
        Play.Move(994, 704);
        Assert.Contains("box \"Stat window (C)\"", Play.Screen());

        // Escape opens the system window again, and the button at (640, 292) returns to the start
        // screen.
        Play.Key("escape");
        Play.Click(640, 292);
        Play.Wait(0.1f);
        Assert.Contains("button \"Start Game\"", Play.Screen());

        // The script goes through the start program's screens, typing two names, and ends with
        // escape and a click; the test needs the process to quit on its own within ten seconds.
        Assert.True(ProgramEnds("click 640 390", "wait 1", "click 460 425", "wait 1", "click 690 132", "type Tess", "click 465 190",
            "click 865 425", "wait 1", "click 865 425", "wait 1", "click 640 455", "wait 1", "click 690 172", "type Duo",
            "click 865 285", "wait 0.5", "key escape", "click 640 337"));
    }

    [Fact]
    public void HitsAndLevelUpsMakeEffectsAndSoundsAndDamageTextFacesTheCameraAndFalls()
    {
        GameObject blubb = FightLoneBlubb();
        // 290 stays under the 300 that gives level 2 in ClassSkillTests; the kill of the 1-HP
        // Blubb by e crosses it.
        PlayerHandler.AwardPersonalExperience(290);
        Play.Wait(1);
        blubb.GetComponent<StatHolder>().HP = 1;
        Play.Key("e");
        Assert.Contains("sound lightattack", Play.Screen());
        Assert.Contains("object LightFlash(Clone)", Play.Screen());

        // Taken right after the hit, so the later checks follow this text.
        Transform text = NewestCombatText();
        Assert.True(WaitUntil(() => Play.Screen().Contains("sound levelup"), 3));
        Assert.Contains("object LevelUpEffect(Clone)", Play.Screen());
        Assert.Contains("object LevelUpEffect2(Clone)", Play.Screen());
        Assert.Contains("NewLevelUp", Play.Screen());

        // The text's up direction must point at the camera within about 1.1°.
        Vector3 toCamera = Camera.main.transform.position - text.position;
        Assert.True(Along(text.rotation * Vector3.up, toCamera) > 0.9998f);
        // The text is higher after 0.5 s and below its start after 1.5 s.
        float start = text.position.y;
        Play.Wait(0.5f);
        Assert.True(text.position.y > start);
        Play.Wait(1);
        Assert.True(text.position.y < start);
    }

    [Fact]
    public void TheCameraFollowsHoverHighlightsAndPreviewsAndTheTargetMarkerBobs()
    {
        Play.Host("Tess", "Reaper");
        Vector3 spawn = Player.transform.position;
        GameObject blubb = LoneBlubb(3);
        // Hovering shows the Blubb's name and tints its material 30% from white toward yellow;
        // moving off restores white.
        MoveOver(blubb.transform.position + new Vector3(0, 1, 0));
        Assert.Contains("label \"Blubb\" (540, 100", Play.Screen());
        Assert.Equal(Color.Lerp(Color.white, Color.yellow, 0.3f), blubb.GetComponentInChildren<SkinnedMeshRenderer>().material.color);
        Play.Move(100, 300);
        Assert.DoesNotContain("label \"Blubb\"", Play.Screen());
        Assert.Equal(Color.white, blubb.GetComponentInChildren<SkinnedMeshRenderer>().material.color);

        GameObject exit = GameObject.Find("Exit");
        // The exit is moved 2 units from the player; hovering swaps its shader to the
        // self-illuminated one, and moving off swaps it back.
        exit.transform.position = Player.transform.position + new Vector3(-2, 0, 0);
        MoveOver(exit.transform.position);
        Assert.Equal("Self-Illumin/Diffuse", exit.GetComponentInChildren<MeshRenderer>().material.shader.name);
        Play.Move(100, 300);
        Assert.Equal("Diffuse", exit.GetComponentInChildren<MeshRenderer>().material.shader.name);

        // Clicking sets the target, whose marker is sampled over 60 frames: it must swing by 0.15
        // to 0.25 and average between 2.85 and 3.15 in height.
        ClickOn(blubb);
        Transform ticker = GameObject.Find("TargetTicker").transform;
        float[] heights = Enumerable.Range(0, 60).Select(frame => { Play.Wait(1 / 60f); return ticker.position.y; }).ToArray();
        Assert.InRange(heights.Max() - heights.Min(), 0.15f, 0.25f);
        Assert.InRange(heights.Average(), 2.85f, 3.15f);
        // The click also moved the player, and the camera keeps the (5, 10, -5) offset from it.
        Assert.NotEqual(spawn, Player.transform.position);
        Near(Player.transform.position + new Vector3(5, 10, -5), Camera.main.transform.position);
    }

    [Fact]
    public void EveryThreeChainPointsGiveACritPointThatConsumingOrLapsingTakesBack()
    {
        Play.Host("Tess", "Reaper");
        StatHolder stats = Player.GetComponent<StatHolder>();
        // A chain of 2 gives no crit point, 5 gives 1 and 9 gives 3: one for each whole three.
        ChainHandler.IncreaseChain(2);
        Assert.Equal(0, stats.ChainCritBonus);
        ChainHandler.IncreaseChain(3);
        Assert.Equal(1, stats.ChainCritBonus);
        ChainHandler.IncreaseChain(4);
        Assert.Equal(3, stats.ChainCritBonus);
        // Consuming empties the chain and takes the points back.
        ChainHandler.ConsumeChain();
        Assert.Equal(0, ChainHandler.Chain);
        Assert.Equal(0, stats.ChainCritBonus);

        // The increase at 4 s restarts the 6 s lapse, so 9.9 s after the first increase the chain
        // is still 8, and it lapses just after 10 s.
        ChainHandler.IncreaseChain(7);
        Play.Wait(4);
        ChainHandler.IncreaseChain(1);
        Play.Wait(5.9f);
        Assert.Equal(8, ChainHandler.Chain);
        Play.Wait(0.2f);
        Assert.Equal(0, ChainHandler.Chain);
        Assert.Equal(0, stats.ChainCritBonus);
    }

    [Fact]
    public void AComboFiresOnItsLastMoveAndAMoveOffItsPatternStartsItOver()
    {
        // 100000 HP keeps the Blubb alive through every move.
        FightLoneBlubb().GetComponent<StatHolder>().HP = 100000;
        ComboSequences combos = GameObject.Find("HandlerObject").GetComponent<ComboSequences>();
        AttackType f = AttackType.Fast, s = AttackType.Slow;
        // Select is lazy; ToArray runs the patterns in order, each followed by a frame and one
        // dump read.
        string[] fired = new[] { new[] { f, f, s }, new[] { s, s, f, f }, new[] { f, s, f, s } }.Select(moves =>
        {
            // CheckSequences must return false on each move but the last, and true on the last.
            Assert.Equal(moves.Select((move, i) => i == moves.Length - 1), moves.Select(move => combos.CheckSequences(move)));
            Play.Wait(1 / 60f);
            // Single throws unless exactly one combo announcement is drawn.
            return Play.Screen().Split('\n').Single(line => line.Contains(" !!\""));
        }).ToArray();
        // Split('"')[1] takes the text between the first pair of quotes.
        Assert.Equal(new[] { "Shadow Crescendo", "Flame Arrow", "Soul Impact" }, fired.Select(line => line.Split('"')[1].Replace(" !!", "")));
    }

    [Fact]
    public void QueuedSkillDelaysAddUpCountDownAndAFreshQueueStartsAFreshTotal()
    {
        FightLoneBlubb().GetComponent<StatHolder>().HP = 100000;
        // The two attacks' delays are set to 1 s and 0.5 s.
        Attack first = CombatHandler.GetAttack(AttackName.GlacialAttack);
        first.Delay = 1;
        Attack second = CombatHandler.GetAttack(AttackName.LightAttack);
        second.Delay = 0.5f;
        Controller.AddToSkillList(first);
        Controller.AddToSkillList(second);
        // Queued delays add up: 1 + 0.5 = 1.5.
        Assert.Equal(1.5f, Controller.TotalDelay);
        Play.Wait(0.5f);
        // After 0.5 s, about 1 s of the 1.5 remains.
        Assert.InRange(Controller.DelayLeft, 0.95f, 1.05f);
        Play.Wait(0.6f);
        // After 1.1 s the first skill is done and about 0.4 s is left, while TotalDelay still
        // holds the queue's 1.5.
        Assert.Single(Controller.SkillList);
        Assert.InRange(Controller.DelayLeft, 0.35f, 0.45f);
        Assert.Equal(1.5f, Controller.TotalDelay);

        Assert.True(WaitUntil(() => Controller.SkillList.Count == 0, 1));
        PlayerControllerScript playerControls = Player.GetComponent<PlayerControllerScript>();
        // With the queue empty, the first UseSkill starts a new queue. The second adds nothing,
        // and the total equals the player's AttackSpeed, compared to four decimals.
        playerControls.UseSkill(AttackName.GlacialAttack, AttackMode.PhysicalSkill);
        playerControls.UseSkill(AttackName.LightAttack, AttackMode.PhysicalSkill);
        Assert.Single(Controller.SkillList);
        Assert.Equal(Player.GetComponent<StatHolder>().AttackSpeed, Controller.TotalDelay, 4);
    }

    [Fact]
    public void AKillAdvancesEveryActiveQuestStillNeedingItAndAQuestNeedsAllObjectives()
    {
        Play.Host("Tess", "Reaper");
        // Clearing first drops the quest the hosted game starts with; three quests are then added.
        QuestHandler.ClearQuests();
        QuestHandler.AddQuests(3);
        // Nine Nublub kills advance two quests at once: one shows 9/15, and the other stops at its
        // target of 8.
        for (int kill = 0; kill < 9; kill++) QuestHandler.CheckQuestProgress(EnemyName.Nublub);
        QuestHandler.CheckQuestProgress(EnemyName.Blubb);
        Play.Wait(0.1f);
        Assert.Contains("label \"Nublubs defeated 9/15\"", Play.Screen());
        Assert.Contains("label \"Nublubs defeated 8/8\"", Play.Screen());

        // A quest built directly with two objectives: one Blubb and two Scorpcrabs.
        Quest quest = new Quest("Two kinds", 10, QuestImportance.Optional);
        quest.AddObjective(EnemyName.Blubb, 1, "Blubbs");
        quest.AddObjective(EnemyName.Scorpcrab, 2, "Scorpcrabs");
        quest.Objectives[EnemyName.Blubb].Advance();
        quest.Objectives[EnemyName.Scorpcrab].Advance();
        // Completed is read after CheckProgress; with one Scorpcrab still missing, the quest is
        // not completed.
        quest.CheckProgress();
        Assert.False(quest.Completed);
        quest.Objectives[EnemyName.Scorpcrab].Advance();
        quest.CheckProgress();
        Assert.True(quest.Completed);
    }

    [Fact]
    public void ATakenDownPlayerComesBackAfterFiveSecondsAtTheSpawnOfItsOwnStage()
    {
        Play.Host("Tess", "Reaper");
        // Moves the player to stage 1's start, so the respawn below must use that stage's spawn.
        PlayerHandler.TransportPlayerToLevelStart(1);
        Play.Wait(0.1f);
        StatHolder stats = Player.GetComponent<StatHolder>();
        stats.CurrentHP = 0;
        Play.Wait(4.9f);
        Assert.False(stats.Alive);
        // While down, the player sits at x -500.
        Assert.Equal(-500, Player.transform.position.x);
        Play.Wait(0.2f);
        // Back by 5.1 s at stage 1's spawn, at full HP, with the camera at its usual offset.
        Assert.True(stats.Alive);
        Vector3 spawn = LevelHandler.GetLevel(1).PlayerSpawnPosition;
        // The player's own y is used, so only the ground position is compared.
        Near(new Vector3(spawn.x, Player.transform.position.y, spawn.z), Player.transform.position);
        Assert.Equal(stats.HP, stats.CurrentHP);
        Near(Player.transform.position + new Vector3(5, 10, -5), Camera.main.transform.position);
    }
    [Fact]
    public void AWoundedEnemyFleesToAFriendAndOnceThereFightsAgain()
    {
        Play.Host("Tess", "Reaper");
        // Unlike in LoneBlubb, the other enemies stay alive here, giving the Blubb a friend to run
        // to.
        GameObject blubb = LumiaCore.EnemyList.First(e => e.GetComponent<StatHolder>().Name == "Blubb");
        Vector3 at = Player.transform.position;
        blubb.transform.position = new Vector3(at.x, blubb.transform.position.y, at.z + 3);
        StatHolder stats = blubb.GetComponent<StatHolder>();
        stats.CurrentHP = stats.HP / 5;                     // below 30%: it flees
        Vector3 from = blubb.transform.position;
        // Within 5 s, the Blubb is more than 3 units from where it was wounded.
        Assert.True(WaitUntil(() => Vector3.Distance(from, blubb.transform.position) > 3, 5));
        Play.Wait(8);                                       // at its friend, out of the player's reach
        // Once it is there, the others are killed and the player is put 2 units beside it; the
        // player losing HP within 8 s shows the Blubb fights again.
        foreach (GameObject enemy in LumiaCore.EnemyList)
            if (enemy != blubb) enemy.GetComponent<CharacterControllerScript>().Kill();
        Player.transform.position = blubb.transform.position + new Vector3(2, 0.3f, 0);
        StatHolder player = Player.GetComponent<StatHolder>();
        Assert.True(WaitUntil(() => player.CurrentHP < player.HP, 8));
    }
}

/*
 * Tests play a hosted game through Play, clicking at world points projected onto the screen, and
 * also call LevelHandler directly to build stages from seeds and open exits. Small helpers convert
 * between a level's cell grid and world space, and find exits by destination. WaitUntil polls a
 * condition frame by frame, so the walking and stage-change tests depend on the engine advancing
 * one frame per wait. Stages turns every room and its surrounding cells into a string so that two
 * builds can be compared, and Reachable flood-fills from the spawn to check connectivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Walking (job 7) and the exits between stages (job 15) played on a host, then the rules of
/// LevelHandler: one seed one layout, every room reachable, room for the pools, CompleteLevel's order.
/// </summary>
public class StageTests
{
    /// <summary>
    /// Enemy counts for each stage, indexed by stage id 0 to 3. One test checks the enemies placed
    /// per stage against these, and another checks that each of rooms 1 to 6 is at least this
    /// large.
    /// </summary>
    private static readonly int[] Pools = { 56, 77, 95, 102 };
    private static GameObject Player { get { return LumiaCore.Player; } }
    private static Room RoomOf(Level level, int index) { return level.Rooms[index].GetComponent<Room>(); }
    /// <summary>
    /// Cell x maps to world x and cell y maps to world z, keeping StartPosition's height. For
    /// example, cell (3, 4) with StartPosition (10, 0, 20) gives (13, 0, 24).
    /// </summary>
    private static Vector3 World(Level level, float x, float y) { return level.StartPosition + new Vector3(x, 0, y); }

    private static void ClickAt(Vector3 position)
    {
        // WorldToScreenPoint counts y up from the bottom, while Play.Click counts it down from the
        // top. So at a height of 720, a point at y 200 is clicked at 520.
        Vector3 point = Camera.main.WorldToScreenPoint(position);
        Play.Click(point.x, UnityEngine.Screen.height - point.y);
    }

    private static bool WaitUntil(Func<bool> done, float seconds)
    {
        // The condition is checked before each frame, for at most seconds * 60 frames. The final
        // call means a condition that becomes true on the last frame still passes.
        for (int frame = 0; frame < seconds * 60 && !done(); frame++) Play.Wait(1 / 60f);
        return done();
    }

    private static List<ChangeLevelScript> Exits(ChangeLevelDestination destination)
    {
        // This searches the scene again on every call, so counts reflect the exits present right
        // now.
        return UnityEngine.Object.FindObjectsOfType(typeof(ChangeLevelScript)).Cast<ChangeLevelScript>().Where(e => e.Destination == destination).ToList();
    }

    /// <summary>Where an exit stands in the room: on its cell (x, y), half a unit up.</summary>
    private static Vector3 ExitAt(Level level, Room room, int x, int y) { return World(level, room.X + x, room.Y + y) + new Vector3(0, 0.5f, 0); }

    private static PathNode NodeAt(Level level, Vector3 position)
    {
        // This inverts World by subtracting StartPosition and rounding to the nearest cell,
        // ignoring height. For example, x 13.4 against a start x of 10 gives cell 3.
        return level.GetNode(Mathf.RoundToInt(position.x - level.StartPosition.x), Mathf.RoundToInt(position.z - level.StartPosition.z));
    }

    /// <summary>Builds the four stages from the seed, as a joining peer does, and writes down their rooms and cells.</summary>
    private static string Stages(int seed)
    {
        // A LevelHandler component is added to a new object before the static LoadLevel builds all
        // four stages from the seed.
        new GameObject("Stages").AddComponent<LevelHandler>();
        LevelHandler.LoadLevel(seed);
        StringBuilder text = new StringBuilder();
        for (int id = 0; id < 4; id++)
            foreach (GameObject roomObject in LevelHandler.GetLevel(id).Rooms)
            {
                Room room = roomObject.GetComponent<Room>();
                text.Append(room.X + "," + room.Y + "," + room.Width + "," + room.Height + ";");
                // The scan runs two cells past each edge, so the walls and doors around the room
                // enter the string too. A room 4 wide gives 8 columns.
                for (int x = room.X - 2; x < room.X + room.Width + 2; x++)
                    for (int y = room.Y - 2; y < room.Y + room.Height + 2; y++)
                        text.Append(LevelHandler.GetNode(x, y, id).Impassable ? '#' : '.');
            }
        return text.ToString();
    }

    /// <summary>The walkable cells reached from the player spawn, stepping to the four sides.</summary>
    private static HashSet<PathNode> Reachable(Level level)
    {
        // This is a breadth-first search from the spawn cell. HashSet.Add returns false for a cell
        // already seen, so each cell is queued at most once.
        HashSet<PathNode> seen = new HashSet<PathNode> { NodeAt(level, level.PlayerSpawnPosition) };
        Queue<PathNode> open = new Queue<PathNode>(seen);
        while (open.Count > 0)
        {
            PathNode node = open.Dequeue();
            foreach (PathNode next in new[] { level.GetNode(node.X + 1, node.Y), level.GetNode(node.X - 1, node.Y), level.GetNode(node.X, node.Y + 1), level.GetNode(node.X, node.Y - 1) })
                if (!next.Impassable && seen.Add(next)) open.Enqueue(next);
        }
        return seen;
    }

    [Fact]
    public void AClickOnTheFloorWalksStraightWhenTheLineIsClearAndAroundTheWallsWhenNot()
    {
        Play.Host("Tess", "Reaper");
        // All enemies are killed so that nothing interrupts the walk.
        foreach (GameObject enemy in LumiaCore.EnemyList) enemy.GetComponent<CharacterControllerScript>().Kill();
        Level level = LevelHandler.GetLevel(0);
        Room start = RoomOf(level, 0), next = RoomOf(level, 1);

        // The 0.3 offset lies between cell centres, so the player must stop on the exact point and
        // not snap to a cell.
        Vector3 inside = World(level, start.X + 0.3f, start.Y + start.Height - 1.4f);
        ClickAt(inside);
        // The player stands 0.8 above the floor point that was clicked, so that height is
        // subtracted before comparing.
        Assert.True(WaitUntil(() => Vector3.Distance(inside, Player.transform.position - new Vector3(0, 0.8f, 0)) < 0.001f, 2));
        Play.Click(600, 712);                                   // on the skill slots: no walk
        Play.Wait(0.5f);
        Assert.True(Vector3.Distance(inside, Player.transform.position - new Vector3(0, 0.8f, 0)) < 0.001f);

        Vector3 far = World(level, next.X + next.Width - 1, next.Y + next.Height - 1);
        // This samples 101 points on the straight line to the far corner of room 1. At least one
        // point must be impassable, which forces the walk to go around walls.
        Assert.Contains(Enumerable.Range(0, 101).Select(step => inside + (far - inside) * (step / 100f)), point => NodeAt(level, point).Impassable);
        ClickAt(far);
        bool onFloor = true;
        // onFloor is cleared by any polled frame where the player stands on an impassable cell,
        // and it stays false afterwards.
        Assert.True(WaitUntil(() => { onFloor &= !NodeAt(level, Player.transform.position).Impassable; return Vector3.Distance(far, Player.transform.position - new Vector3(0, 0.8f, 0)) < 0.001f; }, 6));
        Assert.True(onFloor);
    }

    [Fact]
    public void ClaimingTheBossQuestOpensTheExitToStage2WhoseFirstRoomLeadsBackAndTheFinalBossPullsTheCameraBack()
    {
        Play.Host("Tess", "Reaper");
        GameObject boss = LumiaCore.GetBoss(EnemyName.BlubTheAlmighty), finalBoss = LumiaCore.GetBoss(EnemyName.HardRockFirelord);
        foreach (GameObject enemy in LumiaCore.EnemyList)
            if (enemy != boss && enemy != finalBoss) enemy.GetComponent<CharacterControllerScript>().Kill();
        // The player is placed 2 units from the boss, and the boss is set to 1 HP before the click
        // on it.
        Player.transform.position = boss.transform.position + new Vector3(2, 0.3f, 0);
        boss.GetComponent<StatHolder>().CurrentHP = 1;
        Play.Wait(0.1f);
        ClickAt(boss.transform.position + new Vector3(0, 1, 0));
        Assert.True(WaitUntil(() => Play.Screen().Contains("label \"Reward: 225 experience\""), 8));
        // Before the reward is claimed, no exit leading onward exists.
        Assert.Empty(Exits(ChangeLevelDestination.Start));

        Play.Click(1000, 230);
        Play.Wait(2);
        Level stage1 = LevelHandler.GetLevel(0);
        Room end = RoomOf(stage1, 7);
        ChangeLevelScript exit = Assert.Single(Exits(ChangeLevelDestination.Start));
        Assert.Equal(1, exit.LevelIndex);
        // The exit stands on the cell one in from the far corner of room 7. For a room 10 wide,
        // that is x offset 8.
        Assert.Equal(ExitAt(stage1, end, end.Width - 2, end.Height - 2), exit.transform.position);

        ClickAt(exit.transform.position);
        // Level ids start at 0, so id 1 is the stage labelled "Stage 2".
        Assert.True(WaitUntil(() => Player.GetComponent<CharacterControllerScript>().CurrentLevelID == 1, 4));
        Play.Wait(0.5f);
        Assert.Contains("label \"Entering Stage 2\"", Play.Screen());
        Assert.Contains("label \"The Scorpbutcher defeated 0/1\"", Play.Screen());
        Assert.Contains("label \"Scioncrabs defeated 0/25\"", Play.Screen());

        ClickAt(Exits(ChangeLevelDestination.End).Single(e => e.LevelIndex == 0).transform.position);
        Assert.True(WaitUntil(() => Player.GetComponent<CharacterControllerScript>().CurrentLevelID == 0, 2));
        Assert.Contains("label \"Entering Stage 1\"", Play.Screen());
        // Going back lands the player on the origin cell of stage 1's room 7, 0.8 up.
        Assert.Equal(World(stage1, end.X, end.Y) + new Vector3(0, 0.8f, 0), Player.transform.position);

        PlayerHandler.TransportPlayerToLevelStart(3);
        Play.Wait(1);
        // At a stage start, the camera sits 10 above the player. Moving 14 units along z from the
        // final boss widens that gap to about 20.
        Assert.Equal(10, Camera.main.transform.position.y - Player.transform.position.y, 3);
        Player.transform.position = finalBoss.transform.position + new Vector3(0, 0.3f, 14);
        Play.Wait(4);
        Assert.InRange(Camera.main.transform.position.y - Player.transform.position.y, 19.95f, 20.1f);
    }

    [Fact]
    public void OneSeedBuildsTheSameStagesWithEveryRoomReachableAndTheMiddleRoomsHoldingThePool()
    {
        Play.Start();
        Assert.NotEqual(Stages(1), Stages(2));
        for (int seed = 0; seed < 40; seed++)
        {
            // The 40 seeds are spread out by 7919, and each is built twice and must give identical
            // strings. The levels read below come from the second build.
            Assert.Equal(Stages(seed * 7919 + 3), Stages(seed * 7919 + 3));
            for (int id = 0; id < 4; id++)
            {
                Level level = LevelHandler.GetLevel(id);
                HashSet<PathNode> reached = Reachable(level);
                Assert.Equal(0, NodeAt(level, level.PlayerSpawnPosition).ParentRoomID);
                for (int i = 0; i < 8; i++)
                {
                    Room room = RoomOf(level, i);
                    // Both opposite corners of every room must be reachable from the spawn.
                    Assert.True(reached.Contains(level.GetNode(room.X, room.Y)) && reached.Contains(level.GetNode(room.X + room.Width - 1, room.Y + room.Height - 1)), "seed " + seed + " stage " + id + " room " + i);
                    // The first and last rooms are exempt from the size rule. In stage id 1, every
                    // other room must have a Size of at least 77.
                    Assert.True(i == 0 || i == 7 || room.Size >= Pools[id], "seed " + seed + " stage " + id + " room " + i);
                }
            }
        }
    }

    [Fact]
    public void EveryEnemyOfAStagesPoolFindsItsOwnCellInTheRoomsBetweenTheFirstAndTheLast()
    {
        Play.Host("Tess", "Reaper");
        for (int id = 0; id < 4; id++)
        {
            Level level = LevelHandler.GetLevel(id);
            List<PathNode> cells = LumiaCore.EnemyList.Where(e => e.GetComponent<CharacterControllerScript>().CurrentLevelID == id)
                .Select(e => NodeAt(level, e.transform.position)).ToList();
            // The number of distinct cells must equal the pool, so the enemy count matches and no
            // two enemies share a cell.
            Assert.Equal(Pools[id], cells.Distinct().Count());
            Assert.All(cells, cell => Assert.True(!cell.Impassable && !cell.Door && cell.ParentRoomID >= 1 && cell.ParentRoomID <= 6));
        }
    }

    [Fact]
    public void CompleteLevelOpensTheNextStagesExitInEachEndRoomInOrderAndNothingWithoutAPlayerOrPastTheLast()
    {
        Play.Host("Tess", "Reaper");
        for (int id = 1; id < 4; id++)
        {
            Level level = LevelHandler.GetLevel(id);
            // Right after hosting, stages 2 to 4 already have an exit back to the previous stage,
            // on cell (5, 5) of room 0.
            Assert.Equal(ExitAt(level, RoomOf(level, 0), 5, 5), Exits(ChangeLevelDestination.End).Single(e => e.LevelIndex == id - 1).transform.position);
        }

        GameObject player = Player;
        // With no player set, CompleteLevel must open no exit. The player is restored before the
        // checks that follow.
        LumiaCore.Player = null;
        LevelHandler.CompleteLevel();
        LumiaCore.Player = player;
        Assert.Empty(Exits(ChangeLevelDestination.Start));

        for (int call = 0; call < 5; call++)
        {
            LevelHandler.CompleteLevel();
            // Each call opens the next stage's exit, capped at three. Calls 0 to 4 expect 1, 2, 3,
            // 3 and 3 exits.
            Assert.Equal(Math.Min(call + 1, 3), Exits(ChangeLevelDestination.Start).Count);
        }
        for (int id = 0; id < 3; id++)
        {
            Level level = LevelHandler.GetLevel(id);
            ChangeLevelScript exit = Exits(ChangeLevelDestination.Start).Single(e => e.LevelIndex == id + 1);
            // Exits opened by CompleteLevel stand on cell (5, 5) of room 7, which differs from the
            // cell used by the exit checked in the boss test.
            Assert.Equal(ExitAt(level, RoomOf(level, 7), 5, 5), exit.transform.position);
            Assert.Equal(11, exit.gameObject.layer);
            Assert.Equal("ExitModel", exit.GetComponentInChildren<MeshRenderer>().gameObject.name);
        }
        // The three exits back to earlier stages are still present, neither removed nor
        // duplicated.
        Assert.Equal(3, Exits(ChangeLevelDestination.End).Count);
    }
}

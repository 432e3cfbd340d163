/*
 * Checks combat arithmetic, derived stats, stat point spending, rotated rectangle overlap and two
 * area attacks against exact numbers, on a hosted Reaper and the stage's Blubbs. Blubb moves the
 * n-th Blubb along x beside the player and zeroes its defence and dodge. Hit refills the defender,
 * seeds UnityEngine.Random with 1 and resolves one attack from the player, returning the HP lost,
 * so each expected value is a fixed integer. Stats are changed in place between assertions and
 * reset before later steps rely on them, so the order of steps inside a test matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The combat rules, the derived stats and stat points, on the characters of a hosted game.</summary>
public class CombatTests
{
    /// <summary>The n-th Blubb beside the player, without defence, unable to dodge.</summary>
    static GameObject Blubb(int n, float x)
    {
        GameObject blubb = LumiaCore.EnemyList.Where(e => e.GetComponent<StatHolder>().Name == "Blubb").ElementAt(n);
        Vector3 player = LumiaCore.Player.transform.position;
        // Only x is offset; the Blubb keeps its height and shares the player's z.
        blubb.transform.position = new Vector3(player.x + x, blubb.transform.position.y, player.z);
        StatHolder stats = blubb.GetComponent<StatHolder>();
        stats.Vitality = 0;
        stats.DefenseBonus = 0;
        stats.Agility = 0;
        return blubb;
    }

    /// <summary>HP lost by the defender to one attack of the player, with Random seeded so no crit is rolled.</summary>
    static int Hit(GameObject defender, float damage, DamageType type = DamageType.Physical, params CombatFlag[] flags)
    {
        StatHolder stats = defender.GetComponent<StatHolder>();
        // Refilling first makes each call start from full HP, independent of earlier hits.
        stats.CurrentHP = stats.HP;
        int before = stats.CurrentHP;
        UnityEngine.Random.InitState(1);
        CombatHandler.ResolveAttack(damage, type, LumiaCore.Player, defender, flags);
        return before - stats.CurrentHP;
    }

    [Fact]
    public void ResolveAttackAppliesDefenceMissCritsAndTheSoulLinkShare()
    {
        Play.Host("Rea", "Reaper");
        StatHolder attacker = LumiaCore.Player.GetComponent<StatHolder>();
        GameObject defender = Blubb(0, 3);
        StatHolder defence = defender.GetComponent<StatHolder>();

        Assert.Equal(100, Hit(defender, 100));
        // Vit 50 and DefenseBonus 8 give 18% off and 25 flat: 100 × 0.82 = 82, minus 25 = 57.
        defence.Vitality = 50;
        defence.DefenseBonus = 8;
        Assert.Equal(57, Hit(defender, 100));                     // 18% off, then 25
        // Intelligence 50 sets the magical defence, and the Vitality and bonus still set do not
        // reduce this magic hit: 100 × 0.9 = 90, minus 10 = 80.
        defence.Intelligence = 50;
        Assert.Equal(80, Hit(defender, 100, DamageType.Magical)); // 10% off, then 10
        Assert.Equal(100, Hit(defender, 100, DamageType.Physical, CombatFlag.IgnoreDefense));
        // Vit 600 means 120% off and 300 flat; the expected loss is 0, not a negative number.
        defence.Vitality = 600;
        Assert.Equal(0, Hit(defender, 100));
        defence.Vitality = 50;

        // With Agility 500 the attack misses, and the Miss! text appears after a short wait.
        defence.Agility = 500;
        Assert.Equal(0, Hit(defender, 100));
        Play.Wait(0.1f);
        Assert.Contains("text \"Miss!\"", Play.Screen());
        // AlwaysHits gets past the dodge and meets the same defence as the earlier 57 case.
        Assert.Equal(57, Hit(defender, 100, DamageType.Physical, CombatFlag.AlwaysHits));

        attacker.ChainCritBonus = 100;
        Assert.Equal(150, Hit(defender, 100));                    // hits despite Dodge, no defence, x1.5
        // Luck 300 raises the crit chance to 1 + 300 / 3 = 101%, so even the seeded roll crits.
        attacker.Luck = 300;
        Assert.Equal(225, Hit(defender, 100));                    // a crit as well: x(1 + .75 + .5)
        // Both are reset so the soul-link checks below see plain damage.
        attacker.ChainCritBonus = 0;
        attacker.Luck = 0;

        GameObject linker = Blubb(1, -3);
        // The defender's defences are cleared so the 70/30 split comes out exact.
        defence.Agility = 0;
        defence.Vitality = 0;
        defence.DefenseBonus = 0;
        SoulLinkData link = new SoulLinkData();
        link.SoulLinkerIndex = linker.GetComponent<CharacterControllerScript>().CharacterID;
        // 30% of the 100 moves over: the defender loses 70 and the linker 30.
        link.PercentageToTransfer = 0.3f;
        defender.GetComponent<CharacterControllerScript>().SoulLinkData = link;
        int linkerHP = linker.GetComponent<StatHolder>().CurrentHP;
        Assert.Equal(70, Hit(defender, 100));
        Assert.Equal(linkerHP - 30, linker.GetComponent<StatHolder>().CurrentHP);
        // Vit 50 on the linker would cut a normal share, yet with IgnoreDefense it still loses
        // exactly 30.
        linker.GetComponent<StatHolder>().Vitality = 50;
        linkerHP = linker.GetComponent<StatHolder>().CurrentHP;
        Hit(defender, 100, DamageType.Physical, CombatFlag.IgnoreDefense);
        Assert.Equal(linkerHP - 30, linker.GetComponent<StatHolder>().CurrentHP);   // the flag goes with the share
    }

    [Fact]
    public void DerivedStatsFollowBaseStatsAndBonuses()
    {
        Play.Host("Rea", "Reaper");
        // "c" opens the stat window; labels that hold bare numbers are told apart by their
        // position.
        Play.Key("c");
        string screen = Play.Screen();
        Assert.Contains("label \"4300 / 4300\"", screen);                   // 100 a level (33) + 50 a Vit (20)
        Assert.Contains("label \"224 - 274\"", screen);                     // base 100-150 + Str 40 + 5 * 4 * 4 + Dex 20 / 5
        Assert.Contains("label \"28\" (545, 310", screen);                  // Dex + level / 4
        Assert.Contains("label \"1%\"", screen);                            // 1 + Luk / 3
        Assert.Contains("label \"0.83s\"", screen);                         // 100 / (100 + Dex)
        Assert.Contains("label \"4% + 10\"", screen);                       // Vit / 5, Vit / 2
        Assert.Contains("label \"13\" (545, 450", screen);                  // Agi + level / 4
        Assert.Contains("label \"2 HP/s\"", screen);                        // Vit / 10

        StatHolder stats = LumiaCore.Player.GetComponent<StatHolder>();
        // CurrentHP 700 stays as set, while the maximum grows by 10 Vit × 50 = 500.
        stats.CurrentHP = 700;
        stats.StrengthBonus = 10;
        stats.VitalityBonus = 10;
        stats.LuckBonus = 30;
        Play.Wait(0.05f);
        screen = Play.Screen();
        Assert.Contains("label \"285 - 335\"", screen);                     // base 100-150 + Str 50 + 5 * 5 * 5 + 4 + Luk 31 / 5
        // 1 + 31 / 3 = 11.33, shown as 11%.
        Assert.Contains("label \"11%\"", screen);
        // Vit 30 gives 30 / 5 = 6% and 30 / 2 = 15.
        Assert.Contains("label \"6% + 15\"", screen);
        Assert.Contains("label \"700 / 4800\"", screen);
        Assert.Contains("label \"40\" (195, 275", screen);                  // the window shows the base

        // At a full 4800, dropping the bonus clamps current HP to the new 4300, and restoring the
        // bonus lifts current HP back to 4800.
        stats.CurrentHP = 4800;
        stats.VitalityBonus = 0;
        Assert.Equal(4300, stats.CurrentHP);
        stats.VitalityBonus = 10;
        Assert.Equal(4800, stats.CurrentHP);                                // full HP follows HP
    }

    [Fact]
    public void StatPointsAreSpentAtTheStatsCostOrRefused()
    {
        Play.Host("Rea", "Reaper");
        StatHolder stats = LumiaCore.Player.GetComponent<StatHolder>();
        stats.Agility = 9;
        Stats.CalculateStatPointCosts();
        PlayerHandler.SetStatPoints(3);
        Play.Key("c");
        // Three points leave two "+" buttons in the window.
        Assert.Equal(2, Play.Screen().Split('\n').Count(line => line.StartsWith("button \"+\"")));

        // Strength at 40 costs 6, more than the 3 points held, so nothing changes.
        Stats.IncreaseStat(StatName.Strength);                              // costs 6
        Assert.Equal(40, stats.Strength);
        Assert.Equal(3, Stats.StatPoints);

        // Agility 9 → 10 costs 2, leaving 1 point, and the cost at 10 is 3.
        Play.Click(270, 355);                                               // Agi's "+"
        Play.Wait(0.05f);
        Assert.Equal(10, stats.Agility);
        Assert.Equal(1, Stats.StatPoints);
        Assert.Equal(3, Stats.PointsRequiredToRaiseStat[(int)StatName.Agility]);
        Assert.Contains("label \"Cost 3\" (205, 345", Play.Screen());

        // The 1 point left plus 4 from the level makes 5.
        Stats.IncreaseLevel();                                              // level 34: 1 + 3
        Assert.Equal(34, stats.Level);
        Assert.Equal(5, Stats.StatPoints);
    }

    [Fact]
    public void TransformedRectanglesCollideOnlyWhereTheyOverlap()
    {
        // Rect is (x, y, width, height), so unrotated this one spans x 2–6 and y 0–1.
        Rect line = new Rect(2, 0, 4, 1);
        Assert.True(LumiaMath.IsTransformedRectangleCollision(new Rect(2, 0, 1, 1), 0, line, 0));
        Assert.False(LumiaMath.IsTransformedRectangleCollision(new Rect(2, 2, 1, 1), 0, line, 0));
        // The square spans y 1–2 and the line ends at y 1, so shared edges do not count as a
        // collision.
        Assert.False(LumiaMath.IsTransformedRectangleCollision(new Rect(2, 1, 1, 1), 0, line, 0)); // edges touch

        // √32 is the length of a 4-by-4 diagonal, and Atan2(4, 4) is π / 4, so this 1-wide strip
        // is turned 45°.
        Rect diagonal = new Rect(2, 2, Mathf.Sqrt(32), 1);
        float angle = Mathf.Atan2(4, 4);
        Assert.True(LumiaMath.IsTransformedRectangleCollision(new Rect(1, 2, 1, 1), 0, diagonal, angle));
        Assert.False(LumiaMath.IsTransformedRectangleCollision(new Rect(3, 0, 1, 1), 0, diagonal, angle)); // inside its bounds only
        // The same corner and angle with a unit length is expected to miss the square at (3, 0).
        Assert.False(LumiaMath.IsTransformedRectangleCollision(new Rect(3, 0, 1, 1), 0, new Rect(2, 2, 1, 1), Mathf.PI / 4));
    }

    [Fact]
    public void TheGlacialConeHitsEitherSideOfItsTargetAlsoFacingAlongNegativeX()
    {
        Play.Host("Rea", "Reaper");
        // All three start 3 units toward -x and are then shifted along z.
        GameObject target = Blubb(0, -3);
        StatHolder across = Blubb(1, -3).GetComponent<StatHolder>();
        StatHolder outside = Blubb(2, -3).GetComponent<StatHolder>();
        // The target sits 0.2 to one side of the -x axis and the second Blubb 0.6 to the other;
        // the third is 3 off.
        target.transform.position += new Vector3(0, 0, 0.2f);
        across.transform.position += new Vector3(0, 0, -0.6f);   // within the cone, past the -x axis
        outside.transform.position += new Vector3(0, 0, 3);

        // Seeded so the attack's rolls repeat from run to run.
        UnityEngine.Random.InitState(1);
        CombatHandler.GetAttack(AttackName.GlacialAttack).Execute(LumiaCore.Player, target);
        Assert.True(target.GetComponent<StatHolder>().CurrentHP < target.GetComponent<StatHolder>().HP);
        Assert.True(across.CurrentHP < across.HP);
        Assert.Equal(outside.HP, outside.CurrentHP);
    }

    [Fact]
    public void ImpactsRadiusAndDamageGrowWithTheCharge()
    {
        Play.Host("Rea", "Reaper");
        StatHolder attacker = LumiaCore.Player.GetComponent<StatHolder>();
        // Equal min and max base attack fix the damage roll at one value.
        attacker.MinBaseAttack = 20;
        attacker.MaxBaseAttack = 20;                                        // 20 + Attack 124
        StatHolder near = Blubb(0, 2.5f).GetComponent<StatHolder>();
        StatHolder far = Blubb(1, -6).GetComponent<StatHolder>();
        StatHolder beyond = Blubb(2, 7.5f).GetComponent<StatHolder>();

        UnityEngine.Random.InitState(1);
        // An uncharged Impact hits the Blubb 2.5 away but not the one 6 away.
        new Impact().Execute(LumiaCore.Player, null);
        Assert.Equal(144, near.HP - near.CurrentHP);
        Assert.Equal(far.HP, far.CurrentHP);

        Impact impact = new Impact();
        // calls starts at 1, so the count includes the call that returned true.
        int calls = 1;
        while (!impact.ChargeUp(LumiaCore.Player, null)) calls++;
        Assert.InRange(calls, 120, 121);                                    // 2 s of frames
        // near's total counts both hits: 144 uncharged plus 360 charged. The 360 is 144 × 2.5, the
        // same the far one takes, while the one 7.5 away stays untouched.
        Assert.Equal(504, near.HP - near.CurrentHP);
        Assert.Equal(360, far.HP - far.CurrentHP);
        Assert.Equal(beyond.HP, beyond.CurrentHP);
        Assert.True(impact.IsOnCooldown);
        // While on cooldown, a further ChargeUp returns false.
        Assert.False(impact.ChargeUp(LumiaCore.Player, null));
    }
}

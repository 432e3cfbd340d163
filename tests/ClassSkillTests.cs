/*
 * Checks each class's right-button skill and the experience and level-up flow by hosting a game
 * through Play, pressing, waiting, and then reading character stats and the text dump from
 * Play.Screen(). The helpers turn a character's world position into the top-left GUI point that
 * Play expects, and pull a Blubb right beside the player so each skill has an enemy in reach.
 * Every test starts its own game with Play.Host, giving the player's name and class.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The class skill on the right mouse button, one test a class, and levelling up.</summary>
public class ClassSkillTests
{
    /// <summary>
    /// Aims one unit above the character's position. WorldToScreenPoint counts y from the bottom,
    /// so it is subtracted from Screen.height to give the top-left origin that Play uses.
    /// </summary>
    static Vector2 ScreenPoint(GameObject character)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(character.transform.position + new Vector3(0, 1, 0));
        return new Vector2(point.x, UnityEngine.Screen.height - point.y);
    }

    /// <summary>A Blubb moved beside the player, on the ground plane, that cannot dodge.</summary>
    static GameObject BlubbAt(float x, float z, int index = 0)
    {
        // ElementAt throws when there are fewer Blubbs than index + 1, and distinct indexes move
        // distinct Blubbs. The Blubb keeps its own y, so only its ground position changes.
        GameObject blubb = LumiaCore.EnemyList.Where(e => e.GetComponent<StatHolder>().Name == "Blubb").ElementAt(index);
        Vector3 player = LumiaCore.Player.transform.position;
        blubb.transform.position = new Vector3(player.x + x, blubb.transform.position.y, player.z + z);
        blubb.GetComponent<StatHolder>().Agility = 0;
        return blubb;
    }

    /// <summary>
    /// Press and release come in the same moment, so a skill that charges while held gets no hold
    /// time.
    /// </summary>
    static void RightClick(GameObject character)
    {
        Vector2 point = ScreenPoint(character);
        Play.RightDown(point.x, point.y);
        Play.RightUp();
    }

    [Fact]
    public void ImpactChargesOnReleaseOrByItselfAndCoolsDown()
    {
        Play.Host("Rea", "Reaper");
        StatHolder blubb = BlubbAt(2, 0).GetComponent<StatHolder>();

        // (640, 500) is a fixed GUI point, not aimed at a character; the Reaper's skill still
        // reaches the Blubb two units away after half a second of charge.
        Play.RightDown(640, 500);
        Play.Wait(0.5f);
        Play.RightUp();
        int afterRelease = blubb.CurrentHP;
        Assert.True(afterRelease < blubb.HP);
        Assert.Contains("object PhantasmagoriaEffect", Play.Screen());

        Play.RightDown(640, 500);
        // Read while the button is still down; releasing before the next press lets the later hold
        // start fresh.
        Assert.Contains("\"Skill is not ready yet.\"", Play.Screen());
        Play.RightUp();

        // Eight seconds let the cooldown run out. The button is then held without release: HP is
        // unchanged at 1.9 s and lower by 2.1 s, so a full charge fires by itself at about 2 s.
        Play.Wait(8);
        Play.RightDown(640, 500);
        Play.Wait(1.9f);
        Assert.Equal(afterRelease, blubb.CurrentHP);
        Play.Wait(0.2f);
        Assert.True(blubb.CurrentHP < afterRelease);
        Play.RightUp();
    }

    [Fact]
    public void ShadowstepMovesBehindTheEnemyUnderTheMouse()
    {
        Play.Host("Ass", "Assassin");
        GameObject player = LumiaCore.Player;

        // No character lies under this point, which gives the no-target message.
        Play.RightDown(640, 500);
        Play.RightUp();
        Assert.Contains("\"You don't have a target.\"", Play.Screen());

        // Index 1, 13 units along z, is out of reach and gives the range message; the near one
        // below is index 0.
        GameObject far = BlubbAt(0, 13, 1);
        Vector2 farPoint = ScreenPoint(far);
        Play.RightDown(farPoint.x, farPoint.y);
        Play.RightUp();
        Assert.Contains("\"Target is too far away.\"", Play.Screen());

        GameObject near = BlubbAt(0, 2);
        Vector3 from = player.transform.position;
        RightClick(near);
        // A positive dot product of start-to-target and target-to-end means the player ended on
        // the far side of the target from where it started.
        Vector3 towardTarget = near.transform.position - from;
        Vector3 beyondTarget = player.transform.position - near.transform.position;
        Assert.True(Vector3.Dot(towardTarget, beyondTarget) > 0);
        Assert.Contains("object ShadowstepEffect", Play.Screen());

        RightClick(near);
        Assert.Contains("\"Skill is not ready yet.\"", Play.Screen());
    }

    [Fact]
    public void SoulLinkLinksThePlayerUnderTheMouse()
    {
        Play.Host("Gua", "Guardian");
        CharacterControllerScript player = LumiaCore.Player.GetComponent<CharacterControllerScript>();

        RightClick(LumiaCore.Player);
        Assert.NotNull(player.SoulLinkData);
        // Clicking one's own character sets the link to the player's own CharacterID.
        Assert.Equal(player.CharacterID, player.SoulLinkData.SoulLinkerIndex);

        RightClick(LumiaCore.Player);
        Assert.Contains("\"Skill is not ready yet.\"", Play.Screen());
    }

    [Fact]
    public void SmileBuffsThePlayerUnderTheMouseForThirtySeconds()
    {
        Play.Host("Pur", "Purifier");
        // "c" opens the window whose percentage label goes from 14% to 17% under the buff and back
        // after the 30 s.
        Play.Key("c");
        Assert.Contains("label \"14%\"", Play.Screen());

        RightClick(LumiaCore.Player);
        Assert.Contains("object HealEffect", Play.Screen());
        Assert.Contains("label \"17%\"", Play.Screen());

        RightClick(LumiaCore.Player);
        Assert.Contains("\"Skill is not ready yet.\"", Play.Screen());

        Play.Wait(30);
        Assert.Contains("label \"14%\"", Play.Screen());
    }

    [Fact]
    public void KillsFillTheExperienceBarAndALevelUpGivesStatPointsToSpend()
    {
        Play.Host("Rea", "Reaper");
        // At no experience the bar is drawn with width 0.
        Assert.Contains("texture ExpBar (185, 616, 0, 16)", Play.Screen());
        StatHolder blubb = BlubbAt(2, 0).GetComponent<StatHolder>();
        blubb.CurrentHP = 1;
        Play.RightDown(640, 500);
        Play.RightUp();
        Play.Wait(1.5f);                                    // a moved enemy wakes within one pass over all of them
        Assert.False(blubb.Alive);
        // The kill's 15 points and the 285 awarded below make 300, and that total shows a
        // level-up.
        Assert.Equal(15, PlayerHandler.Experience);
        Assert.DoesNotContain("texture ExpBar (185, 616, 0, 16)", Play.Screen());

        PlayerHandler.AwardExperience(285);
        Play.Wait(0.1f);
        string screen = Play.Screen();
        Assert.Contains("NewLevelUp", screen);
        Assert.Contains("label \"2\" (72, 656", screen);

        // The click at (369, 586) takes the NewLevelUp notice away; after it the window shows
        // level 2, and the label at (283, 466) reads 24.
        Play.Click(369, 586);
        Play.Wait(0.05f);
        screen = Play.Screen();
        Assert.Contains("label \"Level 2 Reaper\"", screen);
        Assert.Contains("label \"24\" (283, 466", screen);
        Assert.Contains("label \"224 - 274\"", screen);
        Assert.DoesNotContain("NewLevelUp", screen);

        // The click at (270, 285) raises Strength: its label at (195, 275) goes from 40 to 41, the
        // label at (283, 466) drops from 24 to 18 (the six a Strength point costs in CombatTests),
        // and the damage range rises by one at each end.
        Play.Click(270, 285);
        Play.Wait(0.05f);
        screen = Play.Screen();
        Assert.Contains("label \"41\" (195, 275", screen);
        Assert.Contains("label \"18\" (283, 466", screen);
        Assert.Contains("label \"225 - 275\"", screen);
    }
}
